// Stand-in for Prism 5's PubSubEvent<TPayload> (not served by any registry): Publish calls, on the
// publisher's thread and in subscription order, every subscriber whose filter (if any) accepts the payload.
// A subscription keeps its subscriber alive only when asked to; otherwise it holds the action's target
// weakly and drops out once that target is collected. Unsubscribe removes the subscriptions of an action.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Microsoft.Practices.Prism.PubSubEvents
{
    public class PubSubEvent<TPayload>
    {
        private readonly List<Subscription> _subscriptions = new List<Subscription>();

        public void Subscribe(Action<TPayload> action)
        {
            Subscribe(action, ThreadOption.PublisherThread, false);
        }

        public void Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<TPayload> filter = null)
        {
            lock (_subscriptions)
            {
                _subscriptions.Add(new Subscription(action, keepSubscriberReferenceAlive, filter));
            }
        }

        public void Unsubscribe(Action<TPayload> subscriber)
        {
            lock (_subscriptions)
            {
                _subscriptions.RemoveAll(subscription => subscription.Is(subscriber));
            }
        }

        public void Publish(TPayload payload)
        {
            List<Action<TPayload>> actions;
            lock (_subscriptions)
            {
                actions = _subscriptions.Select(subscription => subscription.GetAction()).ToList();
                _subscriptions.RemoveAll(subscription => !subscription.IsAlive);
            }

            for (int i = 0; i < actions.Count; i++)
            {
                actions[i]?.Invoke(payload);
            }
        }

        private sealed class Subscription
        {
            private readonly Action<TPayload> _action;
            private readonly WeakReference _target;
            private readonly MethodInfo _method;
            private readonly Predicate<TPayload> _filter;

            public Subscription(Action<TPayload> action, bool keepSubscriberReferenceAlive, Predicate<TPayload> filter)
            {
                _filter = filter;
                if (keepSubscriberReferenceAlive || action.Target == null)
                {
                    _action = action;
                }
                else
                {
                    _target = new WeakReference(action.Target);
                    _method = action.Method;
                }
            }

            public bool IsAlive => _action != null || _target.IsAlive;

            public bool Is(Action<TPayload> subscriber)
            {
                return _action != null ? _action == subscriber : _target.Target == subscriber.Target && _method == subscriber.Method;
            }

            // The action to call for a payload, filter applied; null once the target is gone.
            public Action<TPayload> GetAction()
            {
                Action<TPayload> action = _action;
                if (action == null)
                {
                    object target = _target.Target;
                    if (target == null)
                    {
                        return null;
                    }

                    action = (Action<TPayload>)Delegate.CreateDelegate(typeof(Action<TPayload>), target, _method);
                }

                return payload =>
                {
                    if (_filter == null || _filter(payload))
                    {
                        action(payload);
                    }
                };
            }
        }
    }
}
