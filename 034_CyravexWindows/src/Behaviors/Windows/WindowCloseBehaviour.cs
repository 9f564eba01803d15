/*
 * Attached flag that closes a window from a binding. Setting Close to true on a Window, or on any
 * element inside one, closes that window.
 */
using System.Windows;

namespace Cyravex.Windows.Behaviors.Windows
{
    public static class WindowCloseBehaviour
    {
        public static readonly DependencyProperty CloseProperty =
            DependencyProperty.RegisterAttached("Close", typeof(bool),
            typeof(WindowCloseBehaviour), new UIPropertyMetadata(false, OnClose));

        private static Window GetWindow(DependencyObject sender)
        {
            Window window = null;

            if (sender is Window handle)
                window = handle;

            if (window is null)
                window = Window.GetWindow(sender);

            return window;
        }

        private static void OnClose(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // The callback runs only when the value changes. A second close therefore needs the
            // property reset to false and then set to true again. A missing window, where
            // GetWindow returns null, does nothing.
            if (e.NewValue is bool handle && handle)
            {
                Window window = GetWindow(sender);
                window?.Close();
            }
        }

        public static void SetClose(DependencyObject target, bool value)
        {
            target.SetValue(CloseProperty, value);
        }
    }
}
