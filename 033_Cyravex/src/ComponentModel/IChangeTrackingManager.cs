/*
 * Contract for tracking changes on subjects that raise collection, object or property change
 * events. Each kind can be registered or unregistered singly or in batches. The manager also holds
 * a HasSubjectChanged flag, a StopNotify switch, a transaction and an event blacklist, and
 * NotifyObservers passes on a subject.
 */
namespace Cyravex.ComponentModel
{
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;

    using Cyravex.Transaction;

    public interface IChangeTrackingManager<TTransactionContext, T>
    {
        void Clear();

        bool HasSubjectChanged { get; set; }

        /// <summary>
        /// The property is getter-only, but the returned IList can itself be changed; each entry
        /// pairs an ObjectChangedAction with a string.
        /// </summary>
        IList<KeyValuePair<ObjectChangedAction, string>> EventBlackList { get; }

        void NotifyObservers(object subject);

        void RegisterSubject(INotifyCollectionChanged obj);

        void RegisterSubject(INotifyObjectChanged obj);

        void RegisterSubject(INotifyPropertyChanged obj);

        void RegisterSubjects(IEnumerable<INotifyCollectionChanged> objects);

        void RegisterSubjects(IEnumerable<INotifyObjectChanged> objects);

        void RegisterSubjects(IEnumerable<INotifyPropertyChanged> objects);

        bool StopNotify { get; set; }

        IEnumerable<object> Subjects { get; }

        ITransaction<TTransactionContext, T> Transaction { get; set; }

        void UnregisterSubject(INotifyCollectionChanged obj);

        void UnregisterSubject(INotifyObjectChanged obj);

        void UnregisterSubject(INotifyPropertyChanged obj);

        void UnregisterSubjects(IEnumerable<INotifyCollectionChanged> objects);

        void UnregisterSubjects(IEnumerable<INotifyObjectChanged> objects);

        void UnregisterSubjects(IEnumerable<INotifyPropertyChanged> objects);
    }
}
