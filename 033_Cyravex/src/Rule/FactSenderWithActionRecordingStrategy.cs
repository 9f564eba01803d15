/*
 * Records fact senders from collection-change notifications, grouped by sender. AddObject turns
 * each Add or Remove notification into a FactSenderWithAction tagged Insert or Remove and passes
 * it to AddFactSender. AddFactSender keeps one list per sender object and drops exact repeats.
 * GetFactSenders flattens all the lists into one sequence, RecordedObjects exposes each sender
 * with its list as a two-item pair, and Clear empties the record.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Cyravex.Collections.Generic;
using Cyravex.Transaction;

namespace Cyravex.Rule
{
    public class FactSenderWithActionRecordingStrategy : IRecordingStrategy<IEnumerable<object>>,
                                                         IRecordedObjectsProvider<IEnumerable<object>>
    {
        /// <summary>
        /// The key is a Sender object and the value is that sender's
        /// List&lt;IFactSenderWithAction&gt;. The value is typed as object, so every read has to
        /// cast it back.
        /// </summary>
        private readonly IDictionary<object, object> _factSenders = new Dictionary<object, object>();

        protected void AddFactSender(IFactSenderWithAction factSenderWithAction)
        {
            if (factSenderWithAction == null)
            {
                throw new ArgumentNullException("factSenderWithAction");
            }
            if (factSenderWithAction.Sender == null)
            {
                // Entries without a sender are dropped silently, because they have no key to be
                // filed under.
                return;
            }
            if (!_factSenders.ContainsKey(factSenderWithAction.Sender))
            {
                // The first entry for a sender starts a fresh one-item list.
                var senders = new List<IFactSenderWithAction> {factSenderWithAction};

                _factSenders.SetKeyValue(factSenderWithAction.Sender, senders);
                return;
            }

            // The as-cast gives null if some other kind of value is stored under this key, and
            // that case is reported with an exception rather than skipped.
            var factSenders = _factSenders[factSenderWithAction.Sender] as IList<IFactSenderWithAction>;
            if (factSenders == null)
            {
                throw new FactSenderRecordingStrategyException("FactSenders not set");
            }

            // An entry with the same Fact and the same Action is kept only once. Recording Insert
            // of fact F twice for sender S leaves one entry, while Insert then Remove of F leaves
            // two.
            if (factSenders.Any(fs => fs.Fact == factSenderWithAction.Fact && fs.Action == factSenderWithAction.Action))
            {
                return;
            }

            factSenders.Add(factSenderWithAction);
        }

        public IEnumerable<IFactSender> GetFactSenders()
        {
            // This is an iterator, so it runs lazily. The type check below throws only when the
            // caller enumerates, and changing the dictionary during enumeration makes its
            // enumerator throw.
            foreach (var fact in _factSenders)
            {
                var factSenders = fact.Value as IEnumerable<IFactSender>;
                if (factSenders == null)
                {
                    throw new FactSenderRecordingStrategyException("invalid FactSender list");
                }

                foreach (var factSender in factSenders)
                {
                    yield return factSender;
                }
            }
        }

        public void AddObject(object obj, object args)
        {
            var factSender = obj as IFactSender;
            if (factSender == null)
            {
                throw new ArgumentException("illegal argument obj, expected IFactSender");
            }

            var eventArgs = args as NotifyCollectionChangedEventArgs;
            if (eventArgs == null)
            {
                throw new ArgumentException("illegal argument args, Expected NotifyCollectionChangedEventArgs");
            }

            // Only Add and Remove are recorded; Replace, Move and Reset notifications are ignored
            // without error.
            switch (eventArgs.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // A new object is built instead of storing factSender itself, and only Fact
                    // and Sender are copied from it.
                    AddFactSender(new FactSenderWithAction
                    {
                        Action = FactSenderAction.Insert,
                        Fact = factSender.Fact,
                        Sender = factSender.Sender
                    });
                    break;
                case NotifyCollectionChangedAction.Remove:
                    AddFactSender(new FactSenderWithAction
                    {
                        Action = FactSenderAction.Remove,
                        Fact = factSender.Fact,
                        Sender = factSender.Sender
                    });
                    break;
            }
        }

        public void Clear()
        {
            _factSenders.Clear();
        }

        public IEnumerable<IEnumerable<object>> RecordedObjects
        {
            get
            {
                // A fresh outer list is built on each read, but the per-sender lists placed inside
                // it are the live stored lists, not copies.
                var recordedObjects = new List<IEnumerable<object>>();

                // create a kvp list
                foreach (var kvp in _factSenders)
                {
                    // Each pair is [sender, list of entries], in dictionary enumeration order.
                    var item = new List<object> {kvp.Key, kvp.Value};
                    recordedObjects.Add(item);
                }

                return recordedObjects;
            }
        }
    }
}
