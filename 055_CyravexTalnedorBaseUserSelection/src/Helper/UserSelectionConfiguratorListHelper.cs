/*
 * Keeps configurator lists in step with their element nodes in the graph. An element's Sorting is
 * its position, its name is that position written as an invariant-culture number, and its TreeId
 * follows from that name. Adding builds an element from the current Count. Removing renumbers the
 * remaining elements and rewrites the TreeIds of their whole subtrees. UpdateCount grows or
 * shrinks a list to a target size through these two operations.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Helper
{
    public static class UserSelectionConfiguratorListHelper
    {
        public static UserSelectionConfiguratorListElement AddNewListElement(IGraph graph, UserSelectionConfiguratorList list, IModelInitializer listElementInitializer)
        {
            // The element is constructed with the Count from before the increment at the end: with
            // Count 2 it receives 2, and Count then becomes 3. The node is linked before
            // InitializeListElement runs, so the initializer finds it in the graph.
            var element = new UserSelectionConfiguratorListElement(list.Count);
            SetElementNameAndTreeId(list, element);
            UserSelectionConfiguratorHelper.AddNode(graph, list, element);
            listElementInitializer.InitializeListElement(graph, list, element);
            list.Count += 1;
            return element;
        }

        private static void AdjustChildrenTreeIds(IGraph graph, UserSelectionConfiguratorBusinessObject parent)
        {
            foreach(var child in UserSelectionConfiguratorHelper.GetChildren(graph, parent))
            {
                UserSelectionConfiguratorHelper.SetNameAndTreeId(child.Name, parent, child);
                AdjustChildrenTreeIds(graph,child);
            }
        }

        private static void AdjustTreeIds(IGraph graph, UserSelectionConfiguratorList list)
        {
            var paramIndex = 0;
            // Renumbers in the current order. After the middle one of elements 0, 1 and 2 is
            // removed, the former 2 becomes 1, and its TreeId and all descendant TreeIds are
            // rewritten.
            foreach(var orderedChild in GetOrderedChildren(graph,list))
            {
                orderedChild.Sorting = paramIndex;
                SetElementNameAndTreeId(list, orderedChild);
                AdjustChildrenTreeIds(graph,orderedChild);
                paramIndex++;
            }
        }

        private static void CutOff(IGraph graph, UserSelectionConfiguratorList list, int count)
        {
            var oldCount = list.Count;
            // Copied to a list before any removal, because each RemoveListElement renumbers
            // Sorting. The copy keeps the original positions, so with Count 4 and count 2 the
            // elements originally at 2 and 3 are removed.
            var orderedChildren = GetOrderedChildren(graph, list).ToList();
            for(var i = count; i < oldCount; i++)
            {
                RemoveListElement(graph, list, orderedChildren[i]);
            }
        }

        private static void FillUp(IGraph graph, UserSelectionConfiguratorList list, int count, IModelInitializer listElementInitializer)
        {
            // Adds count minus the starting Count elements; going from 1 to 3 adds two. Nothing is
            // added when the list is already large enough.
            for(var i = list.Count; i < count; i++)
            {
                AddNewListElement(graph, list, listElementInitializer);
            }
        }

        public static System.Collections.Generic.IEnumerable<UserSelectionConfiguratorListElement> GetOrderedChildren(this IGraph graph, UserSelectionConfiguratorList list)
        {
            return UserSelectionConfiguratorHelper.GetChildren(graph,list).OfType<UserSelectionConfiguratorListElement>().OrderBy(child => child.Sorting);
        }

        public static UserSelectionConfiguratorList GetParentList(IGraph model, UserSelectionConfiguratorListElement listElement)
        {
            return (UserSelectionConfiguratorList)UserSelectionConfiguratorHelper.GetParent(model, listElement);
        }

        public static void UpdateCount(IGraph graph, UserSelectionConfiguratorList list, int count, IModelInitializer listElementInitializer)
        {
            // At most one of FillUp and CutOff does any work, depending on whether count is above
            // or below the current Count.
            FillUp(graph,list,count,listElementInitializer);
            CutOff(graph,list,count);
            list.Count = count;
        }

        public static void RemoveListElement(this IGraph graph, UserSelectionConfiguratorList list, UserSelectionConfiguratorListElement element)
        {
            // Only a direct child of this list may be removed. Anything else raises
            // UserSelectionConfiguratorException before the graph is changed.
            if(!UserSelectionConfiguratorHelper.GetChildren(graph,list).Contains(element))
            {
                throw new UserSelectionConfiguratorException("Tried to remove a list element that does not exist in the list.");
            }

            graph.RemoveNode(element);
            AdjustTreeIds(graph,list);
            list.Count -= 1;
        }

        private static void SetElementNameAndTreeId(UserSelectionConfiguratorList list, UserSelectionConfiguratorListElement element)
        {
            UserSelectionConfiguratorHelper.SetNameAndTreeId(element.Sorting.ToString(CultureInfo.InvariantCulture), list, element);
        }
    }
}
