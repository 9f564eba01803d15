/*
 * Combines several ordered trees of technical structure objects into one, treating objects with
 * equal StructureKey as the same node at each level. Merge feeds every top-level item of every
 * list through MergeItem. MergeItem either recurses into the children of an already merged node,
 * or inserts the new node just after the furthest merged position of the siblings that precede it
 * in its own list. Inserted nodes are the caller's own objects, so later merges add children to
 * their SubStructure collections.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.ValueObjects;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Compare.Modern
{
    internal static class TechnicalStructureMerger
    {
        public static List<TechnicalStructureObject> Merge(List<List<TechnicalStructureObject>> listsToMerge)
        {
            var mergedList= new List<TechnicalStructureObject>();

            foreach (var list in listsToMerge)
            {
                foreach (var item in list)
                {
                    MergeItem(item, mergedList, list);
                }
            }

            return mergedList;
        }

        private static int IndexOfStructureObject(this List<TechnicalStructureObject> list, TechnicalStructureObject item)
        {
            for (var i = 0; i < list.Count; i++)
            {
                if (item.StructureKey == list[i].StructureKey) return i;
            }

            return -1;
        }

        private static void MergeItem(TechnicalStructureObject item,
            ICollection<TechnicalStructureObject> mergedCollection, IList<TechnicalStructureObject> sourceList)
        {

            var found = mergedCollection.FirstOrDefault(m => m.StructureKey == item.StructureKey);

            if (found != null)
            {
                foreach (var subItem in item.SubStructure)
                {
                    MergeItem(subItem, found.SubStructure, item.SubStructure.ToList());
                }
            }
            else
            {
                var previous = sourceList.TakeWhile(it => it.StructureKey != item.StructureKey).ToArray();
                var currentMergedList = mergedCollection.ToList(); 

                // With no preceding siblings the item is appended. When predecessors exist but
                // none is merged yet, each index is -1 and the item lands at 0.
                var insertIndex = currentMergedList.Count;
                if (previous.Any())
                {
                    // Example: merged is [A, C] and the source is [A, B, C]; B's predecessor A
                    // sits at 0, so B goes to 1, giving [A, B, C].
                    insertIndex = previous.Max(e => IndexOfStructureObject(currentMergedList, e)) + 1;
                }

                currentMergedList.Insert(insertIndex, item);

                // all items of currentMergedList arr now not with 
                // references of mergedCollection because of linq-methods
                mergedCollection.Clear();
                foreach (var mergedItem in currentMergedList)
                {
                    mergedCollection.Add(mergedItem);
                }
            }
        }
    }
}
