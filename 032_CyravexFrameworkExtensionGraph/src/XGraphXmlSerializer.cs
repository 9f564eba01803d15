/*
 * Converts a graph to and from an XML tree: a graph root holding a nodes list of n elements and an
 * edges list of e elements. Serialize applies CreateElement to every node and edge. CreateElement
 * writes Type and the properties that fit in attributes on the element itself, and nests the rest
 * in a properties element. Deserialize has to read all nodes before any edge. It keeps a map from
 * node id to node, and looks up each edge's Source and Target values in that map to connect the
 * edge. The reader and path overloads only load the XML and pass it on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Cyravex.Collections.Generic;
using Cyravex.Graph;

namespace Cyravex.FrameworkExtension.Graph
{
	/// <summary>
	/// Writes and reads an <see cref="IXGraph"/> in the format of <see cref="GraphXmlSerializer"/>:
	/// &lt;graph&gt;&lt;nodes&gt;&lt;n .../&gt;&lt;/nodes&gt;&lt;edges&gt;&lt;e .../&gt;&lt;/edges&gt;&lt;/graph&gt;.
	/// </summary>
	public class XGraphXmlSerializer : GraphXmlSerializerBase
	{
		#region Public methods
		/// <summary>
		/// Creates the element of one graph element: Type and the plain properties as attributes,
		/// the others in a properties element. Properties marked not to be saved to file are left out.
		/// </summary>
		public static XElement CreateElement(string elementName, IGraphElement element)
		{
			// Collects the names of properties whose Persistent attribute, inherited ones
			// included, says not to persist in file. "Type" is added because it is written
			// separately below and must not appear twice.
			var ignoredKeys = element.GetType().GetProperties()
				.Where(property => property.GetCustomAttributes(typeof(PersistentAttribute), true).OfType<PersistentAttribute>().Any(attribute => !attribute.PersistInFile))
				.Select(property => property.Name)
				.Concat(new[] { "Type" });
			var propertiesElement = GraphElementXmlSerializer.CreatePropertiesElement(element, ignoredKeys);
			var content = new List<object>();
			// An empty or null Type writes no attribute at all.
			if (!String.IsNullOrEmpty(element.Type))
				content.Add(new XAttribute("Type", element.Type));
			// Sorting by local name gives a stable attribute order, whatever order the properties
			// come in.
			content.AddRange(ExtractAttributes(propertiesElement).OrderBy(attribute => attribute.Name.LocalName));
			// The nested properties element is added only when it has children, so an element with
			// attributes only stays flat.
			if (propertiesElement.HasElements)
				content.Add(propertiesElement);
			return new XElement(elementName, content.ToArray());
		}

		public static XElement Serialize(IXGraph graph)
		{
			if (graph == null)
				throw new ArgumentNullException("graph");

			return new XElement("graph",
				new XElement("nodes", graph.Nodes.Select(node => CreateElement("n", node)).ToArray()),
				new XElement("edges", graph.Edges.Select(edge => CreateElement("e", edge)).ToArray()));
		}

		/// <summary>
		/// Reads the nodes first, then the edges, whose Source and Target name node ids.
		/// </summary>
		public static IXGraph Deserialize(XElement rootElement, AbstractGraphFactory factory)
		{
			if (rootElement == null)
				throw new ArgumentNullException("rootElement");
			if (factory == null)
				throw new ArgumentNullException("factory");
			// XName comparison includes the namespace, so a graph root in any namespace is
			// rejected.
			if (((XName)"graph") != rootElement.Name)
				throw new XGraphXmlSerializerException("missing graph element in xml file");

			XElement nodesElement = rootElement.Element("nodes");
			if (nodesElement == null)
				throw new XGraphXmlSerializerException("missing nodes element");

			IXGraph graph = factory.CreateGraph();
			// Maps node id to node for resolving edge ends. Add throws on a duplicate node id.
			var nodesCache = new Dictionary<string, IXNode>();
			foreach (var nodeElement in nodesElement.Elements())
			{
				IXNode node = factory.CreateNode(GraphElementXmlSerializer.Deserialize(nodeElement).Properties);
				graph.AddNode(node);
				nodesCache.Add(node.Id, node);
			}

			XElement edgesElement = rootElement.Element("edges");
			// The edges element is optional; without it the graph holds nodes only.
			if (edgesElement == null)
				return graph;

			foreach (var edgeElement in edgesElement.Elements())
			{
				var properties = GraphElementXmlSerializer.Deserialize(edgeElement).Properties;
				object source = ((IDictionary<string, object>)properties).GetKeyValue("Source");
				object target = ((IDictionary<string, object>)properties).GetKeyValue("Target");
				// Both ends must be present before the edge is created; a missing one fails the
				// whole read.
				if (source == null || target == null)
					throw new XGraphXmlSerializerException("Source or Target of edge was not defined");

				IXEdge edge = factory.CreateEdge(properties);
				// Notification stays off while the ends are wired, the raw properties are removed
				// and the edge is added to the graph. It is switched back on only after all of
				// this.
				edge.NotificationEnabled = false;
				// The indexer throws KeyNotFoundException when an id names no node read above.
				edge.Source = nodesCache[source.ToString()];
				edge.Target = nodesCache[target.ToString()];
				// Source and Target came in as plain id values among the properties. Removing them
				// leaves only the node links on the edge.
				edge.Properties.Remove("Source");
				edge.Properties.Remove("Target");
				graph.AddEdge(edge);
				edge.NotificationEnabled = true;
			}

			return graph;
		}

		public static IXGraph Deserialize(XmlReader reader, AbstractGraphFactory factory)
		{
			if (reader == null)
				throw new ArgumentNullException("reader");

			return Deserialize(XElement.Load(reader), factory);
		}

		public static IXGraph Deserialize(string url, AbstractGraphFactory factory)
		{
			if (String.IsNullOrEmpty(url))
				throw new ArgumentNullException("url");

			// With a null resolver, external resources that the document references are not
			// fetched. The reader is disposed once the graph has been built.
			using (var reader = new XmlTextReader(url) { XmlResolver = null })
			{
				return Deserialize(reader, factory);
			}
		}
		#endregion
	}
}
