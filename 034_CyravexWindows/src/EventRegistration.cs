/*
 * Holds what is needed to detach an event handler through reflection: the owner passed at
 * construction, plus the EventInfo and delegate set afterwards. It then removes that handler from
 * the owner on request.
 */
namespace Cyravex.Windows
{
    using System;
    using System.Reflection;

    /// <summary>
    /// Intended for event de-registration (<see cref="EventHandler"/>, <see cref="EventOwner"/>, <see cref="Event"/>)
    /// </summary>
    public class EventRegistration<T>
    {
        public EventRegistration(T eventOwner)
        {
            this.EventOwner = eventOwner;
        }

        public EventInfo Event { private get; set; }

        public Delegate EventHandler { private get; set; }

        public T EventOwner { get; }

        /// <summary>
        /// All three values must be set first. The checks run in the order Event, owner, handler,
        /// and the first missing one raises a plain Exception naming it.
        /// </summary>
        public void UnregistHandler()
        {
            if (null == this.Event)
            {
                throw new Exception(string.Format("property '{0}' is not set", nameof(this.Event)));
            }
            if (null == this.EventOwner)
            {
                throw new Exception(string.Format("property '{0}' is not set", nameof(this.EventOwner)));
            }
            if (null == this.EventHandler)
            {
                throw new Exception(string.Format("property '{0}' is not set", nameof(this.EventHandler)));
            }

            this.Event.RemoveEventHandler(this.EventOwner, this.EventHandler);
        }
    }
}
