namespace Cyravex.ComponentModel
{
    using System;
    using System.Collections.Specialized;
    using System.ComponentModel;

    /// <summary>
    /// Describes a change of an object: a property change (with its old value) or a change of one
    /// of its collections.
    /// </summary>
    public class ObjectChangedEventArgs : EventArgs
    {
        /// <summary>
        /// A property of <paramref name="source"/> changed; <paramref name="oldValue"/> is the value before.
        /// </summary>
        public ObjectChangedEventArgs(object source, PropertyChangedEventArgs propertyChangedEventArgs, object oldValue = null)
        {
            this.Source = source;
            this.PropertyChangedEventArgs = propertyChangedEventArgs;
            this.OldValue = oldValue;
            this.Action = ObjectChangedAction.PropertyChanged;
        }

        /// <summary>
        /// The collection <paramref name="collection"/> of <paramref name="source"/> changed.
        /// </summary>
        public ObjectChangedEventArgs(object source, object collection, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            this.Source = source;
            this.Collection = collection;
            this.NotifyCollectionChangedEventArgs = notifyCollectionChangedEventArgs;
            this.Action = ObjectChangedAction.CollectionChanged;
        }

        /// <summary>
        /// Passes a change of a contained object on, keeping everything it reports.
        /// </summary>
        public ObjectChangedEventArgs(ObjectChangedEventArgs e)
        {
            if (e == null) throw new ArgumentNullException("e");
            this.Source = e.Source;
            this.Collection = e.Collection;
            this.PropertyChangedEventArgs = e.PropertyChangedEventArgs;
            this.NotifyCollectionChangedEventArgs = e.NotifyCollectionChangedEventArgs;
            this.OldValue = e.OldValue;
            this.Action = e.Action;
        }

        public ObjectChangedAction Action { get; set; }

        /// <summary>
        /// The collection that changed, for collection changes.
        /// </summary>
        public object Collection { get; private set; }

        public NotifyCollectionChangedEventArgs NotifyCollectionChangedEventArgs { get; private set; }

        public object OldValue { get; private set; }

        public PropertyChangedEventArgs PropertyChangedEventArgs { get; private set; }

        /// <summary>
        /// The object whose property or collection changed.
        /// </summary>
        public object Source { get; private set; }
    }
}
