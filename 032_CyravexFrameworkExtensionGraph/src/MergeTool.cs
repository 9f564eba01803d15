/*
 * Merges one graph (left) into another (right) in place. It can either add left's missing nodes
 * and edges to right, or rebuild right from left while keeping right's own extra nodes and edges.
 * Both paths clone left's elements, clear the cloned nodes and add them through the concrete
 * XGraph, keeping original-to-clone pairs in a translation dictionary. Each copied edge is then
 * repointed at a clone or at an equal node already in right, and attached via NodeHelper.AddEdge.
 * The predicate overload prunes nodes or edges first and then runs the same merge. Right must be
 * an XGraph, or the casts throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;

namespace Cyravex.FrameworkExtension.Graph
{
	public static class MergeTool
	{
		public enum MergeAction
		{
			/// <summary>
			/// Both replace values take the same path in each Merge overload.
			/// </summary>
			AddLeftToRight, ReplaceLeftToRight, replaceRefrenceOfOldElementByNew
		}

		private static void AddLeftToRight(IXGraph left, IXGraph right, IXEdge edge = null)
		{
			var xRight = (XGraph) right;

			var newEdges = left.Edges
				.Except(right.Edges)
				.Select(e => (IXEdge) e.Clone())
				.ToList();

			if (edge != null)
			{
				newEdges.Insert(0, edge);
			}

			var translation = new Dictionary<IXNode, IXNode>();
			// Only nodes missing from right that have an edge, or that are the extra edge's
			// target, are copied, so isolated left nodes are not added.
			foreach (var lNode in left.Nodes
				.Except(right.Nodes)
				.Where(n => n.Edges.Any() || edge != null && edge.Target.Equals(n)))
			{
				var n = (IXNode) lNode.Clone();
				// The clone starts without edges; its edges are attached below once their
				// endpoints are repointed into right.
				n.Clear();
				xRight.InternalAddNode(n, true);

				translation.Add(lNode, n);
			}

			foreach (var leftEdge in newEdges)
			{
				if (translation.ContainsKey(leftEdge.Source))
				{
					leftEdge.Source = translation[leftEdge.Source];
				}
				else
				{
					// An endpoint that was not copied must already exist in right as an equal
					// node, or First throws.
					leftEdge.Source = right.Nodes.First(n => n.Equals(leftEdge.Source));
				}

				if (translation.ContainsKey(leftEdge.Target))
				{
					leftEdge.Target = translation[leftEdge.Target];
				}
				else
				{
					leftEdge.Target = right.Nodes.First(n => n.Equals(leftEdge.Target));
				}

				NodeHelper.AddEdge(leftEdge);
			}
		}

		public static void Merge(IXGraph left, IXGraph right, MergeAction mergeAction)
		{
			switch (mergeAction)
			{
				case MergeAction.AddLeftToRight:
					AddLeftToRight(left, right);
					break;
				case MergeAction.ReplaceLeftToRight:
				case MergeAction.replaceRefrenceOfOldElementByNew:
					ReplaceLeftToRight(left, right);
					break;
			}
		}

		public static void Merge(IXGraph left, IXGraph right, MergeAction mergeAction, Func<IXNode, bool> postRemovePredicate,
			Func<IXEdge, bool> edgeRemovePredicate = null)
		{
			switch (mergeAction)
			{
				case MergeAction.AddLeftToRight:
					// Left nodes that right lacks and that match the predicate are removed from
					// left itself, so the merge below does not copy them.
					foreach (var leftNode in left.Nodes
						.Except(right.Nodes)
						.Where(postRemovePredicate).ToList())
					{
						if (left.ExistsNode(leftNode))
						{
							left.RemoveNode(leftNode);
						}
					}
					Merge(left, right, MergeAction.AddLeftToRight);
					break;
				case MergeAction.ReplaceLeftToRight:
				case MergeAction.replaceRefrenceOfOldElementByNew:
					// Right's own extra nodes would survive the replace, so those matching the
					// predicate are removed first.
					foreach (var rightNode in right.Nodes
						.Except(left.Nodes)
						.Where(postRemovePredicate).ToList()
						.Where(right.ExistsNode)
					)
					{
						right.RemoveNode(rightNode);
					}

					if (edgeRemovePredicate == null)
					{
						// By default no edge is removed.
						edgeRemovePredicate = e => false;
					}

					foreach (var rightEdge in right.Edges
						.Except(left.Edges)
						.Where(edgeRemovePredicate).ToList())
					{
						right.RemoveEdge(rightEdge);
					}
					ReplaceLeftToRight(left, right);
					break;
			}
		}

		public static void MergeAddLeftToRight(IXGraph left, IXGraph right, IXEdge edge)
		{
			if (edge == null)
			{
				throw new ArgumentNullException(nameof(edge));
			}
			AddLeftToRight(left, right, edge);
		}

		/// <summary>
		/// For each filtered left node whose clone right contains, right's node with the same Id is
		/// replaced by that clone, and the right node's edges move onto it. The same predicate
		/// filters both sides.
		/// </summary>
		public static void MergeNodes(IXGraph left, IXGraph right, Func<IXNode, bool> nodePredicate = null)
		{
			var leftNodes = left.Nodes.ToList();
			var rightNodes = right.Nodes.ToList();

			if (nodePredicate != null)
			{
				leftNodes = leftNodes.Where(nodePredicate).ToList();
			}

			if (nodePredicate != null)
			{
				rightNodes = rightNodes.Where(nodePredicate).ToList();
			}

			foreach (var leftNode in leftNodes)
			{
				var leftNodeClone = (IXNode) leftNode.Clone();
				if (rightNodes.Contains(leftNodeClone))
				{
					var nodeInRight = rightNodes.FirstOrDefault(n => n.Id == leftNodeClone.Id);

					if (nodeInRight != null)
					{
						foreach (var edge in leftNodeClone.Edges.ToList())
						{
							// The clone's edges from left are dropped, so only edges from right
							// end up on it.
							leftNodeClone.RemoveEdge(edge.Aggregation, edge);
						}

						foreach (var edge in nodeInRight.Edges.ToList())
						{
							if (edge.Source == nodeInRight)
							{
								edge.Source = leftNodeClone;
								leftNodeClone.AddEdge(edge);
							}

							if (edge.Target == nodeInRight)
							{
								edge.Target = leftNodeClone;
								leftNodeClone.AddEdge(edge);
							}

							nodeInRight.RemoveEdge(edge.Aggregation, edge);
						}

						right.RemoveNode(nodeInRight);
						((XGraph) right).InternalAddNode(leftNodeClone, true);
					}
				}
			}
		}

		/// <summary>
		/// Right's extra edges and nodes are snapshotted before right is cleared, because
		/// afterwards right.Nodes no longer lists them.
		/// </summary>
		private static void ReplaceLeftToRight(IXGraph left, IXGraph right)
		{
			var xRight = (XGraph) right;

			var leftEdges = left.Edges.Select(e => (IXEdge) e.Clone())
				.ToList();
			var rightEdges = right.Edges.Except(left.Edges)
				.ToList();
			var rightNodes = right.Nodes.Except(left.Nodes)
				.ToList();

			xRight.ClearWithoutDisposingNodes();

			var translation = new Dictionary<IXNode, IXNode>();
			foreach (var lNode in left.Nodes)
			{
				var n = (IXNode) lNode.Clone();
				n.Clear();
				// Unlike the add path, every left node is cloned here, including nodes without
				// edges.
				xRight.InternalAddNode(n, false);

				translation.Add(lNode, n);
			}

			foreach (var node in rightNodes)
			{
				// Right's kept nodes are cleared and relinked by the edge loops below, so their
				// old edges do not stay attached.
				node.Clear();
				xRight.InternalAddNode(node, false);
			}

			foreach (var leftEdge in leftEdges)
			{
				IXNode transLeftNode;
				translation.TryGetValue(leftEdge.Source, out transLeftNode);
				if (transLeftNode != null)
				{
					leftEdge.Source = transLeftNode;
				}
				else
				{
					leftEdge.Source = right.Nodes.First(n => n.Equals(leftEdge.Source));
				}

				IXNode transRightNode;
				translation.TryGetValue(leftEdge.Target, out transRightNode);
				if (transRightNode != null)
				{
					leftEdge.Target = transRightNode;
				}
				else
				{
					leftEdge.Target = right.Nodes.First(n => n.Equals(leftEdge.Target));
				}

				NodeHelper.AddEdge(leftEdge);
			}

			foreach (var rightEdge in rightEdges)
			{
				// Right's kept edges are relinked to the first equal node now in right.
				rightEdge.Source = right.Nodes.First(n => n.Equals(rightEdge.Source));
				rightEdge.Target = right.Nodes.First(n => n.Equals(rightEdge.Target));

				NodeHelper.AddEdge(rightEdge);
			}
		}
	}
}
