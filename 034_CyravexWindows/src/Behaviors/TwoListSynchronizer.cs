using System.Collections;
using System.Collections.Specialized;
using System.Windows;

namespace Cyravex.Windows.Behaviors
{
    /// <summary>
    /// Keeps two lists holding the same items: a change to either is repeated on the other. On
    /// start the target list is filled from the master list. Both are listened to through weak
    /// events.
    /// </summary>
    public class TwoListSynchronizer
    {
        private readonly IList _masterList;
        private readonly IList _targetList;

        /// <summary>
        /// Set while one list is being changed from the other, so that change is not sent back.
        /// </summary>
        private bool _isUpdating;

        public TwoListSynchronizer(IList masterList, IList targetList)
        {
            _masterList = masterList;
            _targetList = targetList;
        }

        public void StartSynchronizing()
        {
            Listen(_masterList, true);
            Listen(_targetList, true);
            Apply(() => CopyAll(_masterList, _targetList));
        }

        public void StopSynchronizing()
        {
            Listen(_masterList, false);
            Listen(_targetList, false);
        }

        private void Listen(IList list, bool start)
        {
            var notifyingList = list as INotifyCollectionChanged;
            if (notifyingList == null)
            {
                return;
            }
            if (start)
            {
                CollectionChangedEventManager.AddHandler(notifyingList, OnCollectionChanged);
            }
            else
            {
                CollectionChangedEventManager.RemoveHandler(notifyingList, OnCollectionChanged);
            }
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_isUpdating)
            {
                return;
            }
            var source = (IList) sender;
            var other = ReferenceEquals(source, _masterList) ? _targetList : _masterList;
            Apply(() =>
            {
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        foreach (var item in e.NewItems)
                        {
                            if (!other.Contains(item))
                            {
                                other.Add(item);
                            }
                        }
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        foreach (var item in e.OldItems)
                        {
                            other.Remove(item);
                        }
                        break;
                    default:
                        // Replace, Move and Reset: the other list takes the whole content again.
                        CopyAll(source, other);
                        break;
                }
            });
        }

        private void Apply(System.Action change)
        {
            _isUpdating = true;
            try
            {
                change();
            }
            finally
            {
                _isUpdating = false;
            }
        }

        private static void CopyAll(IList source, IList destination)
        {
            destination.Clear();
            foreach (var item in source)
            {
                destination.Add(item);
            }
        }
    }
}
