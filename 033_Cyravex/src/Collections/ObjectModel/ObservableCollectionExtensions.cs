namespace Cyravex.Collections.ObjectModel
{
    using System.Collections.ObjectModel;

    /// <summary>
    /// Position queries on an observable collection.
    /// </summary>
    public static class ObservableCollectionExtensions
    {
        /// <summary>
        /// True when the item is the last one of the collection; false for an empty collection.
        /// </summary>
        public static bool IsLast<T>(this ObservableCollection<T> items, T item)
        {
            return items.Count > 0 && Equals(items[items.Count - 1], item);
        }

        /// <summary>
        /// The item at the index, or the default value when the index lies outside the collection.
        /// </summary>
        public static T TryGet<T>(this ObservableCollection<T> items, int index)
        {
            return index >= 0 && index < items.Count ? items[index] : default(T);
        }
    }
}
