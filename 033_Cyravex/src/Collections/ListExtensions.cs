namespace Cyravex.Collections
{
    using System.Collections.Generic;

    /// <summary>
    /// Cuts lists by index.
    /// </summary>
    public static class ListExtensions
    {
        /// <summary>
        /// A new list of the items from <paramref name="lowerIndex"/> up to and including <paramref name="upperIndex"/>.
        /// </summary>
        public static List<T> GetViewBetween<T>(this IList<T> list, int lowerIndex, int upperIndex)
        {
            var view = new List<T>();
            for (var index = lowerIndex; index <= upperIndex; index++)
            {
                view.Add(list[index]);
            }
            return view;
        }
    }
}
