/*
 * Subscribes to the events of registered collections, object-changed and property-changed objects,
 * and routes every change through one handler. That handler drops the change if StopNotify is set
 * or the action and name pair is blacklisted. Otherwise it sets HasSubjectChanged, then either
 * records the change in a started transaction or hands it straight to the priority observers in
 * ascending order. Observers without priority are reached through NotifyObservers when the
 * transaction completes, with a list of the recorded objects. Assigning Transaction is what links
 * these two paths, because the setter moves the completion subscription.
 */
namespace Cyravex.ComponentModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;

    using Cyravex.DesignPatterns;
    using Cyravex.Transaction;

    /// <summary>
    /// Watches the registered subjects. A change while <see cref="Transaction"/> is started is
    /// recorded into it; a change outside a transaction goes to the observers attached with a
    /// priority (lowest first), which are expected to open a transaction and record it themselves.
    /// When the transaction completes, every other observer receives the recorded objects as a
    /// <see cref="List{T}"/>, passed through its filter if it has one.
    /// </summary>
    public class ChangeTrackingManager<TTransactionContext, T> : IChangeTrackingManager<TTransactionContext, T>
    {
        /// <summary>
        /// Holds each observer at most once, because AddObserver removes any earlier entry first.
        /// An observer is therefore either a priority observer or a completion observer, never
        /// both.
        /// </summary>
        private readonly List<ObserverEntry> _observers = new List<ObserverEntry>();
        /// <summary>
        /// Keeps registration order; duplicate checks use the subjects' Equals.
        /// </summary>
        private readonly List<object> _subjects = new List<object>();
        private ITransaction<TTransactionContext, T> _transaction;

        /// <summary>
        /// Each entry pairs an action with a name: the sender's type name for collection changes,
        /// the property name for property changes. A change is skipped only when both parts match
        /// an entry.
        /// </summary>
        public IList<KeyValuePair<ObjectChangedAction, string>> EventBlackList { get; } = new List<KeyValuePair<ObjectChangedAction, string>>();

        /// <summary>
        /// Set by every change that passes the filters, recorded or not. It goes back to false only
        /// through Clear or the setter.
        /// </summary>
        public bool HasSubjectChanged { get; set; }

        /// <summary>
        /// While true, changes neither set HasSubjectChanged nor reach anyone, and completed
        /// transactions notify no one.
        /// </summary>
        public bool StopNotify { get; set; }

        public IEnumerable<object> Subjects
        {
            get { return _subjects; }
        }

        public ITransaction<TTransactionContext, T> Transaction
        {
            get { return _transaction; }
            set
            {
                // Unsubscribes from the replaced transaction so that its completion no longer
                // notifies. Assigning null detaches without attaching anything.
                if (_transaction != null)
                {
                    _transaction.TransactionCompleted -= OnTransactionCompleted;
                }
                _transaction = value;
                if (_transaction != null)
                {
                    _transaction.TransactionCompleted += OnTransactionCompleted;
                }
            }
        }

        /// <summary>
        /// Attaches an observer of the completed transactions. Attaching it again replaces the
        /// former attachment.
        /// </summary>
        public void Attach(IObserver observer)
        {
            // A null filter means the observer receives the recorded list unchanged.
            Attach(observer, null);
        }

        /// <summary>
        /// The filter gets the recorded objects and the transaction context; the observer is only
        /// notified when it returns a non-empty result, and then receives that result.
        /// </summary>
        public void Attach(IObserver observer, Func<object, object, IEnumerable<IEnumerable<object>>> filter)
        {
            AddObserver(new ObserverEntry(observer, filter, null));
        }

        /// <summary>
        /// Attaches an observer of the single subject changes made outside a transaction.
        /// </summary>
        public void Attach(IObserver observer, int priority)
        {
            AddObserver(new ObserverEntry(observer, null, priority));
        }

        public bool Detach(IObserver observer)
        {
            // Matches by reference and reports whether any entry was removed.
            return _observers.RemoveAll(entry => entry.Observer == observer) > 0;
        }

        /// <summary>
        /// Unregisters all subjects, detaches all observers and resets the changed flag.
        /// </summary>
        public void Clear()
        {
            // An empty exception set removes every subject together with its event handlers.
            UnregisterAllSubjects(Enumerable.Empty<object>());
            _observers.Clear();
            HasSubjectChanged = false;
        }

        /// <summary>
        /// Notifies every observer without priority of <paramref name="subject"/>.
        /// </summary>
        public void NotifyObservers(object subject)
        {
            // Without a transaction, observers receive a null context.
            var context = _transaction == null ? null : (object)_transaction.Context;
            // Takes a snapshot so an observer that attaches or detaches during its callback does
            // not break the loop.
            foreach (var entry in _observers.Where(o => o.Priority == null).ToList())
            {
                var argument = subject;
                if (entry.Filter != null)
                {
                    var filtered = entry.Filter(subject, context);
                    // The observer is skipped when the filter returns null or only null inner
                    // sequences. For example, [null] is skipped, but [[]] still notifies, because
                    // an empty inner sequence is not null.
                    if (filtered == null || !filtered.Any(f => f != null))
                    {
                        continue;
                    }
                    // The observer then receives the filter's nested result in place of the
                    // subject.
                    argument = filtered;
                }
                entry.Observer.ObserverSubjectUpdated(argument, context);
            }
        }

        public void RegisterSubject(INotifyCollectionChanged obj)
        {
            // An object that is already registered, even under another of its interfaces, gets no
            // second handler. It stays subscribed only to the event it was first registered
            // through.
            if (AddSubject(obj))
            {
                obj.CollectionChanged += OnCollectionChanged;
            }
        }

        public void RegisterSubject(INotifyObjectChanged obj)
        {
            if (AddSubject(obj))
            {
                obj.ObjectChanged += OnObjectChanged;
            }
        }

        public void RegisterSubject(INotifyPropertyChanged obj)
        {
            if (AddSubject(obj))
            {
                obj.PropertyChanged += OnPropertyChanged;
            }
        }

        public void RegisterSubjects(IEnumerable<INotifyCollectionChanged> objects)
        {
            foreach (var obj in objects)
            {
                RegisterSubject(obj);
            }
        }

        public void RegisterSubjects(IEnumerable<INotifyObjectChanged> objects)
        {
            foreach (var obj in objects)
            {
                RegisterSubject(obj);
            }
        }

        public void RegisterSubjects(IEnumerable<INotifyPropertyChanged> objects)
        {
            foreach (var obj in objects)
            {
                RegisterSubject(obj);
            }
        }

        /// <summary>
        /// Unregisters every subject except those in <paramref name="exceptions"/>.
        /// </summary>
        public void UnregisterAllSubjects(IEnumerable<object> exceptions)
        {
            var kept = new HashSet<object>(exceptions);
            // Copies the matches first, because RemoveSubject changes _subjects during the loop.
            foreach (var subject in _subjects.Where(s => !kept.Contains(s)).ToList())
            {
                RemoveSubject(subject);
            }
        }

        public void UnregisterSubject(INotifyCollectionChanged obj)
        {
            RemoveSubject(obj);
        }

        public void UnregisterSubject(INotifyObjectChanged obj)
        {
            RemoveSubject(obj);
        }

        public void UnregisterSubject(INotifyPropertyChanged obj)
        {
            RemoveSubject(obj);
        }

        public void UnregisterSubjects(IEnumerable<INotifyCollectionChanged> objects)
        {
            foreach (var obj in objects)
            {
                RemoveSubject(obj);
            }
        }

        public void UnregisterSubjects(IEnumerable<INotifyObjectChanged> objects)
        {
            foreach (var obj in objects)
            {
                RemoveSubject(obj);
            }
        }

        public void UnregisterSubjects(IEnumerable<INotifyPropertyChanged> objects)
        {
            foreach (var obj in objects)
            {
                RemoveSubject(obj);
            }
        }

        private void AddObserver(ObserverEntry entry)
        {
            if (entry.Observer == null)
            {
                throw new ArgumentNullException("observer");
            }
            // Removing the old entry first makes attaching a replacement. For example, Attach(o,
            // 5) followed by Attach(o) turns o into a completion observer.
            Detach(entry.Observer);
            _observers.Add(entry);
        }

        private bool AddSubject(object obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }
            if (_subjects.Contains(obj))
            {
                return false;
            }
            _subjects.Add(obj);
            return true;
        }

        private void RemoveSubject(object obj)
        {
            // Objects that were never registered are ignored.
            if (!_subjects.Remove(obj))
            {
                return;
            }
            // A subject is registered once, under one of its interfaces; removing a handler that
            // was never added is harmless.
            var collection = obj as INotifyCollectionChanged;
            if (collection != null)
            {
                collection.CollectionChanged -= OnCollectionChanged;
            }
            var objectChanged = obj as INotifyObjectChanged;
            if (objectChanged != null)
            {
                objectChanged.ObjectChanged -= OnObjectChanged;
            }
            var propertyChanged = obj as INotifyPropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged.PropertyChanged -= OnPropertyChanged;
            }
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // For collection changes, the blacklist name is the runtime type name of the sender.
            OnSubjectChanged(sender, e, ObjectChangedAction.CollectionChanged, sender == null ? null : sender.GetType().Name);
        }

        private void OnObjectChanged(object sender, ObjectChangedEventArgs e)
        {
            // The action comes from the event arguments; the name is null when there are no inner
            // property arguments.
            OnSubjectChanged(sender, e, e.Action, e.PropertyChangedEventArgs == null ? null : e.PropertyChangedEventArgs.PropertyName);
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnSubjectChanged(sender, e, ObjectChangedAction.PropertyChanged, e.PropertyName);
        }

        private void OnSubjectChanged(object sender, object args, ObjectChangedAction action, string name)
        {
            if (StopNotify || EventBlackList.Contains(new KeyValuePair<ObjectChangedAction, string>(action, name)))
            {
                return;
            }
            HasSubjectChanged = true;
            // Only a transaction in the Started state records. With no transaction or any other
            // state, the change goes to the priority observers at once.
            if (_transaction != null && _transaction.State == TransactionState.Started)
            {
                _transaction.RecordingStrategy.AddObject(sender, args);
                return;
            }
            // Lowest priority first. Observers receive the event arguments as the second argument,
            // not a transaction context.
            foreach (var entry in _observers.Where(o => o.Priority != null).OrderBy(o => o.Priority).ToList())
            {
                entry.Observer.ObserverSubjectUpdated(sender, args);
            }
        }

        private void OnTransactionCompleted()
        {
            // A missing recording strategy or a null recorded set notifies no one.
            if (StopNotify || _transaction.RecordingStrategy == null)
            {
                return;
            }
            var recordedObjects = _transaction.RecordingStrategy.RecordedObjects;
            if (recordedObjects == null)
            {
                return;
            }
            // ToList hands observers a new list rather than the strategy's own collection.
            NotifyObservers(recordedObjects.ToList());
        }

        /// <summary>
        /// A non-null Priority marks an observer of immediate changes, and a null Priority marks an
        /// observer of completed transactions. Only the latter can carry a filter.
        /// </summary>
        private class ObserverEntry
        {
            public ObserverEntry(IObserver observer, Func<object, object, IEnumerable<IEnumerable<object>>> filter, int? priority)
            {
                Observer = observer;
                Filter = filter;
                Priority = priority;
            }

            public Func<object, object, IEnumerable<IEnumerable<object>>> Filter { get; private set; }

            public IObserver Observer { get; private set; }

            public int? Priority { get; private set; }
        }
    }
}
