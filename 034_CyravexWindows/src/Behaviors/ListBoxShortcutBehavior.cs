/*
 * Stops Ctrl+Space from reaching a ListBox by marking that key press handled in PreviewKeyDown.
 * Setting DeselectListBoxItemEnabled to either value attaches the handler. Unloaded detaches it
 * and arms Loaded, which attaches it again, so the handler follows the ListBox through unload and
 * reload.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Cyravex.Windows.Behaviors
{
    public class ListBoxShortcutBehavior
    {
        /// <summary>
        /// The default true does not call the change callback, so the handler is attached only once
        /// the property is set explicitly.
        /// </summary>
        public static readonly DependencyProperty DeselectListBoxItemEnabledProperty =
            DependencyProperty.RegisterAttached("DeselectListBoxItemEnabled", typeof(bool),
                typeof(ListBoxShortcutBehavior),
                new UIPropertyMetadata(true, OnDeselectListBoxItemEnabledChanged));

        private static void BlockDeselectListBoxItemShortcut(object sender, KeyEventArgs args)
        {
            // Modifiers must equal Control exactly, so Ctrl+Shift+Space and plain Space pass
            // through.
            if (args.Key == Key.Space && System.Windows.Input.Keyboard.Modifiers == ModifierKeys.Control)
                args.Handled = true;
        }

        public static bool GetDeselectListBoxItemEnabled(DependencyObject obj)
        {
            return (bool) obj.GetValue(DeselectListBoxItemEnabledProperty);
        }

        private static void OnDeselectListBoxItemEnabledChanged(DependencyObject obj,
            DependencyPropertyChangedEventArgs e)
        {
            var listBox = obj as ListBox;

            if (listBox == null)
                return;

            // Removing before adding keeps at most one copy of each handler however often the
            // property changes.
            listBox.PreviewKeyDown -= BlockDeselectListBoxItemShortcut;
            listBox.PreviewKeyDown += BlockDeselectListBoxItemShortcut;

            listBox.Unloaded -= OnUnloaded;
            listBox.Unloaded += OnUnloaded;
        }

        private static void OnUnloaded(object sender, RoutedEventArgs e)
        {
            var listBox = (ListBox) sender;

            // Each handler removes itself before arming the other, so repeated unload and load
            // cycles do not stack subscriptions.
            listBox.Unloaded -= OnUnloaded;
            listBox.PreviewKeyDown -= BlockDeselectListBoxItemShortcut;

            listBox.Loaded -= OnLoaded;
            listBox.Loaded += OnLoaded;
        }

        private static void OnLoaded(object sender, RoutedEventArgs e)
        {
            var listBox = (ListBox) sender;

            listBox.Loaded -= OnLoaded;
            listBox.PreviewKeyDown -= BlockDeselectListBoxItemShortcut;
            listBox.PreviewKeyDown += BlockDeselectListBoxItemShortcut;
            listBox.Unloaded -= OnUnloaded;
            listBox.Unloaded += OnUnloaded;
        }

        public static void SetDeselectListBoxItemEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(DeselectListBoxItemEnabledProperty, value);
        }
    }
}
