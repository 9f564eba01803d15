/*
 * Runs key bindings from an attached InputBindingCollection in the tunnelling PreviewKeyDown
 * phase, ahead of the element's own key handling. Changing the property hooks PreviewKeyDown,
 * Unloaded and Loaded. Unloaded removes the key handler and Loaded restores it, so the bindings
 * stay active across reloads.
 */
using System.Windows;
using System.Windows.Input;

namespace Cyravex.Windows.Behaviors
{
    public class PreviewInputBindingsBehavior
    {
        public static DependencyProperty InputBindingsProperty =
            DependencyProperty.RegisterAttached("InputBindings", typeof(InputBindingCollection),
                typeof(PreviewInputBindingsBehavior), new UIPropertyMetadata(OnInputBindingsChanged));

        public static InputBindingCollection GetInputBindings(DependencyObject obj)
        {
            return (InputBindingCollection)obj.GetValue(InputBindingsProperty);
        }

        public static void SetInputBindings(DependencyObject obj, InputBindingCollection value)
        {
            obj.SetValue(InputBindingsProperty, value);
        }

        private static void HandleInputBindings(object sender, KeyEventArgs e)
        {
            // Every binding whose KeyGesture matches runs, not just the first; bindings with mouse
            // or other gestures are skipped.
            foreach (InputBinding shortcut in GetInputBindings((FrameworkElement)sender))
            {
                // A Ctrl+S gesture matches when the key is S and the current modifiers are exactly
                // Control; Ctrl+Shift+S does not match it.
                var key = shortcut.Gesture as KeyGesture;

                if (key != null)
                    if (key.Key == e.Key && key.Modifiers == System.Windows.Input.Keyboard.Modifiers)
                        if (shortcut.Command != null)
                        {
                            // Runs without a CanExecute check; marking the event handled keeps the
                            // key press from reaching ordinary handlers and bindings further along
                            // the route.
                            shortcut.Command.Execute(shortcut.CommandParameter);
                            e.Handled = true;
                        }
            }
        }

        private static void OnInputBindingsChanged(DependencyObject obj,
            DependencyPropertyChangedEventArgs e)
        {
            var fe = obj as FrameworkElement;
            if (fe == null) return;
            // Removing before adding keeps one copy of each handler however often the property is
            // set.
            fe.PreviewKeyDown -= HandleInputBindings;
            fe.PreviewKeyDown += HandleInputBindings;

            fe.Unloaded -= OnUnloaded;
            fe.Unloaded += OnUnloaded;

            fe.Loaded -= OnLoaded;
            fe.Loaded += OnLoaded;
        }

        private static void OnLoaded(object sender, RoutedEventArgs e)
        {
            var fe = (FrameworkElement)sender;

            fe.PreviewKeyDown -= HandleInputBindings;
            fe.PreviewKeyDown += HandleInputBindings;
            fe.Unloaded -= OnUnloaded;
            fe.Unloaded += OnUnloaded;
        }

        private static void OnUnloaded(object sender, RoutedEventArgs e)
        {
            var fe = (FrameworkElement)sender;

            fe.Unloaded -= OnUnloaded;
            fe.PreviewKeyDown -= HandleInputBindings;
        }
    }
}
