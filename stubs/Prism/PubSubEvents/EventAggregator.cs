// Stand-in for Prism 5's EventAggregator (not served by any registry): creates each event type's object on
// first request and returns that same object afterwards.
using System;
using System.Collections.Generic;

namespace Microsoft.Practices.Prism.PubSubEvents
{
    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, object> _events = new Dictionary<Type, object>();

        public TEventType GetEvent<TEventType>() where TEventType : new()
        {
            lock (_events)
            {
                object existing;
                if (!_events.TryGetValue(typeof(TEventType), out existing))
                {
                    existing = new TEventType();
                    _events.Add(typeof(TEventType), existing);
                }

                return (TEventType)existing;
            }
        }
    }
}
