namespace Cyravex.Collections.Specialized
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;

    public static class NotifyCollectionChangedEventArgsExtension
    {
        /// <summary>
        /// The action with the items it concerns: the removed items for Remove, the new items
        /// otherwise (null for Reset).
        /// </summary>
        public static KeyValuePair<NotifyCollectionChangedAction, IList> GetEventData(this NotifyCollectionChangedEventArgs e)
        {
            var items = NotifyCollectionChangedAction.Remove == e.Action ? e.OldItems : e.NewItems;
            return new KeyValuePair<NotifyCollectionChangedAction, IList>(e.Action, items);
        }
    }
}
