/*
 * Runs an attached ICommand whenever the element loses focus, hooking LostFocus when Command is
 * set from null and unhooking it when Command is cleared to null.
 */
using System.Windows;
using System.Windows.Input;

namespace Cyravex.Windows.Behaviors
{
    public class LostFocusBehavior
    {
        public static DependencyProperty CommandProperty = DependencyProperty.RegisterAttached(
            "Command", typeof(ICommand), typeof(LostFocusBehavior), new UIPropertyMetadata(OnLostFocus));

        public static ICommand GetCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(CommandProperty);
        }

        private static void OnLostFocus(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var control = obj as UIElement;

            if (control == null)
                return;

            if (e.NewValue != null && e.OldValue == null)
                control.LostFocus += OnLostFocus;
            else if (e.NewValue == null && e.OldValue != null)
                control.LostFocus -= OnLostFocus;
        }

        /// <summary>
        /// Shares its name with the property callback; the two overloads are told apart by their
        /// parameter types. The RoutedEventArgs itself is the command parameter, and CanExecute is
        /// not consulted.
        /// </summary>
        private static void OnLostFocus(object sender, RoutedEventArgs e)
        {
            var inputElement = sender as UIElement;

            var command = inputElement?.GetValue(CommandProperty) as ICommand;
            command?.Execute(e);
        }

        public static void SetCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(CommandProperty, value);
        }
    }
}
