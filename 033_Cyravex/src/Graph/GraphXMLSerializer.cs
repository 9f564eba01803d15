using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Collections;
using System.Text;
using Cyravex.Collections;
using Cyravex.Collections.Generic;

namespace Cyravex.Graph
{
	/// <summary>
	/// Provides access to the serialization methods.
	/// </summary>
	public class GraphXmlSerializer : GraphXmlSerializerBase
	{
		#region Protected methods
		/// <summary>
		/// Creates the xml element representing the given graph edges.
		/// </summary>
		/// <param name="graph">The graph that holds the elements.</param>
		/// <returns>The xml element.</returns>
		protected static XElement[] CreateEdgeElements(IGraph graph)
		{
			if (graph == null)
				throw new ArgumentNullException("graph");

			return graph.Edges.Select(edge => CreateElement("e", edge)).ToArray();
		}

		private static XElement CreateElement(string elementName, IGraphElement element)
		{
			// Type is written as its own attribute below, so it is kept out of the properties
			// element to avoid storing it twice.
			var ignoredKeys = EnumerableExtensions.Yield("Type");
			var propertiesElement = GraphElementXmlSerializer.CreatePropertiesElement(element, ignoredKeys);
			// Attributes are sorted by local name so the same element always serializes in the
			// same attribute order.
			var attributes = ExtractAttributes(propertiesElement).OrderBy(attribute => attribute.Name.LocalName);

			var elems = new List<object>();

			// An empty or null Type writes no attribute at all rather than an empty one.
			if (!String.IsNullOrEmpty(element.Type))
			{
				elems.Add(new XAttribute("Type", element.Type));
			}
			elems.AddRange(attributes);

			// An empty properties element is left out, so elements with only attributes stay flat.
			if (propertiesElement.HasElements)
			{
				elems.Add(propertiesElement);
			}

			return new XElement(elementName, elems.ToArray());
		}

		/// <summary>
		/// Creates the xml elements representing the given graph nodes.
		/// </summary>
		/// <param name="graph">The graph that holds the elements.</param>
		/// <returns>The xml elements.</returns>
		protected static XElement[] CreateNodeElements(IGraph graph)
		{
			if (graph == null)
				throw new ArgumentNullException("graph");

			return graph.Nodes.Select(node => CreateElement("n", node)).ToArray();
		}

		/// <summary>
		/// Deserializes the given xml element into a graph instance.
		/// </summary>
		/// <param name="rootElement">The graph element.</param>
		/// <param name="factory">An <see cref="AbstractGraphFactory"/> instance used to create graph elements.</param>
		/// <returns>The created graph instance.</returns>
		public static IGraph Deserialize(XElement rootElement, AbstractGraphFactory factory)
		{
			if (rootElement == null)
				throw new ArgumentNullException("rootElement");

			if (factory == null)
				throw new ArgumentNullException("factory");

			if (((XName)"graph") != rootElement.Name)
				throw new GraphException("missing graph element in xml file");

			IGraph graph = factory.CreateGraph();
			Dictionary<string, INode> nodesCache;
			// Nodes are read first because edges resolve their endpoints through the id cache that
			// this call fills; reversing the order would leave every edge lookup failing.
			DeserializeNodes(rootElement, graph, factory, out nodesCache);
			DeserializeEdges(rootElement, graph, factory, nodesCache);

			return graph;
		}

		/// <summary>
		/// Deserializes the graph that is read from the given stream.
		/// </summary>
		/// <param name="stream">The stream containing the serialized xml graph.</param>
		/// <param name="factory">An <see cref="AbstractGraphFactory"/> instance used to create graph elements.</param>
		/// <returns>The deserialized graph instance.</returns>
		public static IGraph Deserialize(Stream stream, AbstractGraphFactory factory)
		{
			XmlTextReader reader = new XmlTextReader(stream);
			// With no resolver, external entities and DTDs referenced by the input are not fetched
			// while reading.
			reader.XmlResolver = null;
			IGraph graph = Deserialize(reader, factory);
			// An exception during deserialization skips Close, leaving the reader open.
			reader.Close();
			return graph;
		}

		/// <summary>
		/// Deserializes the xml graph from the given file.
		/// </summary>
		/// <param name="url">The file containing the xml graph.</param> 
		/// <param name="factory">An <see cref="AbstractGraphFactory"/> instance used to create graph elements.</param>
		/// <returns>The deserialized graph instance.</returns>
		public static IGraph Deserialize(string url, AbstractGraphFactory factory)
		{
			if (String.IsNullOrEmpty(url))
				throw new ArgumentNullException("url");

			if (factory == null)
				throw new ArgumentNullException("factory");

			XmlTextReader reader = new XmlTextReader(url);
			// As in the stream overload, the resolver is cleared so the file cannot pull in
			// external resources.
			reader.XmlResolver = null;
			IGraph graph = Deserialize(reader, factory);
			reader.Close();
			return graph;
		}

		/// <summary>
		/// Deserializes the xml graph from the given file.
		/// </summary>
		/// <param name="reader">The <see cref="XmlReader"/> instance used to access the serialized xml graph.</param> 
		/// <param name="factory">An <see cref="AbstractGraphFactory"/> instance used to create graph elements.</param>
		/// <returns>The deserialized graph instance.</returns>
		public static IGraph Deserialize(XmlReader reader, AbstractGraphFactory factory)
		{
			if (reader == null)
				throw new ArgumentNullException("reader");

			if (factory == null)
				throw new ArgumentNullException("factory");

			// The whole document is loaded into memory before validation; the root must be named
			// graph or a GraphException is raised.
			XElement rootElement = XElement.Load(reader);

			if (((XName)"graph") != rootElement.Name)
				throw new GraphException("missing graph element in xml file");

			IGraph graph = factory.CreateGraph();
			Dictionary<string, INode> nodesCache;
			DeserializeNodes(rootElement, graph, factory, out nodesCache);
			DeserializeEdges(rootElement, graph, factory, nodesCache);

			return graph;
		}

		/// <summary>
		/// Deserializes the edges of the given xml element.
		/// </summary>
		/// <param name="element">The xml element to deserialize to edges.</param>
		/// <param name="graph">The graph instance, into which the deserialized edges will be added.</param>
		/// <param name="factory">An <see cref="AbstractGraphFactory"/> instance used to create graph elements.</param>
		/// <param name="nodesCache">A dictionary containing already deserialized nodes.</param>
		protected static void DeserializeEdges(XElement element, IGraph graph, AbstractGraphFactory factory, Dictionary<string, INode> nodesCache)
		{
			if (element == null)
				throw new ArgumentNullException("element");

			if (graph == null)
				throw new ArgumentNullException("graph");

			if (factory == null)
				throw new ArgumentNullException("factory");

			XElement elementRoot = element.Element("edges");
			// A missing edges section is allowed and yields a graph with nodes only, whereas a
			// missing nodes section is an error.
			if (elementRoot == null)
				return;

			foreach (var edgeElement in elementRoot.Elements())
			{
				KeyValueContainer<string, object> properties = DeserializeElement(edgeElement);
				IEdge edge = factory.CreateEdge(properties.Properties);
				// Notifications stay off while Source and Target are assigned and their raw
				// properties removed, so listeners never see a half-built edge. They are turned
				// back on only for edges that reach the graph.
				edge.NotificationEnabled = false;
				object sourceValue = ((IDictionary<string, object>)edge.Properties).GetKeyValue("Source");
				if (sourceValue == null)
					throw new GraphXmlSerializerException("Source of edge was not defined");
				string source = sourceValue.ToString();
				// The stored value is a node id. An id that no node in the nodes section carries
				// makes the indexer throw KeyNotFoundException instead of yielding a null
				// endpoint.
				edge.Source = nodesCache[source];
				// The id string is dropped once the real node is set, so the edge does not also
				// keep it as a plain property.
				edge.Properties.Remove("Source");

				object targetValue = ((IDictionary<string, object>)edge.Properties).GetKeyValue("Target");
				if (targetValue == null)
					throw new GraphXmlSerializerException("Target of edge was not defined");
				string target = targetValue.ToString();
				edge.Target = nodesCache[target];
				edge.Properties.Remove("Target");

				// An edge whose resolved node is null is never added to the graph and keeps
				// notifications disabled.
				if (edge.Target != null && edge.Source != null)
				{
					graph.AddEdge(edge);
					edge.NotificationEnabled = true;
				}
			}
		}

		/// <summary>
		/// Dezerializes the data of the given xml element.
		/// </summary>
		/// <param name="element">The xml element to deserialize.</param>
		/// <returns>The extracted properties.</returns>
		protected static KeyValueContainer<string, object> DeserializeElement(XElement element)
		{
			return GraphElementXmlSerializer.Deserialize(element);
		}

		/// <summary>
		/// Deserializes the nodes of the given xml element.
		/// </summary>
		/// <param name="element">The xml element to deserialize.</param>
		/// <param name="graph">The graph instance, into which the deserialized elements will be added.</param>
		/// <param name="factory">An <see cref="AbstractGraphFactory"/> instance instance used to create graph elements.</param>
		/// <param name="nodesCache">An cache containing the nodes.</param>
		protected static void DeserializeNodes(XElement element, IGraph graph, AbstractGraphFactory factory, out Dictionary<string, INode> nodesCache)
		{
			if (element == null)
				throw new ArgumentNullException("element");
			if (graph == null)
				throw new ArgumentNullException("graph");
			if (factory == null)
				throw new ArgumentNullException("factory");

			nodesCache = new Dictionary<string, INode>();

			XElement elementNodes = element.Element((XName)"nodes");
			if (elementNodes == null)
				throw new GraphXmlSerializerException("missing nodes element");

			foreach (var nodeElement in elementNodes.Elements())
			{
				KeyValueContainer<string, object> properties = DeserializeElement(nodeElement);
				INode node = factory.CreateNode(properties.Properties);
				graph.AddNode(node);
				// Node ids must be unique within a document: a repeated id makes Add throw, after
				// the node has already been added to the graph.
				nodesCache.Add(node.Id, node);
			}
		}

		/// <summary>
		/// Deserializes the properties of the given xml element.
		/// </summary>
		/// <param name="element">The xml element to deserialize.</param>
		/// <param name="graphElement">The graph instance, into which the deserialized elements will be added.</param>
		protected static void DeserializeProperties(XElement element, IKeyValueContainer<string, object> graphElement)
		{
			if (element == null)
				throw new ArgumentNullException("element");

			if (graphElement == null)
				throw new ArgumentNullException("graphElement");

			XElement elementProperties = element.Element((XName)"properties");
			if (elementProperties == null)
				throw new GraphXmlSerializerException("missing properties element");

			foreach (var propertyElement in elementProperties.Elements())
			{
				XElement key = propertyElement.Element((XName)"key");
				// Entries with no key, or whose value is empty or only whitespace, are skipped
				// silently rather than stored as empty strings.
				if (String.IsNullOrEmpty(key?.Value))
					continue;
				XElement value = propertyElement.Element((XName)"value");
				if (String.IsNullOrWhiteSpace(value?.Value))
					continue;

				((IDictionary<string, object>)graphElement.Properties).SetKeyValue(key.Value, value.Value);
			}
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Serializes the given graph into the given file.
		/// </summary>
		/// <param name="graph">The graph instance to serialize.</param>
		/// <param name="file">The name of the file to store the data in.</param>
		public static void Serialize(IGraph graph, string file)
		{
			if (graph == null)
				throw new ArgumentNullException("graph");

			if (String.IsNullOrEmpty(file))
				throw new ArgumentNullException("file");

			// create the file
			XmlTextWriter writer = new XmlTextWriter(file, Encoding.UTF8);
			Serialize(graph, writer);
			writer.Flush();
			writer.Close();
		}

		/// <summary>
		/// Serializes the given graph into a given stream.
		/// </summary>
		/// <param name="graph">The graph instance to serialize.</param>
		/// <param name="stream">The stream to store the data in.</param>
		public static void Serialize(IGraph graph, Stream stream)
		{
			if (graph == null)
				throw new ArgumentNullException("graph");
			if (stream == null)
				throw new ArgumentNullException("stream");

			XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8);
			Serialize(graph, writer);
			// The stream is flushed but not closed, so the caller keeps ownership of it.
			writer.Flush();
		}

		/// <summary>
		/// Serializes the given graph into an <see cref="XmlWriter"/> instance.
		/// </summary>
		/// <param name="graph">The graph instance to serialize.</param>
		/// <param name="writer">An <see cref="XmlWriter"/> instance to store the serialized graph.</param>
		public static void Serialize(IGraph graph, XmlWriter writer)
		{
			if (graph == null)
				throw new ArgumentNullException("graph");

			if (writer == null)
				throw new ArgumentNullException("writer");

			// serialize graph nodes
			XElement nodes = new XElement("nodes", CreateNodeElements(graph).OfType<object>().ToArray());
			// serialize graph edges
			XElement edges = new XElement("edges", CreateEdgeElements(graph).OfType<object>().ToArray());
			// save the xml doc
			XDocument document = new XDocument(new XDeclaration("1.0", "utf-8", "yes"),
				new XElement("graph", nodes, edges));
			document.Save(writer);
		}

		/// <summary>
		/// Unlike the writer overload, this returns the bare graph element without an XML
		/// declaration.
		/// </summary>
		public static XElement Serialize(IGraph graph)
		{
			if (graph == null)
				throw new ArgumentNullException("graph");

			// serialize graph nodes
			XElement nodes = new XElement("nodes", CreateNodeElements(graph).OfType<object>().ToArray());
			// serialize graph edges
			XElement edges = new XElement("edges", CreateEdgeElements(graph).OfType<object>().ToArray());

			return new XElement("graph", nodes, edges);
		}
		#endregion
	}
}
