namespace Cyravex.Collections
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Copies trees given as sequences of items with child sequences into trees of another type.
    /// </summary>
    public static class EnumerableMapTreeExtensions
    {
        /// <summary>
        /// Maps each item and, below it, its children: <paramref name="addChildren"/> gets each mapped item with
        /// its mapped children.
        /// </summary>
        public static IEnumerable<TTarget> MapTree<TSource, TTarget>(this IEnumerable<TSource> items, Func<TSource, TTarget> map,
            Func<TSource, IEnumerable<TSource>> getChildren, Action<TTarget, IEnumerable<TTarget>> addChildren)
        {
            return items.Select(item =>
            {
                var target = map(item);
                addChildren(target, getChildren(item).MapTree(map, getChildren, addChildren).ToList());
                return target;
            }).ToList();
        }
    }
}
