using System;
using System.Linq;
using Cyravex.Graph;

namespace Cyravex.Business.SelectionTool.Model
{
	/// <summary>
	/// A wrapper class to use <see cref="ConnectorArticle"/> like <see cref="Connector"/>.
	/// </summary>
	[Serializable]
	public class ConnectorArticle : Article, IIdentifiableConnector<Article>
	{
		/// <summary>
		/// Instantiate an Article that acts like a Connector
		/// </summary>
		/// <param name="mlfb"></param>
		public ConnectorArticle(string mlfb) : base(mlfb)
		{
		}

		protected ConnectorArticle(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}

		/// <summary>
		/// The endpoint type is not written by GetObjectData, so it is empty after deserialization.
		/// </summary>
		public Type EndPointType { get; set; }

		/// <summary>
		/// The connector article is its own identifiable, letting it be used wherever an endpoint
		/// connector is expected.
		/// </summary>
		public Article Identifiable { get { return this; } }
	}

	public static class ConnectorArticleHelper
	{
		/// <summary>
		/// Connects two <see cref="Article"/> Connectors with a <paramref name="connector"/>.
		/// <para>
		/// Uses <see cref="Model.ArticleConnection"/> for realisation
		/// </para>
		/// </summary>
		/// <param name="graph"></param>
		/// <param name="article1"></param>
		/// <param name="article1Port"></param>
		/// <param name="article2"></param>
		/// <param name="article2Port"></param>
		/// <param name="connector"></param>
		public static void Connect(this ISolutionGraph graph, Article article1, string article1Port, Article article2, string article2Port, ConnectorArticle connector)
		{
			// Empty port names are rejected as well as null ones, since a port must be named to
			// find the connection later.
			if (null == graph)
				throw new ArgumentNullException("graph");
			if (null == article1)
				throw new ArgumentNullException("article1");
			if (string.IsNullOrEmpty(article1Port))
				throw new ArgumentNullException("article1Port");
			if (null == article2)
				throw new ArgumentNullException("article2");
			if (string.IsNullOrEmpty(article2Port))
				throw new ArgumentNullException("article2Port");
			if (null == connector)
				throw new ArgumentNullException("connector");

			// All three nodes must already be in the graph; CreateAndConnect adds the connector
			// before calling here.
			if (!graph.ExistsIdentifiable(article1))
				throw new SolutionGraphException("article1 does not exist");
			if (!graph.ExistsIdentifiable(article2))
				throw new SolutionGraphException("article2 does not exist");
			if (!graph.ExistsIdentifiable(connector))
				throw new SolutionGraphException("connector does not exist");

			// Each article gets its own edge to the connector at its named port, so one connector
			// joins two articles with two edges.
			var connection1 = Model.SolutionFactory.CreateArticleConnection(article1, article1Port, connector);
			if (graph.ExistsIdentifiableAssociation(connection1))
				throw new SolutionGraphException("connection1 exists");

			// Both edges are checked before either is added, so a duplicate leaves the graph
			// unchanged.
			var connection2 = Model.SolutionFactory.CreateArticleConnection(article2, article2Port, connector);
			if (graph.ExistsIdentifiableAssociation(connection2))
				throw new SolutionGraphException("connection2 exists");

			graph.AddEdge(connection1);
			graph.AddEdge(connection2);
		}

		/// <summary>
		/// Creates an <see cref="Identifiable"/><paramref name="connectorMlfb"/> Connector, adds it to the <paramref name="graph"/>
		/// and connects two <see cref="Article"/> Connectors
		/// </summary>
		/// <param name="graph"></param>
		/// <param name="article1"></param>
		/// <param name="article1Port"></param>
		/// <param name="article2"></param>
		/// <param name="article2Port"></param>
		/// <param name="connectorMlfb"></param>
		/// <returns></returns>
		public static ConnectorArticle CreateAndConnect(ISolutionGraph graph, Article article1, string article1Port, Article article2, string article2Port, string connectorMlfb)
		{
			// The connector is added as a node first because Connect requires it to exist; if
			// Connect then throws, the added node stays in the graph.
			var connector = Model.SolutionFactory.CreateConnectorArticle(connectorMlfb);
			graph.AddNode(connector);
			Connect(graph, article1, article1Port, article2, article2Port, connector);
			return connector;
		}

		/// <summary>
		/// Disconnects the <paramref name="connector"/> from its <see cref="Article"/>s
		/// </summary>
		/// <param name="graph"></param>
		/// <param name="connector"></param>
		public static void Disconnect(ISolutionGraph graph, ConnectorArticle connector)
		{
			if (null == graph)
				throw new ArgumentNullException("graph");
			if (null == connector)
				throw new ArgumentNullException("connector");
			if (!graph.ExistsIdentifiable(connector))
				throw new SolutionGraphException("connector does not exist");

			// Removes every edge ending at the connector, i.e. the article connections joining it
			// to its articles.
			var edges = graph.GetIncomingEdges(connector, AggregationType.None);
			graph.RemoveEdges(edges);
		}

		public static void DisconnectAndRemove(ISolutionGraph graph, ConnectorArticle connector)
		{
			// Edges are removed before the node so no edge is left pointing at a removed
			// connector.
			Disconnect(graph, connector);
			graph.Remove(connector);
		}

		/// <summary>
		/// Disconnects <see cref="Article"/> Connectors <paramref name="article1"/> and <paramref name="article2"/> and
		/// <para> returns the disconnected <see cref="ConnectorArticle"/> </para>
		/// </summary>
		/// <param name="graph"></param>
		/// <param name="article1"></param>
		/// <param name="article1Port"></param>
		/// <param name="article2"></param>
		/// <param name="article2Port"></param>
		public static ConnectorArticle Disconnect(ISolutionGraph graph, Article article1, string article1Port, Article article2, string article2Port)
		{
			if (null == graph)
				throw new ArgumentNullException("graph");
			if (null == article1)
				throw new ArgumentNullException("article1");
			if (string.IsNullOrEmpty(article1Port))
				throw new ArgumentNullException("article1Port");
			if (null == article2)
				throw new ArgumentNullException("article2");
			if (string.IsNullOrEmpty(article2Port))
				throw new ArgumentNullException("article2Port");

			if (!graph.ExistsIdentifiable(article1))
				throw new SolutionGraphException("article1 does not exist");
			if (!graph.ExistsIdentifiable(article2))
				throw new SolutionGraphException("article2 does not exist");

			// Takes the first article connection on the given port; with no match the call fails
			// rather than returning null.
			var ac1 = graph.GetOutgoingEdges(article1, AggregationType.None).OfType<Model.ArticleConnection>().FirstOrDefault(ac => ac.Port == article1Port);
			if (null == ac1)
				throw new SolutionGraphException("no ArticleConnection on article1");

			var ac2 = graph.GetOutgoingEdges(article2, AggregationType.None).OfType<Model.ArticleConnection>().FirstOrDefault(ac => ac.Port == article2Port);
			if (null == ac2)
				throw new SolutionGraphException("no ArticleConnection on article2");

			// Both ports must lead to the same connector, otherwise the two articles are not
			// joined to each other.
			if (ac1.Connector.Id != ac2.Connector.Id)
				throw new SolutionGraphException("invalid ArticleConnection");

			Disconnect(graph, ac1.Connector);
			return ac1.Connector;
		}

		public static void DisconnectAndRemove(ISolutionGraph graph, Article article1, string article1Port, Article article2, string article2Port)
		{
			// The connector's edges are already gone, so the node is removed without further
			// checks.
			var connector = Disconnect(graph, article1, article1Port, article2, article2Port);
			graph.UncheckedRemoveNode(connector);
		}
	}
}
