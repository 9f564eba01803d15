/*
 * Graph navigation and naming rules for configurator nodes. A parent-to-child association edge
 * defines the tree: children are found along outgoing edges and parents along incoming edges. A
 * TreeId is the parent's TreeId, a dot, and the node's name.
 */
using System.Linq;

using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Helper
{
    public static class UserSelectionConfiguratorHelper
    {
        public const char TreeIdSeparator = '.';

        public static void AddNode(IGraph graph, UserSelectionConfiguratorBusinessObject parent, Identifiable element)
        {
            graph.AddNode(element);
            // This association edge from parent to element is what GetChildren and GetParent
            // follow later.
            graph.AddEdge(SolutionFactory.CreateIdentifiableAssociation(parent, element));
        }

        public static void AddRootNode(IGraph graph, UserSelectionConfiguratorBusinessObject businessObject)
        {
            graph.AddNode(businessObject);
        }

        public static UserSelectionConfiguratorBusinessObject GetChild(IGraph graph, UserSelectionConfiguratorBusinessObject parent, string name)
        {
            // Uses an exact, case-sensitive name match, and returns the first match or null when
            // no child has that name.
            return GetChildren(graph,parent).FirstOrDefault(child => child.Name == name);
        }

        public static System.Collections.Generic.IEnumerable<UserSelectionConfiguratorBusinessObject> GetChildren(IGraph graph, UserSelectionConfiguratorBusinessObject parent)
        {
            return graph.GetNodesFromOutgoingEdges<UserSelectionConfiguratorBusinessObject> (parent);
        }

        public static UserSelectionConfiguratorBusinessObject GetParent(IGraph graph, UserSelectionConfiguratorBusinessObject child)
        {
            return graph.GetNodesFromIncomingEdges(child).OfType<UserSelectionConfiguratorBusinessObject>().FirstOrDefault();
        }

        /// <summary>
        /// Same as GetParent, but returns null for a null child instead of passing it to the graph.
        /// </summary>
        public static UserSelectionConfiguratorBusinessObject GetParentSafe(IGraph graph, UserSelectionConfiguratorBusinessObject child)
        {
            if (child == null)
            {
                return null;
            }

            return graph.GetNodesFromIncomingEdges(child).OfType<UserSelectionConfiguratorBusinessObject>().FirstOrDefault();
        }

        public static UserSelectionConfiguratorComposition GetRoot(IGraph graph)
        {
            // Returns null when no root node is a composition.
            return graph.RootNodes.OfType<UserSelectionConfiguratorComposition>().FirstOrDefault();
        }

        public static void SetNameAndTreeId(string name, UserSelectionConfiguratorBusinessObject parent, UserSelectionConfiguratorBusinessObject element)
        {
            element.Name   = name;
            // Example: parent TreeId "Cfg.Drives" and name "0" give "Cfg.Drives.0".
            element.TreeId = parent.TreeId + TreeIdSeparator + name;
        }
    }
}
