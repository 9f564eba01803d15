using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Cyravex.Algorithms.TopologicalSort;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Reflection;
using Cyravex.SelectionTool.Platform.Version;
using Cyravex.Structures;
using System.Xml.Linq;

namespace Cyravex.SelectionTool.Platform.File
{
    /// <summary>
    /// Der Serializer des CTTs für die Persistierung seiner
    /// Daten.
    /// Bitte beachten: Die Dafeninhalte verlieren Ihre Referenz
    /// ab Aufruf der {@link Deserialize} Methode.
    /// </summary>
    public class TiaFileSerializer
    {
        /// <summary>
        /// Xml-Elemente und Attribute .tia-Dateien
        /// </summary>
        public struct Xml
        {
            /// <summary>
            /// Xml-Attribute
            /// </summary>
            public struct Attributes
            {
                public const string Version = "Version";
                public const string Application = "Application";
            }

            /// <summary>
            /// Xml-Elemente
            /// </summary>
            public struct Elements
            {
                public const string Application = "application";
                public const string Business = "business";
                public const string Context = "context";
                public const string Contexts = "contexts";
                public const string Graph = "graph";
                public const string TiaSelectionTool = "tiaselectiontool";
            }

        }

        public ISolutionGraph SolutionGraph { get; set; }


        public StructuredContextContainer StructuredContextContainer { get; set; }

        /// <summary>
        /// Version des TIA-Selection-Tools.
        /// Diese wird vor dem Deserialisieren aus der Datei ausgelesen und ist danach für
        /// die aufrufende Komponente verfügbar.
        /// </summary>
        public string Version { get; set; }

        /// check if graph contains cycles
        private static void CheckGraph(IGraph graph)
        {
            // The sorter keeps one marking per node id, created the first time that node is
            // visited, which lets it detect a node that is revisited while still in progress.
            var markings = new Dictionary<string, Marking>();
            // Only Design edges are followed, and self-loops are removed, so a node that points to
            // itself does not count as a cycle.
            var tp = new TopologicalSorter<INode>(graph.Nodes,
                node => graph.GetOutgoingEdges(node, AggregationType.Design).Where(e => e.Source != e.Target).Select(e => e.Target), node =>
                {
                    if (!markings.ContainsKey(node.Id))
                        markings.Add(node.Id, new Marking());
                    return markings[node.Id];
                });
            try
            {
                tp.Sort();
            }
            catch (DetectedCycleException<INode> e)
            {
                // The detected cycle and the original exception are both dropped here; callers
                // only receive a GraphException.
                throw new GraphException("Detected a cycle in graph");
            }
        }

        /// <summary>
        /// Deserialisiert den platformey Inhalt einer Datei. Diese muss
        /// den Inhalt als eine zusammenhängende Einheit enthalten, sodass aus
        /// dieser Datei die platformey Struktur wiederhergestellt werden kann.
        /// </summary>
        /// <param name="file">vollständiger Pfad zur Datei</param>
        /// <exception cref="ArgumentNullException">wenn die Datei <tt>null</tt> ist</exception>
        /// <exception cref="TiaFileSerializerException">wenn die Datei ungültig ist<br/>
        /// Falls die Datei nicht existierte, wird vor diesem Aufruf die eigentliche  Exception ({@link FileNotFoundException}) geworfen</exception>
        public void Deserialize(string file)
        {
            // A null or empty path is rejected with ArgumentNullException. Unreadable files fail
            // in ReadAllText, and malformed XML fails in XElement.Parse, before any check of the
            // element name.
            if (string.IsNullOrEmpty(file))
                throw new ArgumentNullException("file");

            // XElement.Parse never returns null, so the check that follows cannot trigger.
            var rootElement = XElement.Parse(System.IO.File.ReadAllText(file));
            if (null == rootElement)
                throw new TiaFileSerializerException("not a valid TIA file");

            DeserializeTiaSelectionTool(rootElement);
        }

        /// <summary>
        /// Deserialisiert einen TIA-Selection-Tool xml-Element welches den serialisierten Inhalt enthält.
        /// </summary>
        /// <param name="rootElement"></param>
        public void Deserialize(XElement rootElement)
        {
            if (null == rootElement)
                throw new ArgumentNullException("rootElement");

            DeserializeTiaSelectionTool(rootElement);
        }


        protected void DeserializeApplication(XElement element)
        {
            if ((XName)Xml.Elements.Application != element.Name)
                throw new TiaFileSerializerException("element is not a application XML element");

           
            // Only the first "contexts" child is read. If it is missing, the existing
            // StructuredContextContainer is left as it was.
            var contextElement = element.Elements(Xml.Elements.Contexts).FirstOrDefault();
            if (null != contextElement)
                StructuredContextContainer = DeserializeContextContainer(contextElement);
        }


        /// <summary>
        /// Loads the solution graph from the first "graph" child. If any step yields nothing, it
        /// returns early and leaves SolutionGraph unchanged, except after the cast, which can set
        /// it to null.
        /// </summary>
        protected void DeserializeBusiness(XElement element)
        {
            if ((XName)Xml.Elements.Business != element.Name)
                throw new TiaFileSerializerException("element is not a business XML element");

            XElement graphElement = element.Elements(Xml.Elements.Graph).FirstOrDefault();
            if (null == graphElement)
                return;

            IGraph fieldDeviceGraph = GraphXmlSerializer.Deserialize(graphElement, new SolutionGraphFactory());
                // Graph laden
            if (null == fieldDeviceGraph)
                return;

            // A cyclic graph throws GraphException before SolutionGraph is assigned, so a graph
            // with cycles is never published.
            CheckGraph(fieldDeviceGraph);

            SolutionGraph = fieldDeviceGraph as ISolutionGraph;

            if (null == SolutionGraph)
                return;

            Solution solution = SolutionGraph.GetSolution();
            if (null == solution)
                return;
           
            // 06.11.2016; Ab der Version 201610 (Februar 2017) wird die Version des  SelektionToos in der Datei als ein Attribut des Root-Elements "tiaselectiontool" geführt
            // hier wird aber auch noch die alte Version überprüft und entfernt
            if (solution.Properties.ContainsKey("Version"))
                solution.Properties.Remove("Version");
        }

        protected StructuredContextContainer DeserializeContextContainer(XElement element)
        {
          
            return StructuredContextXmlSerializer.Deserialize(element, new StructuredContextFactory());
        }

        /// <summary>
        /// The root must be named "tiaselectiontool". The Version is read before the children so
        /// that it is available even when the application or business element is absent.
        /// </summary>
        protected void DeserializeTiaSelectionTool(XElement element)
        {
            if ((XName)Xml.Elements.TiaSelectionTool != element.Name)
                throw new TiaFileSerializerException("element is not a tiaselectiontool XML element");

            // 06.11.2016; Ab der Version 201610 (Februar 2017) wird die Version des  SelektionToos in der Datei als ein Attribut des Root-Elements "tiaselectiontool" geführt
            Version = TiaXmlHelper.GetVersion(element);

            // The application element is processed before the business element. Each one is
            // optional, and only the first of each kind is read.
            XElement applicationElement = element.Elements(Xml.Elements.Application).FirstOrDefault();
            if (null != applicationElement)
                DeserializeApplication(applicationElement);
           
            XElement businessElement = element.Elements(Xml.Elements.Business).FirstOrDefault();
            if (null != businessElement)
                DeserializeBusiness(businessElement);
        }

        /// <summary>
        /// Serialisiert den platformey Inhalt als Datei.
        /// </summary>
        /// <param name="target">Zieldatei. Falls diese schon vorhanden ist, wird sie überschrieben.</param>
        /// <exception cref="TiaFileSerializerException">wenn während der Serialisierung ein Fehler aufgetreten ist</exception>
        public void Serialize(string target)
        {
            // serialize business -> xml
            var rootElement = SerializeTiaSelectionTool();
            if (null == rootElement)
                throw new TiaFileSerializerException("could not serialize business structure."); // business daten gehen verloren

            try
            {
                // Formatting is disabled so that no whitespace is added to the saved file. An
                // existing file is overwritten.
                rootElement.Save(target, SaveOptions.DisableFormatting);
            }
            // wrap exception
            catch (Exception e)
            {
                throw new TiaFileSerializerException("could not serialize to file. Look at inner exception.", e);
            }
        }

        /// <summary>
        /// Serialisiert den platform-From Inhalt als einen Binärstrom.
        /// </summary>
        /// <param name="target">Strom. Muss ein schreibbarerstrom sein.</param>
        /// <exception cref="TiaFileSerializerException">wenn während der Serialisierung ein Fehler aufgetreten ist</exception>
        public void Serialize(Stream target)
        {
            if (null == target)
                throw new ArgumentNullException("target");

            // serialize business -> xml
            var rootElement = SerializeTiaSelectionTool();
            if (null == rootElement)
                throw new TiaFileSerializerException("could not serialize business structure."); // business daten gehen verloren

            try
            {
                // Position is rewound to 0 so the caller can read the XML straight back out of the
                // stream; this requires a seekable stream.
                rootElement.Save(target);
                target.Position = 0;
            }
            // wrap exception
            catch (Exception e)
            {
                throw new TiaFileSerializerException("could not serialize to stream. Look at inner exception.", e);
            }
        }

        /// <summary>
        /// Serialisiert den platformey Inhalt als XML-Element.
        /// </summary>
        /// <exception cref="TiaFileSerializerException">wenn während der Serialisierung ein Fehler aufgetreten ist</exception>
        public XElement Serialize()
        {
            // Every failure, including the null check just below, is wrapped in a new
            // TiaFileSerializerException, so the message always refers to a stream.
            try
            {
                // serialize business -> xml
                var rootElement = SerializeTiaSelectionTool();
                if (null == rootElement)
                    throw new TiaFileSerializerException("could not serialize business structure."); // business daten gehen verloren

                return rootElement;
            }
            // wrap exception
            catch (Exception e)
            {
                throw new TiaFileSerializerException("could not serialize to stream. Look at inner exception.", e);
            }
        }

        protected XElement SerializeApplication()
        {
            // serialize context container -> xml
            var contextElement = SerializeContextContainer();
            if (null == contextElement)
                return null;

            // If there is no context container, the application element is left out completely
            // rather than written empty.
            return new XElement(Xml.Elements.Application, contextElement);
        }

        protected XElement SerializeBusiness()
        {
            // serialize graph -> xml
            var graphElement = SerializeGraph();
            if (null == graphElement)
                return null; // business daten können nicht verloren gehen!

            return new XElement(Xml.Elements.Business, graphElement);
        }

        protected XElement SerializeContextContainer()
        {
            if (null == StructuredContextContainer)
                return null;

            return StructuredContextXmlSerializer.Serialize(StructuredContextContainer);
        }


        protected XElement SerializeGraph()
        {
            return null != SolutionGraph ? GraphXmlSerializer.Serialize(SolutionGraph) : null;
        }

        /// <summary>
        /// Wird von öffentlichen <tt>Serialize()</tt>
        /// -Methoden aufgerufen, um einen xml-Element mit der serialisierten Fassung der so-lution zu liefern.
        /// </summary>
        protected XElement SerializeTiaSelectionTool()
        {                  
            // The Version and Application attributes come from the entry assembly, so the file
            // records whichever program did the saving.
            Assembly executableAssembly = AssemblyHelper.GetEntryAssembly();
            string version = executableAssembly.GetAssemblyVersion();
            string application = executableAssembly.GetAssemblyTitle();

            // Version und Application werden ab 04.10.2016 (Engineering-System-Version 2) in XML der TIA-Datei geschrieben
            // Ab dieser Engineering-Version wird die Version des SelektionTools in der Datei geführt
            return new XElement(Xml.Elements.TiaSelectionTool,
                    SerializeBusiness(),
                    SerializeApplication(),
                    new XAttribute(Xml.Attributes.Version, version),
                    new XAttribute(Xml.Attributes.Application, application));
        }
    }
}
