/*
 * Tests for transactions and change tracking. A transaction is created through a manager that
 * allows only one open transaction at a time, moves from Begin to Commit or Rollback and keeps its
 * recorded objects only for one run. The change-tracking manager listens to a registered graph and
 * passes changes on to attached observers. Changes made while a transaction is open are collected
 * and sent as one batch with the commit context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.ComponentModel;
using Cyravex.DesignPatterns;
using Cyravex.Graph;
using Cyravex.Transaction;
using Xunit;

namespace Cyravex.Tests
{
    public class TransactionTests
    {
        /// <summary>
        /// Records every update before running OnUpdate, so a test can react inside the
        /// notification and still check the calls afterwards.
        /// </summary>
        private class Observer : IObserver
        {
            public readonly List<Tuple<object, object>> Calls = new List<Tuple<object, object>>();
            public Action<object, object> OnUpdate = (s, a) => { };
            public void ObserverSubjectUpdated(object sender, object arg)
            {
                Calls.Add(Tuple.Create(sender, arg));
                OnUpdate(sender, arg);
            }
        }

        private static ITransaction<string, IEnumerable<object>> CreateTransaction(TransactionManager<string, IEnumerable<object>> manager)
        {
            return manager.CreateTransaction(new TransactionFactory(), new GraphRecordingStrategy());
        }

        [Fact]
        public void Commit_CompletesTheTransactionWithItsContext()
        {
            var transaction = CreateTransaction(new TransactionManager<string, IEnumerable<object>>());
            var completed = 0;
            transaction.TransactionCompleted += () => completed++;
            transaction.Begin("edit");
            transaction.RecordingStrategy.AddObject("a", new ObjectChangedEventArgs("a", new System.ComponentModel.PropertyChangedEventArgs("Name")));
            Assert.Single(transaction.RecordingStrategy.RecordedObjects);

            // The context given to Commit replaces the one given to Begin, and
            // TransactionCompleted fires once.
            transaction.Commit("done");

            Assert.Equal(TransactionState.Completed, transaction.State);
            Assert.Equal("done", transaction.Context);
            Assert.Equal(1, completed);
            // A new run starts with an empty record.
            transaction.Begin("again");
            Assert.Empty(transaction.RecordingStrategy.RecordedObjects);
        }

        [Fact]
        public void TransactionsUsedOutOfOrder_Throw()
        {
            var manager = new TransactionManager<string, IEnumerable<object>>();
            var transaction = CreateTransaction(manager);
            // Commit or Rollback before Begin and a second Begin on an open transaction throw
            // TransactionException. A second transaction from the same manager while one is open
            // throws TransactionManagerException.
            Assert.Throws<TransactionException>(() => transaction.Commit());
            Assert.Throws<TransactionException>(() => transaction.Rollback());
            transaction.Begin("first");
            Assert.Throws<TransactionException>(() => transaction.Begin("second"));
            Assert.Throws<TransactionManagerException>(() => CreateTransaction(manager));
            transaction.Rollback();
            Assert.Equal(TransactionState.Aborted, transaction.State);
            // Once the open transaction has been rolled back, the manager hands out a new one.
            Assert.NotSame(transaction, CreateTransaction(manager));
        }

        [Fact]
        public void ChangeTracking_RecordsChangesAndNotifiesObserversOnCommit()
        {
            var tracking = new ChangeTrackingManager<string, IEnumerable<object>>();
            tracking.Transaction = CreateTransaction(new TransactionManager<string, IEnumerable<object>>());
            var subject = new Graph.Graph();
            tracking.RegisterSubject((INotifyObjectChanged)subject);
            // The priority observer gets the single change and wraps it in a transaction itself.
            var direct = new Observer();
            direct.OnUpdate = (sender, args) =>
            {
                tracking.Transaction.Begin("direct");
                tracking.Transaction.RecordingStrategy.AddObject(sender, args);
                subject.AddNode(new Node());
                tracking.Transaction.Commit("ctx");
            };
            tracking.Attach(direct, 1);
            var all = new Observer();
            tracking.Attach(all);
            var filtered = new Observer();
            // This observer's filter returns null for every change, and it receives nothing.
            tracking.Attach(filtered, (s, a) => null);

            // This one change starts the chain: the direct observer gets it, opens a transaction,
            // adds a second node and commits.
            subject.AddNode(new Node());

            // The change made inside the open transaction was recorded, not sent to the observer.
            Assert.Single(direct.Calls);
            Assert.True(tracking.HasSubjectChanged);
            // The other observer gets one call whose sender is the list of both recorded changes
            // and whose argument is the commit context "ctx".
            var batch = Assert.IsType<List<IEnumerable<object>>>(Assert.Single(all.Calls).Item1);
            Assert.Equal(2, batch.Count);
            Assert.Equal("ctx", all.Calls[0].Item2);
            Assert.Empty(filtered.Calls);

            // With StopNotify set, a further change reaches no observer, so the direct count stays
            // at one.
            tracking.StopNotify = true;
            subject.AddNode(new Node());
            Assert.Single(direct.Calls);
            // Detach reports true only when the observer was still attached.
            Assert.True(tracking.Detach(all));
            Assert.False(tracking.Detach(all));
            // An empty array still unregisters every subject.
            tracking.UnregisterAllSubjects(new object[0]);
            Assert.Empty(tracking.Subjects);
        }
    }
}
