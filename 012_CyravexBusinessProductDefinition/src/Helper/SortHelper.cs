/*
 * Keeps integer Sorting values of ISorting elements in order by handing out the next free number,
 * swapping an element with its neighbour, and renumbering a list into consecutive values. The
 * methods change Sorting on the given objects in place and return them newly ordered.
 */
namespace Cyravex.Business.ProductDefinition.Helper
{
    using System.Collections.Generic;
    using System.Linq;

    public static class SortHelper
    {
        #region Public Methods and Operators

        public static int GetNextFreeSorting(IEnumerable<ISorting> elements)
        {
            var smallestNumber = 0;
            var sorted = elements.OrderBy(el => el.Sorting).ToList();

            if (sorted.Any())
            {
                // Example: Sortings 3 and 7 give 8; an empty sequence gives 1.
                smallestNumber = sorted.Last().Sorting + 1;
            }
            else
            {
                smallestNumber++;
            }

            return smallestNumber;
        }

        /// <summary>
        /// Verschiebt ein Element in der Liste nach unten
        /// </summary>
        public static IEnumerable<T> MoveDown<T>(IEnumerable<T> elements, ISorting element) where T : ISorting
        {
            var sorted = elements.OrderBy(s => s.Sorting).ToList();
            // The neighbour is the first strictly greater value, so equal values are skipped and
            // the two values are swapped.
            var next = sorted.FirstOrDefault(el => el.Sorting > element.Sorting);
            var oldSort = element.Sorting;

            if (next != null)
            {
                element.Sorting = next.Sorting;
                next.Sorting = oldSort;
            }
            else
            {
                // With no greater neighbour but a tie, for example two elements at 4, the whole
                // list is renumbered to clear the tie, but the element is not moved.
                if (sorted.Any(s => s.Sorting == element.Sorting && (object)s != element))
                {
                    sorted = Reorder(sorted, 0).ToList();
                }
            }
            return sorted.OrderBy(el => el.Sorting);
        }

        /// <summary>
        /// Verschiebt ein Element in der Liste nach oben
        /// </summary>
        public static IEnumerable<T> MoveUp<T>(IEnumerable<T> elements, ISorting element) where T : ISorting
        {
            var sorted = elements.OrderBy(s => s.Sorting).ToList();
            // Mirror of MoveDown, taking the nearest strictly smaller value.
            var previous = sorted.LastOrDefault(el => el.Sorting < element.Sorting);
            var oldSort = element.Sorting;

            if (previous != null)
            {
                element.Sorting = previous.Sorting;
                previous.Sorting = oldSort;
            }
            else
            {
                if (sorted.Any(s => s.Sorting == element.Sorting && (object)s != element))
                {
                    sorted = Reorder(sorted, 0).ToList();
                }
            }
            return sorted.OrderBy(el => el.Sorting);
        }

        public static IEnumerable<T> Reorder<T>(IEnumerable<T> elements, int beginWith) where T : ISorting
        {
            var first = elements.OrderBy(s => s.Sorting).FirstOrDefault();

            var reordered = Enumerable.Empty<T>();
            if (first == null)
            {
                return reordered;
            }

            // After the first element is set to beginWith, the other overload re-sorts and
            // renumbers from beginWith + 1: beginWith 0 on 5, 5, 9 gives 1, 2, 3.
            first.Sorting = beginWith;
            reordered = Reorder(elements.ToList());

            return reordered;
        }

        public static IEnumerable<T> Reorder<T>(IEnumerable<T> elements) where T : ISorting
        {
            var sorted = elements.OrderBy(s => s.Sorting).ToList();
            ISorting previous = null;

            foreach (var item in sorted)
            {
                if (previous == null)
                {
                    previous = item;
                }
                // The first item is its own predecessor and gains 1; each later item takes the
                // previous new value plus 1.
                item.Sorting = previous.Sorting + 1;
                previous = item;
            }
            return sorted.OrderBy(s => s.Sorting);
        }

        #endregion
    }
}
