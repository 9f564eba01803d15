/*
 * Resolves a graph path string into graph elements. The path is stripped of its GraphPath{
 * wrapper, split into terms that each end at a '}', and each term is parsed by its first letter
 * into an edge filter, a node filter or an element id. GetGraphElements applies the terms left to
 * right, keeping candidate node and edge lists that each term narrows or moves one hop along, and
 * returns the elements matched by the last term. Values inside a term are read by regular
 * expressions, either as G{Name=value} or as Name='value'.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Cyravex.Graph;

namespace Cyravex.Graph.GraphPathValues
{
    /// <summary>
    /// <see cref="IGraphElement.GraphPath"/>
    /// </summary>
    public class GraphPathHelper<TGraph, TNode, TEdge> where TGraph : IGraph<TGraph, TNode, TEdge>
        where TNode : INode
        where TEdge : IEdge<TNode>
    {
        /// <summary>
        /// All members are static, so the constructor only blocks instances.
        /// </summary>
        private GraphPathHelper() { }

        /// <param name="graphPath">The terms need to start directly behind the key string GraphPath, e.g. "GraphPath{E Type='Edge' TargetType='Node'}</param>
        public static IEnumerable<IGraphElement> GetGraphElements(TGraph graph, string graphPath, Func<IGraphElement, int, IGraphElement> templateCopyLookupFunc)
        {
            // The terms are materialized once, so the lazy splitter runs a single time;
            // "GraphPath{E{Type='Pipe'} N{Type='Pump'}}" gives the terms "E{Type='Pipe'}" and
            // "N{Type='Pump'}".
            var terms = SplitToTerms(graphPath).ToList();

            // The edges and nodes lists hold the candidates the next term may match, and
            // graphElements holds the result of the latest term, which is what the method returns;
            // a path with no terms yields an empty sequence.
            List<TEdge> edges = null;
            var nodes = graph.Nodes.ToList();

            IEnumerable<IGraphElement> graphElements = Enumerable.Empty<IGraphElement>();
            var intermediateNodes = new List<TNode>();
            foreach (var add in terms)
            {
                var pathElement = ParseElement(add);

                switch (pathElement.PathElementType)
                {
                    case PathElement.PathElementTypes.Edge:
                        var edgePathElement = ((EdgePathElement)pathElement);

                        // A null edge set means no term has narrowed the edges yet, so filtering
                        // starts from all graph edges; an empty set stays empty.
                        if (edges == null)
                        {
                            edges = graph.Edges.ToList();
                        }

                        // Filter edges by type and target type
                        var filteredEdges = GetEdges(edgePathElement, edges).ToList();

                        // The edge candidates move one hop, so the next edge term matches edges
                        // leaving the targets of the edges matched here; Distinct drops an edge
                        // reached from two targets.
                        edges = filteredEdges.SelectMany(e => graph.GetOutgoingEdges(e.Target, AggregationType.Composite)).Distinct().ToList();

                        // When an earlier term produced elements, only edges whose source equals
                        // the first of those elements are kept; otherwise the sources of the
                        // matched edges become the node candidates.
                        if (graphElements.Any())
                        {
                            filteredEdges = filteredEdges.Where(e => e.Source.Equals(graphElements.First())).ToList();
                            graphElements = filteredEdges.Cast<IGraphElement>();
                        }
                        else
                        {
                            nodes = graph.Nodes.Where(n => filteredEdges.Any(e => e.Source.Equals(n))).ToList();
                            graphElements = filteredEdges.Cast<IGraphElement>();
                        }

                        break;
                    case PathElement.PathElementTypes.Node:
                        // ToList runs the lazy filter over nodes now, before nodes is cleared
                        // below; without it the match would be evaluated against an empty list.
                        var matchedNodes = GetNodes((NodePathElement)pathElement, nodes).ToList();

                        // A term that matches no node ends the whole lookup with an empty result,
                        // even if later terms remain.
                        if (matchedNodes.Count() == 0)
                        {
                            return Enumerable.Empty<IGraphElement>();
                        }

                        // The neighbours reached through each matched node's edges become the next
                        // node candidates, and their edges, each added once, become the next edge
                        // candidates.
                        var connectedNodes = matchedNodes
                            .SelectMany(n => (n as IXNode).Edges)
                            .Select(e => e.Target);

                        nodes.Clear();
                        edges = new List<TEdge>();
                        foreach (var connectedNode in connectedNodes)
                        {
                            nodes.Add((TNode)connectedNode);
                            foreach (var cne in connectedNode.Edges)
                            {
                                var e = (TEdge)cne;
                                if (!edges.Contains(e))
                                {
                                    edges.Add(e);
                                }
                            }
                        }

                        graphElements = matchedNodes.Cast<IGraphElement>();
                        intermediateNodes = intermediateNodes.Union(matchedNodes).ToList();
                        break;
                    case PathElement.PathElementTypes.GraphElement:
                        var graphElementPathElement = (GraphElementPathElement)pathElement;
                        // The id is searched among the current node candidates and all graph
                        // edges, so a node dropped by an earlier term cannot be found, while any
                        // edge can.
                        var graphElementSearch = nodes.Cast<IGraphElement>().Concat(graph.Edges.Cast<IGraphElement>());
                        var graphElement = graphElementSearch.FirstOrDefault(elm => elm.Id == graphElementPathElement.Id);

                        if (graphElement == null)
                        {
                            return Enumerable.Empty<IGraphElement>();
                        }

                        // With an index, the found element is replaced by whatever the caller's
                        // lookup returns for that element and index.
                        if (graphElementPathElement.TemplateInstanceIndex.HasValue)
                        {
                            graphElement = templateCopyLookupFunc(graphElement, graphElementPathElement.TemplateInstanceIndex.Value);
                        }

                        // This term leaves nodes and edges unchanged, so a following term filters
                        // the same candidates.
                        graphElements = new List<IGraphElement>() { graphElement };
                        break;
                    default:
                        throw new NotImplementedException("PathElementType");
                }
            }

            return graphElements;
        }

        private static IEnumerable<TEdge> GetEdges(EdgePathElement edgePathElement, IEnumerable<TEdge> edges)
        {
            if (edgePathElement == null)
            {
                throw new ArgumentNullException("edgePathElement");
            }

            // Each filter defaults to accepting everything, so an empty Type or TargetType places
            // no limit.
            Func<string, bool> typeFilter = _ => true;

            if (!String.IsNullOrEmpty(edgePathElement.Type))
            {
                typeFilter = t => t == edgePathElement.Type;
            }

            Func<TEdge, string, bool> targetTypeFilter = (n, s) => true;

            if (!String.IsNullOrEmpty(edgePathElement.TargetType))
            {
                targetTypeFilter = (e, s) =>
                {
                    // Edges can have no target if it was intentionally created with no target (e.g. intentional root node)
                    // In this case we assume the target is null
                    if (e.Target == null)
                    {
                        return false;
                    }

                    return e.Target.GetType().Name == edgePathElement.TargetType;
                };
            }

            // The filter is lazy and runs when the caller calls ToList; types are compared by
            // runtime class name without namespace, so Type='Pipe' matches an edge whose class is
            // named Pipe.
            return
                edges
                .Where(e => typeFilter(e.GetType().Name) && targetTypeFilter(e, edgePathElement.TargetType));
        }

        public static IEnumerable<KeyValuePair<string, object>> GetGraphPathProperties(IGraphElement element)
        {
            var allProperties =
                element.GetProperties(true, BindingFlags.Instance | BindingFlags.Public | BindingFlags.FlattenHierarchy);

            foreach (var property in allProperties)
            {
                // Only entries whose key starts with "GraphPath{" are yielded, one by one as
                // found; these are the strings GetGraphElements reads.
                if (property.Key.StartsWith(@"GraphPath{"))
                {
                    yield return property;
                }
            }
        }

        private static IEnumerable<TNode> GetNodes(NodePathElement nodePathElement, IEnumerable<TNode> nodes)
        {
            Func<string, bool> typeFilter = s => true;
            
            if(!String.IsNullOrEmpty(nodePathElement.Type))
            {
                typeFilter = s => s == nodePathElement.Type;
            }
            
            Func<INode, string, bool> propertyValueFilter = (n, s) => true;

            // The property filter applies only when both a name and a value are given; the
            // property value is compared through its ToString, so a value of 42 matches
            // PropertyValue='42'.
            if (!String.IsNullOrEmpty(nodePathElement.Property) && !String.IsNullOrEmpty(nodePathElement.PropertyValue))
            {
                propertyValueFilter = (n, s) =>
                {
                    if (String.IsNullOrEmpty(s))
                    {
                        return true;
                    }

                    var pv = n.GetProperty(nodePathElement.Property).ToString();
                    return s == pv;
                };
            }

            return 
                nodes
                .Where(n => typeFilter(n.GetType().Name) && propertyValueFilter(n, nodePathElement.PropertyValue));
        }

        private static PathElement ParseElement(string element)
        {
            if (String.IsNullOrEmpty(element))
            {
                throw new ArgumentNullException("element");
            }

            PathElement pathElement;

            // The first letter picks the kind: 'E' edge, 'N' node, 'G' element id; any other
            // letter throws.
            switch (element[0])
            {
                case 'E':
                    pathElement = ParseEdgeElement(element);
                    break;
                case 'N':
                    pathElement = ParseNodeElement(element);
                    break;
                case 'G':
                    pathElement = ParseGraphElement(element);
                    break;
                default:
                   throw new NotImplementedException(String.Format("element={0}", element));
            }
            return pathElement;
        }

        [DebuggerDisplay("PathElementType={PathElementType}, Type={Type}")]
        private class PathElement
        {
            public enum PathElementTypes { Edge, Node, GraphElement }
            public PathElementTypes PathElementType { get; protected set; }
            public string Type { get; set; }
        }

        [DebuggerDisplay("PathElementType={PathElementType}, Type={Type}, TargetType={TargetType}")]
        private class EdgePathElement : PathElement
        {
            public EdgePathElement()
            {
                this.PathElementType = PathElementTypes.Edge;
            }
            public string TargetType { get; set; }
        }

        [DebuggerDisplay("PathElementType={PathElementType}, Type={Type}, Property={Property}, PropertyValue={PropertyValue}")]
        private class NodePathElement : PathElement
        {
            public NodePathElement()
            {
                this.PathElementType = PathElementTypes.Node;
            }
            public string Property { get; set; }
            public string PropertyValue { get; set; }
        }

        [DebuggerDisplay("PathElementType={PathElementType}, Id={Id}")]
        private class GraphElementPathElement : PathElement
        {
            public GraphElementPathElement()
            {
                this.PathElementType = PathElementTypes.GraphElement;
                this.TemplateInstanceIndex = null;
            }

            public string Id { get; set; }
            public int? TemplateInstanceIndex { get; set; }
        }

        private static PathElement ParseGraphElement(string element)
        {
            // GraphPath{G{Id=123-456-789} G{Index=2}}

            var graphElementPathElement = new GraphElementPathElement();

            // Id and Index are read separately; a missing Index leaves TemplateInstanceIndex null,
            // so no template copy is looked up.
            graphElementPathElement.Id = GetValueOfPathElement(element, "Id");

            var indexStr = GetValueOfPathElement(element, "Index");
            if (!String.IsNullOrEmpty(indexStr))
            {
                // Int32.Parse throws FormatException when the index is not a number.
                graphElementPathElement.TemplateInstanceIndex = Int32.Parse(indexStr);
            }

            return graphElementPathElement;
        }

        private static PathElement ParseNodeElement(string element)
        {
            // Only PropertyValue is passed through quote trimming; a value that is not found stays
            // null.
            return new NodePathElement()
            {
                Type = GetValueOfPathElement(element, "Type"),
                Property = GetValueOfPathElement(element, "Property"),
                PropertyValue = TrimSingleQuotationMarks(GetValueOfPathElement(element, "PropertyValue"))
            };
        }

        private static PathElement ParseEdgeElement(string element)
        {
            return new EdgePathElement()
            {
                Type = GetValueOfPathElement(element, "Type"),
                TargetType = GetValueOfPathElement(element, "TargetType")
            };
        }



        private static string GetValueOfPathElement(string element, string name)
        {
            // The braces are doubled for String.Format, so for Id the pattern is G{Id=([^}']*)},
            // which on "G{Id=123-456-789}" captures "123-456-789"; the value stops before any
            // quote or closing brace.
            var typeRegex = new Regex(string.Format(@"G{{{0}=([^}}']*)}}", name));
            var match = typeRegex.Match(element);

            if (!match.Success)
            {
                // The fallback reads Name='value', e.g. "Type='Edge'" gives "Edge". The name must
                // start at a word boundary, so "Type" does not match inside "TargetType".
                typeRegex = new Regex(string.Format(@"\b{0}='([^']*)'", name));
                match = typeRegex.Match(element);

                if(!match.Success)
                {
                    // A missing name gives null, which every caller treats as no filter or no
                    // index.
                    return null;
                }
            }

            // Group 0 is the whole match, so skipping it yields the first captured value.
            return match.Groups.OfType<Group>().Skip(1).First().Value;
        }

        
        private static string ExtractGraphPathTerms(string graphPath)
        {
            // Text without the prefix is treated as the bare term list.
            if(!graphPath.StartsWith(@"GraphPath{"))
            {
                return graphPath;
            }

            var terms = graphPath.Substring(@"GraphPath{".Length);
            // Only one brace is removed, the one that closes GraphPath{; text after the last '}'
            // is later dropped by SplitToTerms anyway.
            if(terms.EndsWith("}}"))
            {
                return terms.Substring(0, terms.Length - @"}".Length);
            }

            return terms;
        }

        private static IEnumerable<string> SplitToTerms(string graphPath)
        {
            var terms = ExtractGraphPathTerms(graphPath);

            var term = new StringBuilder();
            foreach(var ch in terms)
            {
                term.Append(ch);
                // A term ends at its first '}', so a term cannot hold nested braces; surrounding
                // spaces are trimmed.
                if('}' == ch)
                {
                    yield return term.ToString().Trim();
                    term.Clear();
                }
            }
        }

        private static string TrimSingleQuotationMarks(string str)
        {
            if(string.IsNullOrEmpty(str))
            {
                return str;
            }

            var trimmedStr = str;

            // At most one quote is removed from each end, so "''a''" becomes "'a'".
            if (trimmedStr.StartsWith("'"))
            {
                trimmedStr = str.Substring(1);
            }

            if (trimmedStr.EndsWith("'"))
            {
                trimmedStr = trimmedStr.Substring(0, trimmedStr.Length - 1);
            }

            return trimmedStr;
        }
    }
}
