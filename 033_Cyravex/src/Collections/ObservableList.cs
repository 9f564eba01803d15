namespace Cyravex.Collections
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    /// <summary>
    /// A list that notifies bindings when items are added, removed or moved.
    /// </summary>
    public class ObservableList<T> : ObservableCollection<T>
    {
        public ObservableList()
        {
        }

        public ObservableList(IEnumerable<T> items) : base(items)
        {
        }
    }
}
