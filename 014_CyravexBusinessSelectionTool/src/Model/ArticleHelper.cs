/*
 * Static helpers that read and change an ISolutionGraph around Article nodes. They attach
 * accessories, network interfaces with their ports, and slots, and they query the articles,
 * interfaces, ports and slots reachable from an article. Methods that change the graph check their
 * arguments and which nodes already exist before adding nodes and edges, and throw
 * ArgumentNullException or SolutionGraphException otherwise. AddAccessory adds each accessory node
 * first and then calls Plug, which needs that node to exist, to create the association edge. Most
 * queries walk the graph breadth-first from the article through Search and return lazy sequences,
 * while the text helpers format the ERow and CRow property dictionaries and map article-type codes
 * to type names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Graph.Algorithms;
using Cyravex.Text;

namespace Cyravex.Business.SelectionTool.Model
{
	public static class ArticleHelper
	{
		#region fields

		/// <summary>
		/// Marker that ConvertSeparatorCharacter replaces with "; " in article text.
		/// </summary>
		private const string NewlineCharacter = "###;###";

		#endregion

		#region methods

		/// <summary>
		/// Add an accessory and plug in the accessory into the article
		/// </summary>
		/// <param name="graph">graph must be complete</param>
		/// <param name="article">article must exists</param>
		/// <param name="accessory">var args parameter must not be null, accessories must not exits</param>
		public static void AddAccessory(this ISolutionGraph graph, Article article, params Accessory[] accessory)
		{
			if (null == graph)
			{
				throw new ArgumentNullException("graph");
			}
			if (null == article)
			{
				throw new ArgumentNullException("article");
			}
			if (null == accessory)
			{
				throw new ArgumentNullException("accessory");
			}
			if (!graph.Exists(article))
			{
				throw new SolutionGraphException("article does not exist");
			}

			// Accessories are processed in order with no rollback, so if a later element is null
			// or already in the graph, the earlier ones stay added and plugged.
			foreach (var a in accessory)
			{
				if (null == a)
				{
					throw new SolutionGraphException("elements of accessory must not be null");
				}
				if (graph.Exists(a))
				{
					throw new SolutionGraphException("accessory exists");
				}
				// The node has to be in the graph before Plug runs, because Plug throws when the
				// accessory does not exist.
				graph.AddNode(a);
				Plug(graph, article, a);
				// The device is looked up from the accessory after it is plugged. If no Device
				// parent is found, the accessory's IsOrder is left unchanged.
				Device device = graph.GetParent<Device>(a);
				if (null != device)
				{
					SetIsOrderFromParentDevice(device, a);
				}
			}
		}

		public static void AddNetworkInterfaceAndPorts(this ISolutionGraph solutionGraph, Article article,
			NetworkInterface networkInterface, IEnumerable<Port> ports = null)
		{
			if (null == solutionGraph)
			{
				throw new ArgumentNullException("solutionGraph");
			}
			if (null == article)
			{
				throw new ArgumentNullException("article");
			}
			if (null == networkInterface)
			{
				throw new ArgumentNullException("networkInterface");
			}
			// The ports are copied into a list once, so the intersect check and the edge loop both
			// see the same items. Passing null gives an empty list, and then only the interface
			// and its association edge are added.
			IList<Port> currentPorts = ports != null ? ports.ToList() : null;
			if (currentPorts == null)
			{
				currentPorts = new List<Port>();
			}

			if (!solutionGraph.Exists(article))
			{
				throw new SolutionGraphException("article does not exists");
			}
			if (solutionGraph.ExistsIdentifiable(networkInterface))
			{
				throw new SolutionGraphException("network interface exists");
			}
			// Only interfaces on the article's own outgoing edges are counted for the position,
			// not interfaces deeper in the graph.
			List<NetworkInterface> networkInterfaces =
				solutionGraph.CreateSubGraphFromOutgoingEdges(article).GetIdentifiables<NetworkInterface>().ToList();
			// An interface without a position takes the position after the highest among the
			// article's direct interfaces, treating missing positions as 0. Example: existing
			// positions 1 and 3 give 4. With no interfaces it gets 0.
			if (!networkInterface.PositionInArticle.HasValue)
			{
				networkInterface.PositionInArticle = networkInterfaces.Any()
					? networkInterfaces.Max(
						ni => ni.PositionInArticle.HasValue ? ni.PositionInArticle.Value : 0) + 1
					: 0;
			}
			// The duplicate check runs against every port association in the whole graph, not just
			// this article's, and it relies on how Port defines equality.
			if (solutionGraph.GetIdentifiableAssociations<Port>().Intersect(currentPorts).Any())
			{
				throw new SolutionGraphException("port exists");
			}

			IGraph graph = solutionGraph;
			// The interface becomes a node first, and then the association edge links it from the
			// article.
			graph.AddNode(networkInterface);
			IdentifiableAssociation association = SolutionFactory.CreateIdentifiableAssociation(article, networkInterface);
			if (solutionGraph.ExistsIdentifiableAssociation(association))
			{
				throw new SolutionGraphException("association exists");
			}
			graph.AddEdge(association);
			// set edges of port
			foreach (var port in currentPorts)
			{
				// Every port starts at the new interface. A port without a target also ends at the
				// interface, which makes it an edge from the interface to itself.
				port.Source = networkInterface;
				if (null == port.Target)
				{
					port.Target = networkInterface;
				}
				graph.AddEdge(port);
			}
		}

		public static void AddSlots(ISolutionGraph graph, IProductService productService, Device device, Article article)
		{
			if (null == graph)
			{
				throw new ArgumentNullException("graph");
			}
			if (null == productService)
			{
				throw new ArgumentNullException("productService");
			}
			if (null == device)
			{
				throw new ArgumentNullException("device");
			}
			if (null == article)
			{
				throw new ArgumentNullException("article");
			}
			if (!graph.Exists(article))
			{
				throw new SolutionGraphException("rack does not exist");
			}

			// Racks are handled by RackHelper and modules by ModuleHelper. Any other article type
			// returns without adding slots.
			Rack rack = article as Rack;
			if (null != rack)
			{
				RackHelper.AddSlots(graph, productService, device, rack);
				return;
			}
			Module module = article as Module;
			if (null == module)
			{
				return;
			}
			ModuleHelper.AddSlots(graph, productService, device, module);
		}

		/// <summary>
		/// Only the device is checked here, and the graph and article go to DeviceHelper.AddArticle
		/// unchecked. The same article instance is returned.
		/// </summary>
		public static Article AddTo(ISolutionGraph graph, Article article, Device device)
		{
			if (null == device)
			{
				throw new ArgumentNullException("device");
			}
			DeviceHelper.AddArticle(graph, device, article);
			return article;
		}

		public static T AddTo<T>(ISolutionGraph graph, Article article, Device device)
			where T : Article
		{
			if (null == device)
			{
				throw new ArgumentNullException("device");
			}
			DeviceHelper.AddArticle(graph, device, article);
			// The cast throws InvalidCastException if the article is not a T, and it does so only
			// after the article has already been added to the device.
			return (T)article;
		}

		/// <summary>
		/// Convert separator character (NewlineCharacter) to a semicolon followed by a space
		/// </summary>
		/// <param name="articleText">text to convert</param>
		/// <returns>converted result</returns>
		public static string ConvertSeparatorCharacter(string articleText)
		{
			// Null and empty input both give an empty string, never null.
			if (string.IsNullOrEmpty(articleText))
			{
				return string.Empty;
			}
			return articleText.Replace(NewlineCharacter, "; ");
		}

		public static bool ExistsNetworkInterface(ISolutionGraph graph, Article article,
			NetworkInterface networkInterface)
		{
			// Interfaces are matched by value, on Name and PositionInArticle, and not by
			// reference. Two interfaces without a position compare equal on that field.
			return
				NetworkHelper.GetNetworkInterfaces(graph, article, NetworkHelper.ConnectionMode.All).Any(
					np => np.Name == networkInterface.Name && np.PositionInArticle == networkInterface.PositionInArticle);
		}

		public static Article GetArticle(ISolutionGraph solutionGraph, NetworkInterface networkInterface)
		{
			return solutionGraph.GetParent<Article>(networkInterface);
		}

		public static ArticleContainer GetArticleContainer(ISolutionGraph graph, Article article)
		{
			if (null == graph)
			{
				throw new ArgumentNullException("graph");
			}
			if (null == article)
			{
				throw new ArgumentNullException("article");
			}

			return graph.GetParent<ArticleContainer>(article);
		}

		public static IEnumerable<T> GetArticles<T>(this ISolutionGraph graph, Article article, bool includeOrderOnly = false)
			where T : Article
		{
			if (null == graph)
			{
				throw new ArgumentNullException("graph");
			}
			if (null == article)
			{
				throw new ArgumentNullException("article");
			}

			// Keeps nodes typed "Article" or that are an Article, and drops those typed
			// "OrderDelta". When includeOrderOnly is true, order-only nodes are excluded. Distinct
			// removes nodes reached over several paths, and the sequence is evaluated lazily.
			return
				Search<IGraph, INode, IEdge>.BreathFirst.OutgoingNodes(graph, article)
					.Where(node => ((node.Type == "Article" || node is Article) && node.Type != "OrderDelta")
								   && (!includeOrderOnly || !node.IsOrderOnly()))
					.OfType<T>()
					.Select(item => item)
					.Distinct();
		}

		public static IEnumerable<T> GetArticles<T>(this ISolutionGraph graph, OrderDelta orderDelta, bool includeOrderOnly = false)
			where T : Article
		{
			if (null == graph)
			{
				throw new ArgumentNullException("graph");
			}
			if (null == orderDelta)
			{
				throw new ArgumentNullException("orderDelta");
			}

			// An order delta has no articles below it, so the search starts from its parent. Only
			// a Device or ArticleContainer parent is searched, and any other parent gives an empty
			// list. The hits are then narrowed to articles whose Mlfb equals the delta's.
			Identifiable parent = graph.GetParent(orderDelta);
			if (!(parent is Device || parent is ArticleContainer))
			{
				return new List<T>();
			}

			return
				Search<IGraph, INode, IEdge>.BreathFirst.OutgoingNodes(graph, parent)
					.Where(node => ((node.Type == "Article" || node is Article) && node.Type != "OrderDelta")
								   && (!includeOrderOnly || !node.IsOrderOnly()))
					.OfType<T>()
					.Select(item => item)
					.Distinct()
					.Where(article => article.Mlfb == orderDelta.Mlfb);
		}

		public static Device GetDevice(ISolutionGraph graph, Article article)
		{
			return graph.GetParent<Device>(article);
		}

		public static IEnumerable<Article> GetDirectArticles(this ISolutionGraph graph, Article article)
		{
			if (null == graph)
			{
				throw new ArgumentNullException("graph");
			}
			if (null == article)
			{
				throw new ArgumentNullException("article");
			}
			if (!graph.Exists(article))
			{
				throw new SolutionGraphException("article node does not exist");
			}
			// Only neighbours one edge away are returned, unlike GetArticles, which searches
			// breadth-first.
			return graph.GetNodesFromOutgoingEdges<Article>(article);
		}

		public static IEnumerable<NetworkInterface> GetDirectNetworkInterfaces(this ISolutionGraph graph, Article article)
		{
			if (null == graph)
			{
				throw new ArgumentNullException("graph");
			}
			if (null == article)
			{
				throw new ArgumentNullException("article");
			}
			// A missing position sorts as 0. OrderBy is stable, so interfaces with equal positions
			// keep the order the graph returns them in.
			return
				graph.GetNodesFromOutgoingEdges(article).OfType<NetworkInterface>().OrderBy(item => item.PositionInArticle ?? 0);
		}

		/// <summary>
		/// Create a string of an article
		/// </summary>
		/// <param name="article">article must not be null</param>
		/// <param name="rowsSeparator">separator string between rows</param>
		/// <param name="withHeader">wether row type separator is used</param>
		/// <param name="rowTypes">one or more row types or all (Undefine)</param>
		/// <returns>string of rows of an article</returns>
		public static string GetEcRowsAsRawText(Article article, string rowsSeparator = ";",
			bool withHeader = false,
			ArticleProperties.Values.RowTypes rowTypes = ArticleProperties.Values.RowTypes.Undefine)
		{
			if (null == article)
			{
				return null;
			}
			if (!HasEcRows(article))
			{
				return null;
			}
			// Result starts as null. Appending to null in C# treats it as empty, so the first
			// header or row appends correctly, and if nothing is appended the method returns null.
			string result = null;
			IScalarTypeDictionary<string, object> eRows = article.GetProperty("ERow") as IScalarTypeDictionary<string, object>;
			if (eRows != null)
			{
				// Undefine means all row types. E, ERow and EW select the ERow dictionary here,
				// and C, CRow and CW select the CRow dictionary below.
				if (rowTypes == ArticleProperties.Values.RowTypes.Undefine ||
					rowTypes == ArticleProperties.Values.RowTypes.E || rowTypes == ArticleProperties.Values.RowTypes.ERow || rowTypes == ArticleProperties.Values.RowTypes.EW)
				{
					if (withHeader)
					{
						result += "E:" + Environment.NewLine;
					}
					// Each entry becomes key=value followed by the separator. Example: ERow {a=1,
					// b=2} with ";" and no header builds "a=1;b=2;" here.
					result = eRows.Aggregate(result,
						(current, eRow) =>
							current + string.Format("{0}={1}{2}", eRow.Key, eRow.Value, rowsSeparator));
				}
			}
			IScalarTypeDictionary<string, object> cRows = article.GetProperty("CRow") as IScalarTypeDictionary<string, object>;
			if (cRows != null)
			{
				if (rowTypes == ArticleProperties.Values.RowTypes.Undefine ||
					rowTypes == ArticleProperties.Values.RowTypes.C || rowTypes == ArticleProperties.Values.RowTypes.CRow || rowTypes == ArticleProperties.Values.RowTypes.CW)
				{
					if (withHeader)
					{
						result += "C:" + Environment.NewLine;
					}
					result = cRows.Aggregate(result,
						(current, cRow) =>
							current + string.Format("{0}={1}{2}", cRow.Key, cRow.Value, rowsSeparator));
				}
			}
			// The separator left after the last row is passed to TrimEnd, which turns the example
			// into "a=1;b=2". This is skipped when nothing was built or the separator is empty.
			if (!String.IsNullOrEmpty(result) && !String.IsNullOrEmpty(rowsSeparator))
			{
				result = result.TrimEnd(rowsSeparator);
			}
			return result;
		}

		public static IEnumerable<NetworkInterface> GetNetworkInterfaces(this ISolutionGraph graph, Article article)
		{
			if (null == graph)
			{
				throw new ArgumentNullException("graph");
			}
			if (null == article)
			{
				throw new ArgumentNullException("article");
			}
			return Search<IGraph, INode, IEdge>.BreathFirst.OutgoingNodes(graph, article).OfType<NetworkInterface>();
		}

		public static IEnumerable<Port> GetPorts(this ISolutionGraph graph, Article article)
		{
			if (null == graph)
			{
				throw new ArgumentNullException("graph");
			}
			if (null == article)
			{
				throw new ArgumentNullException("article");
			}
			var result = new List<Port>();
			// Collects the Port edges leaving each interface found breadth-first under the
			// article, into a fully built list rather than a lazy sequence.
			foreach (var np in GetNetworkInterfaces(graph, article))
			{
				result.AddRange(graph.GetOutgoingEdges(np).OfType<Port>());
			}
			return result;
		}

		public static Slot GetSlot(ISolutionGraph graph, Article article)
		{
			// Returns null when no qualifying incoming slot exists.
			return GetSlots(graph, article).FirstOrDefault();
		}

		/// <summary>
		/// Get incoming slots 
		/// </summary>
		/// <param name="graph">graph to search</param>
		/// <param name="article">start node</param>
		/// <returns>slots or an empty enumeration</returns>
		public static IEnumerable<Slot> GetSlots(this ISolutionGraph graph, Article article)
		{
			// do not take slots from incoming edges that lead from a rack to a module or a module to a module
			Func<IEdge, bool> filter = edge => edge is Slot && !(edge.Target is Rack) && !(edge.Source == article);

			// Keeps incoming Slot edges whose target is not a Rack and whose source is not the
			// article itself, then casts each to Slot.
			return Search<IGraph, INode, IEdge>.BreathFirst.IncomingEdges(graph, article).Where(filter).Select(s => s as Slot);
		}

		/// <summary>
		/// Get outgoing slots
		/// </summary>
		/// <param name="graph">graph to search</param>
		/// <param name="article">start node, outgoing edges</param>
		/// <exception cref="ArgumentNullException">if input parameter is null</exception>
		/// <returns>all outgoing slots</returns>
		public static IEnumerable<Slot> GetSubSlots(ISolutionGraph graph, Article article)
		{
			if (null == graph)
			{
				throw new ArgumentNullException("graph");
			}
			if (null == article)
			{
				throw new ArgumentNullException("article");
			}
			// Slots are kept only when their Source has the same Id as the article. The match is
			// by Id and not by reference, and slots whose Source is null are skipped.
			return Search<IGraph, INode, IEdge>.BreathFirst.OutgoingEdges(graph, article,
				predicate: edge =>
					edge is Slot && ((edge.Source != null) && (edge.Source.Id == article.Id)))
				.OfType<Slot>();
		}

		/// <summary>
		/// Get the fixed article type from an article type of a mailbox csv file
		/// </summary>
		/// <param name="articleType">article type of csv file</param>
		/// <exception cref="ArgumentOutOfRangeException">if article type is unknown</exception>
		/// <returns>article type</returns>
		public static string GetTypeFromArticleType(string articleType)
		{
			// Maps the codes "A", "M" and "R" to type names and passes "OrderDelta" through
			// unchanged. Any other value, including null, throws.
			switch (articleType)
			{
				case "A":
					return "Accessory";
				case "M":
					return "Module";
				case "R":
					return "Rack";
				case "OrderDelta":
					return "OrderDelta";
				default:
					throw new ArgumentOutOfRangeException(String.Format("invalid article type {0}", articleType));
			}
		}

		/// <summary>
		/// Determine whether an article with a property EC row
		/// </summary>
		/// <param name="article">article must not be null</param>
		/// <returns>true if an article has EC rows, otherwise false</returns>
		public static bool HasEcRows(Article article)
		{
			if (null == article)
			{
				return false;
			}
			// Either property is enough as long as it is not null, whatever its type.
			// GetEcRowsAsRawText additionally needs the value to be a string-keyed dictionary
			// before it outputs anything.
			object eRow = article.GetProperty("ERow");
			if (eRow != null)
			{
				return true;
			}
			object cRow = article.GetProperty("CRow");
			return cRow != null;
		}

		/// <summary>
		/// Plug in the accessory into the article
		/// </summary>
		/// <param name="graph">graph must be complete</param>
		/// <param name="article">article must exists</param>
		/// <param name="accessory">var args parameter must not be null, accessories must exits</param>
		public static void Plug(ISolutionGraph graph, Article article, params Accessory[] accessory)
		{
			if (null == graph)
			{
				throw new ArgumentNullException("graph");
			}
			if (null == article)
			{
				throw new ArgumentNullException("article");
			}
			if (null == accessory)
			{
				throw new ArgumentNullException("accessory");
			}
			if (!graph.Exists(article))
			{
				throw new SolutionGraphException("article");
			}

			foreach (var a in accessory)
			{
				if (null == a)
				{
					throw new SolutionGraphException("elements of accessory must not be null");
				}
				if (!graph.Exists(a))
				{
					throw new SolutionGraphException("accessory does not exist");
				}
				// A pair that already has an edge is skipped, so plugging the same accessory twice
				// adds only one edge. Unlike AddAccessory, the accessory must already be in the
				// graph.
				if (graph.ExistsEdge(article, a))
				{
					continue;
				}
				graph.AddEdge(SolutionFactory.CreateIdentifiableAssociation(article, a));
			}
		}

		public static void SetIsOrderFromParentDevice(Device device, Article article)
		{
			if (null == device)
			{
				// A null device is reported as SolutionGraphException, not ArgumentNullException.
				throw new SolutionGraphException("device is null");
			}
			article.IsOrder = device.IsOrder;
		}

		#endregion
	}
}
