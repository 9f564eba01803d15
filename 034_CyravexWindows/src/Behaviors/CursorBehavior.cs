/*
 * Sets an element's mouse cursor from a cursor file packaged as an application resource, located
 * by joining two attached strings into a relative URI. Setting the name subscribes a mouse-enter
 * handler that loads the cursor on each entry. It falls back to the arrow when the name is empty
 * or no stream comes back. Unloading detaches that handler and arms a one-shot Loaded handler that
 * reattaches it, so an element removed from the tree and added again keeps working.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace Cyravex.Windows.Behaviors
{
    public class CursorBehavior
    {
        public static readonly DependencyProperty CursorNameProperty =
            DependencyProperty.RegisterAttached("CursorName", typeof(string), typeof(CursorBehavior),
                                                new PropertyMetadata(OnCursorNameChanged));

        /// <summary>
        /// Joined to the name with no separator added: "Cursors/" plus "grab.cur" gives
        /// "Cursors/grab.cur". Defaults to empty, so the name is used alone.
        /// </summary>
        public static readonly DependencyProperty BaseResourcePathProperty =
            DependencyProperty.RegisterAttached("BaseResourcePath", typeof(string), typeof(CursorBehavior),
                                                new PropertyMetadata(string.Empty));

        public static string GetBaseResourcePath(DependencyObject obj)
        {
            return (string)obj.GetValue(BaseResourcePathProperty);
        }

        public static void SetBaseResourcePath(DependencyObject obj, string value)
        {
            obj.SetValue(BaseResourcePathProperty, value);
        }

        public static string GetCursorName(DependencyObject obj)
        {
            return (string)obj.GetValue(CursorNameProperty);
        }

        public static void SetCursorName(DependencyObject obj, string value)
        {
            obj.SetValue(CursorNameProperty, value);
        }

        /// <summary>
        /// Subscribes on every change, whatever the value. Clearing the name only makes
        /// OnMouseEnter choose the arrow.
        /// </summary>
        private static void OnCursorNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var sender = d as FrameworkElement;
            if (sender == null)
                return;

            sender.MouseEnter += OnMouseEnter;
            sender.Unloaded += OnMouseEnterUnloaded;
        }

        private static void OnMouseEnter(object sender, MouseEventArgs e)
        {
            var element = sender as FrameworkElement;
            if (element == null)
                return;

            var cursorName = GetCursorName(element);
            if (String.IsNullOrEmpty(cursorName))
            {
                element.Cursor = Cursors.Arrow;
                return;
            }

            // The base path is read from the same element, so both properties must be set on it. A
            // new Cursor is built from the stream on every entry.
            var resourceStream = Application.GetResourceStream(
                new Uri(GetBaseResourcePath(element) + cursorName, UriKind.Relative));
            element.Cursor = (resourceStream != null) ? new Cursor(resourceStream.Stream) : Cursors.Arrow;
        }

        private static void OnMouseEnterUnloaded(object sender, RoutedEventArgs e)
        {
            var element = sender as FrameworkElement;
            if (element == null)
                return;

            element.MouseEnter -= OnMouseEnter;
            element.Unloaded -= OnMouseEnterUnloaded;
            // Removing before adding keeps a single pending reattachment even if Unloaded is
            // raised repeatedly.
            element.Loaded -= OnMouseEnterLoaded;
            element.Loaded += OnMouseEnterLoaded;
        }

        private static void OnMouseEnterLoaded(object sender, RoutedEventArgs e)
        {
            var element = sender as FrameworkElement;
            if (element == null)
                return;

            // Each removal before an add leaves at most one copy of each handler from this pair.
            element.Loaded -= OnMouseEnterLoaded;
            element.MouseEnter -= OnMouseEnter;
            element.MouseEnter += OnMouseEnter;
            element.Unloaded -= OnMouseEnterUnloaded;
            element.Unloaded += OnMouseEnterUnloaded;
        }
    }
}
