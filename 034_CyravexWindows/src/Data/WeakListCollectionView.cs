using System.Collections;
using System.Collections.Specialized;
using System.Windows.Data;

namespace Cyravex.Windows.Data
{
    /// <summary>
    /// A list collection view that follows its source list's changes through a weak event, so the
    /// source list does not keep the view alive.
    /// </summary>
    public class WeakListCollectionView : ListCollectionView
    {
        public WeakListCollectionView(IList list) : base(list)
        {
            var notifyingList = list as INotifyCollectionChanged;
            if (notifyingList == null)
            {
                return;
            }
            // The base view subscribes strongly; that subscription is swapped for a weak one.
            notifyingList.CollectionChanged -= OnCollectionChanged;
            CollectionChangedEventManager.AddHandler(notifyingList, OnCollectionChanged);
        }
    }
}
