/*
 * Attached flag that lets a FrameworkElement suppress its RequestBringIntoView requests. The flag
 * defaults to true, which means requests pass. Setting it to false subscribes a handler that marks
 * each request handled. A handled request stops bubbling, so ancestors such as a ScrollViewer do
 * not scroll to the element.
 */
using System.Windows;

namespace Cyravex.Windows.Behaviors
{
    public static class RequestBringIntoViewBehavior
    {
        public static readonly DependencyProperty RequestBringIntoViewProperty =
            DependencyProperty.RegisterAttached("RequestBringIntoView", typeof(bool), typeof(RequestBringIntoViewBehavior),
                new FrameworkPropertyMetadata(true, RequestBringIntoViewFired));

        public static bool GetRequestBringIntoView(FrameworkElement obj)
            => (bool)obj.GetValue(RequestBringIntoViewProperty);

        public static void SetRequestBringIntoView(FrameworkElement obj, bool value)
            => obj.SetValue(RequestBringIntoViewProperty, value);

        private static void RequestBringIntoViewFired(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            if (!(target is FrameworkElement frameworkElement))
                return;

            bool newValue = (bool)e.NewValue;
            bool oldValue = (bool)e.OldValue;

            // Example: the first false replaces the true default and subscribes. Setting true
            // later unsubscribes, and false again subscribes once more. Repeating the same value
            // raises no callback, so the handler is never added twice.
            if (!newValue && oldValue)
                frameworkElement.RequestBringIntoView += OnRequestBringIntoView;
            else if (newValue && !oldValue)
                frameworkElement.RequestBringIntoView -= OnRequestBringIntoView;
        }

        private static void OnRequestBringIntoView(object sender, System.Windows.RequestBringIntoViewEventArgs e)
        {
            // The flag is checked again at event time, so the request is only swallowed while the
            // value is still false.
            if (!(bool)((FrameworkElement)sender).GetValue(RequestBringIntoViewProperty))
                e.Handled = true;
        }
    }
}
