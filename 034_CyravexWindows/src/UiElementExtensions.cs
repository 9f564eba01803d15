/*
 * Searches the WPF logical tree for elements and attaches event handlers to elements by event name
 * through reflection. FindType and FindUid walk LogicalTreeHelper children depth first; FindType
 * gathers every match into one shared list, while FindUid stops at the first hit. Each
 * RegistControlEvent overload finds the CLR event named by a string or routed event, wraps the
 * callback in a delegate of that event's handler type and passes it to RegistEvent, which attaches
 * and records it in a static list. With autoUnregist, the element's Unloaded event runs a handler
 * that calls UnregistHandler on that element's records, drops them and detaches itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Cyravex.Windows
{
    public static class UiElementExtensions
    {
        /// <summary>
        /// Process-wide record of every handler attached to a FrameworkElement. Entries leave only
        /// through UnregistUiElement, so registrations made with autoUnregist false stay here,
        /// together with their element, for the life of the process.
        /// </summary>
        private static readonly IList<EventRegistration<FrameworkElement>> UiElementEventDelegate = new List<EventRegistration<FrameworkElement>>();
        /// <summary>
        /// Same kind of record for FrameworkContentElement owners, emptied per element by
        /// UnregistContentElement.
        /// </summary>
        private static readonly IList<EventRegistration<FrameworkContentElement>> ContentElementEventDelegate = new List<EventRegistration<FrameworkContentElement>>();

        /// <summary>
        /// Return defined type
        /// </summary>
        // ReSharper disable once MemberCanBePrivate.Global
        public static IEnumerable<T> FindType<T>(this DependencyObject parent)
        {
            // Original found elements
            var foundElements = new List<T>();
            // The always-true predicate makes this return every logical descendant that is a T,
            // without the parent itself.
            return parent.FindType(foundElements, x => true);
        }

        /// <summary>
        /// Return defined type and predicated
        /// </summary>
        public static IEnumerable<T> FindType<T>(this DependencyObject parent, Predicate<T> predicate)
        {
            // Original found elements
            var foundElements = new List<T>();
            return parent.FindType(foundElements, predicate);
        }

        /// <summary>
        /// Find a type
        /// </summary>
        private static IEnumerable<T> FindType<T>(this DependencyObject parent, ICollection<T> foundElements, Predicate<T> predicate)
        {
            // Iterate the children of the visual parent
            foreach (var obj in LogicalTreeHelper.GetChildren(parent))
            {
                // Childe Element
                if (obj is T)
                {
                    var element = (T)obj;
                    // Test to ensure the predicate returns true
                    if (predicate(element))
                    {
                        // Add the element to the found elements
                        foundElements.Add(element);
                    }
                }

                // Get VisualLogical only if element is a DependencyObject
                var dependencyObject = obj as DependencyObject;
                // Children that are not DependencyObjects, such as plain string content, can still
                // match T but have nothing below them to search. A matching element is searched
                // too, so nested matches are all returned, parents first: under a StackPanel
                // holding a Border that holds a TextBox, FindType<FrameworkElement> yields the
                // Border, then the TextBox.
                if (dependencyObject != null)
                {
                    // Recurse through this object
                    dependencyObject.FindType(foundElements, predicate);
                }
            }

            // Return those elements
            return foundElements;
        }

        /// <summary>
        /// Find element by uid
        /// </summary>
        public static UIElement FindUid(this DependencyObject parent, string uid)
        {
            // Iterate the children of the visual parent
            foreach (var obj in LogicalTreeHelper.GetChildren(parent))
            {
                // Find only element
                var uiElement = obj as UIElement;
                // Only UIElement children are compared and descended into; other logical children,
                // such as content elements inside a FlowDocument, are skipped together with
                // everything below them.
                if (uiElement != null)
                {
                    // element
                    if (uid == uiElement.Uid)
                    {
                        return uiElement;
                    }
                    else
                    {
                        // A child's whole subtree is searched before its next sibling, so the
                        // first match in document order wins.
                        var finded = FindUid(uiElement, uid);
                        if (finded != null)
                        {
                            return finded;
                        }
                    }
                }
            }
            // Null when no UIElement reachable this way carries the uid.
            return null;
        }

        /// <summary>
        /// Attaches the static, non-public method of T named by callbackMethod to the element's
        /// event named eventName; the method's signature must fit that event's handler type. A
        /// missing event or method returns without attaching anything, and this overload always
        /// subscribes the Unloaded cleanup.
        /// </summary>
        public static void RegistControlEvent<T>(this FrameworkElement element, string eventName, string callbackMethod)
        {
            if (null == element)
            {
                throw new ArgumentNullException("element");
            }

            if (string.IsNullOrEmpty(eventName))
            {
                throw new ArgumentNullException("eventName");
            }

            if (string.IsNullOrEmpty(eventName))
            {
                throw new ArgumentNullException("callbackMethod");
            }

            var eventInfos = element.GetType().GetEvents();
            if (!eventInfos.Any())
            {
                return;
            }

            // Names are compared exactly and case-sensitively against the public events of the
            // element's runtime type and its base types.
            var eventInfo = eventInfos.FirstOrDefault(info => info.Name == eventName);
            if (null == eventInfo)
            {
                return;
            }

            var infoMethod = typeof(T).GetMethod(callbackMethod, BindingFlags.Static | BindingFlags.NonPublic);
            if (null == infoMethod)
            {
                return;
            }

            try
            {
                // A null target makes a delegate over the static method; if its signature does not
                // fit EventHandlerType, CreateDelegate throws and the catch below reports it
                // instead of letting it propagate.
                var handle = Delegate.CreateDelegate(eventInfo.EventHandlerType, null, infoMethod);
                eventInfo.AddEventHandler(element, handle);
                var reg = new EventRegistration<FrameworkElement>(element)
                {
                    Event = eventInfo,
                    EventHandler = handle
                };

                UiElementEventDelegate.Add(reg);
                element.Unloaded += UnregistUiElement;
            }
            catch (Exception ex)
            {
                // Trace.Assert with false sends the exception message to the trace listeners'
                // failure handling; execution then continues, so the caller gets no exception.
                System.Diagnostics.Trace.Assert(false, ex.Message);
            }
        }

        /// <summary>
        /// Adapts an (object, EventArgs) callback to the event's exact handler type, because
        /// AddEventHandler needs a delegate of that type. The chain covers the handler types listed
        /// here and treats every other event as a RoutedEventHandler event.
        /// </summary>
        public static void RegistControlEvent(this FrameworkElement element, string eventName, Action<object, EventArgs> callbackMethod, bool autoUnregist = true)
        {
            if (null == element)
            {
                throw new ArgumentNullException("element");
            }

            if (string.IsNullOrEmpty(eventName))
            {
                throw new ArgumentNullException("eventName");
            }

            if (null == callbackMethod)
            {
                throw new ArgumentNullException("callbackMethod");
            }

            var eventInfo = element.GetType().GetEvents().FirstOrDefault(info => info.Name == eventName);
            if (null == eventInfo)
            {
                return;
            }
            if (eventInfo.EventHandlerType == typeof(MouseButtonEventHandler))
            {
                // Converting the Invoke method group is allowed because MouseButtonEventArgs
                // derives from EventArgs, so the new delegate forwards sender and args unchanged.
                RegistEvent(element, eventInfo, (MouseButtonEventHandler)callbackMethod.Invoke, autoUnregist);
            }
            else if (eventInfo.EventHandlerType == typeof(KeyboardFocusChangedEventHandler))
            {
                RegistEvent(element, eventInfo, (KeyboardFocusChangedEventHandler)callbackMethod.Invoke, autoUnregist);
            }
            else if (eventInfo.EventHandlerType == typeof(TextChangedEventHandler))
            {
                RegistEvent(element, eventInfo, (TextChangedEventHandler)callbackMethod.Invoke, autoUnregist);
            }
            else if (eventInfo.EventHandlerType == typeof(ScrollChangedEventHandler))
            {
                RegistEvent(element, eventInfo, (ScrollChangedEventHandler)callbackMethod.Invoke, autoUnregist);
            }
            else if (eventInfo.EventHandlerType == typeof(SizeChangedEventHandler))
            {
                RegistEvent(element, eventInfo, (SizeChangedEventHandler)callbackMethod.Invoke, autoUnregist);
            }
            else if (eventInfo.EventHandlerType == typeof(MouseEventHandler))
            {
                RegistEvent(element, eventInfo, (MouseEventHandler)callbackMethod.Invoke, autoUnregist);
            }
            else
            {
                // An event with a handler type that is none of the above and not
                // RoutedEventHandler makes AddEventHandler fail; RegistEvent catches that and
                // asserts, and nothing is attached or recorded.
                RegistEvent(element, eventInfo, (RoutedEventHandler)callbackMethod.Invoke, autoUnregist);
            }
        }

        /// <summary>
        /// Same adaptation for a parameterless callback. The CLR event is looked up by
        /// routedEvent.Name, so this works only where the element exposes a CLR event of exactly
        /// that name; each lambda drops sender and args.
        /// </summary>
        public static void RegistControlEvent(this FrameworkElement element, RoutedEvent routedEvent, Action callbackMethod, bool autoUnregist = true)
        {
            if (null == element)
            {
                throw new ArgumentNullException("element");
            }

            if (null == routedEvent)
            {
                throw new ArgumentNullException("routedEvent");
            }

            if (null == callbackMethod)
            {
                throw new ArgumentNullException("callbackMethod");
            }

            var eventInfo = element.GetType().GetEvents().FirstOrDefault(info => info.Name == routedEvent.Name);
            if (null == eventInfo)
            {
                return;
            }

            if (eventInfo.EventHandlerType == typeof(MouseButtonEventHandler))
            {
                RegistEvent(element, eventInfo, (MouseButtonEventHandler)((sender, args) => callbackMethod.Invoke()), autoUnregist);
            }
            else if (eventInfo.EventHandlerType == typeof(KeyboardFocusChangedEventHandler))
            {
                RegistEvent(element, eventInfo, (KeyboardFocusChangedEventHandler)((sender, args) => callbackMethod.Invoke()), autoUnregist);
            }
            else if (eventInfo.EventHandlerType == typeof(TextChangedEventHandler))
            {
                RegistEvent(element, eventInfo, (TextChangedEventHandler)((sender, args) => callbackMethod.Invoke()), autoUnregist);
            }
            else if (eventInfo.EventHandlerType == typeof(ScrollChangedEventHandler))
            {
                RegistEvent(element, eventInfo, (ScrollChangedEventHandler)((sender, args) => callbackMethod.Invoke()), autoUnregist);
            }
            else if (eventInfo.EventHandlerType == typeof(SizeChangedEventHandler))
            {
                RegistEvent(element, eventInfo, (SizeChangedEventHandler)((sender, args) => callbackMethod.Invoke()), autoUnregist);
            }
            else if (eventInfo.EventHandlerType == typeof(MouseEventHandler))
            {
                RegistEvent(element, eventInfo, (MouseEventHandler)((sender, args) => callbackMethod.Invoke()), autoUnregist);
            }
            else
            {
                RegistEvent(element, eventInfo, (RoutedEventHandler)((sender, args) => callbackMethod.Invoke()), autoUnregist);
            }
        }

        /// <summary>
        /// All FrameworkElement registration paths end here. Each call with autoUnregist adds
        /// UnregistUiElement to Unloaded once more; the first run on Unloaded removes all records
        /// for the element, and the other runs find none left.
        /// </summary>
        public static void RegistEvent(FrameworkElement element, EventInfo eventInfo, Delegate handler, bool autoUnregist = true)
        {
            try
            {
                eventInfo.AddEventHandler(element, handler);

                var reg = new EventRegistration<FrameworkElement>(element)
                {
                    Event = eventInfo,
                    EventHandler = handler
                };

                // Recorded only after AddEventHandler succeeded, so a failed attach leaves no
                // record behind.
                UiElementEventDelegate.Add(reg);

                if (autoUnregist)
                {
                    element.Unloaded += UnregistUiElement;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.Assert(false, ex.Message);
            }
        }

        /// <summary>
        /// Content-element counterpart of the routed-event overload. Every callback is wrapped as
        /// RoutedEventHandler, so events of other handler types fail inside RegistEvent and are
        /// only asserted.
        /// </summary>
        public static void RegistEvent(this FrameworkContentElement element, RoutedEvent routedEvent, Action callbackMethod, bool autoUnregist = true)
        {
            if (null == element)
            {
                throw new ArgumentNullException("element");
            }

            if (null == routedEvent)
            {
                throw new ArgumentNullException("routedEvent");
            }

            if (null == callbackMethod)
            {
                throw new ArgumentNullException("callbackMethod");
            }

            var eventInfo = element.GetType().GetEvents().FirstOrDefault(info => info.Name == routedEvent.Name);
            if (null == eventInfo)
            {
                return;
            }

            RegistEvent(element, eventInfo, (RoutedEventHandler)((sender, args) => callbackMethod.Invoke()), autoUnregist);
        }

        private static void RegistEvent(FrameworkContentElement element, EventInfo eventInfo, Delegate handler, bool autoUnregist = true)
        {
            try
            {
                eventInfo.AddEventHandler(element, handler);

                var reg = new EventRegistration<FrameworkContentElement>(element)
                {
                    Event = eventInfo,
                    EventHandler = handler
                };

                ContentElementEventDelegate.Add(reg);

                if (autoUnregist)
                {
                    element.Unloaded += UnregistContentElement;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.Assert(false, ex.Message);
            }
        }

        private static void UnregistContentElement(object sender, RoutedEventArgs args)
        {
            var element = sender as FrameworkContentElement;
            if (null == element)
            {
                throw new ArgumentNullException("element");
            }

            // ToList takes a snapshot of the matches first, because removing items from the list
            // while the Where query still enumerates it would throw.
            foreach (var item in ContentElementEventDelegate.Where(item => item.EventOwner == element).ToList())
            {
                item.UnregistHandler();
                ContentElementEventDelegate.Remove(item);
            }

#pragma warning disable 4014
            // Detaches one subscription of this handler; any added by further registrations on the
            // same element stay on Unloaded.
            element.Unloaded -= UnregistContentElement;
#pragma warning restore 4014
        }

        private static void UnregistUiElement(object sender, RoutedEventArgs args)
        {
            var frameworkElement = sender as FrameworkElement;
            if (null == frameworkElement)
            {
                throw new ArgumentNullException("frameworkElement");
            }

            // Matches records by reference to the unloaded element, calls UnregistHandler on each
            // and drops it; records of other elements stay untouched.
            foreach (var item in UiElementEventDelegate.Where(item => item.EventOwner == frameworkElement).ToList())
            {
                item.UnregistHandler();
                UiElementEventDelegate.Remove(item);
            }

#pragma warning disable 4014
            // Removing one subscription keeps a later Unloaded of the same element from running
            // this handler again, unless further registrations added it more than once.
            frameworkElement.Unloaded -= UnregistUiElement;
#pragma warning restore 4014
        }
    }
}
