// Stand-in for Prism 5's WeakEventHandlerManager (not served by any registry): keeps event handlers through weak
// references, so a command does not keep its listeners alive, and calls those still alive.
using System;
using System.Collections.Generic;

namespace Microsoft.Practices.Prism.Commands
{
    public static class WeakEventHandlerManager
    {
        public static void CallWeakReferenceHandlers(object sender, List<WeakReference> handlers)
        {
            if (handlers == null)
            {
                return;
            }

            // Handlers collected meanwhile are dropped while the living ones are gathered.
            var callees = new List<EventHandler>();
            for (var i = handlers.Count - 1; i >= 0; i--)
            {
                var handler = handlers[i].Target as EventHandler;
                if (handler == null)
                {
                    handlers.RemoveAt(i);
                }
                else
                {
                    callees.Add(handler);
                }
            }

            for (var i = callees.Count - 1; i >= 0; i--)
            {
                callees[i](sender, EventArgs.Empty);
            }
        }

        public static void AddWeakReferenceHandler(ref List<WeakReference> handlers, EventHandler handler, int defaultListSize)
        {
            if (handlers == null)
            {
                handlers = defaultListSize > 0 ? new List<WeakReference>(defaultListSize) : new List<WeakReference>();
            }

            handlers.Add(new WeakReference(handler));
        }

        public static void RemoveWeakReferenceHandler(List<WeakReference> handlers, EventHandler handler)
        {
            if (handlers == null)
            {
                return;
            }

            for (var i = handlers.Count - 1; i >= 0; i--)
            {
                var existing = handlers[i].Target as EventHandler;
                if (existing == null || existing == handler)
                {
                    handlers.RemoveAt(i);
                }
            }
        }
    }
}
