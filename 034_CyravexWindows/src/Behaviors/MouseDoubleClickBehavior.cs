/*
 * Attached Command and CommandParameter properties that run a command when a Control is
 * double-clicked. Setting a non-null Command hands Control.MouseDoubleClickEvent's name and
 * OnMouseDoubleClick's name to RegistControlEvent. When the event arrives, OnMouseDoubleClick
 * reads the current command and parameter from the control.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Cyravex.Windows.Behaviors
{
    public class MouseDoubleClickBehavior
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.RegisterAttached(
            "Command",
            typeof(ICommand),
            typeof(MouseDoubleClickBehavior),
            new PropertyMetadata(OnMouseDoubleClickChanged));

        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.RegisterAttached(
            "CommandParameter", typeof(object), typeof(MouseDoubleClickBehavior), new PropertyMetadata(null));

        public static ICommand GetCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(CommandProperty);
        }

        public static object GetCommandParameter(DependencyObject obj)
        {
            return obj.GetValue(CommandParameterProperty);
        }

        /// <summary>
        /// Both values are read at click time, so changing CommandParameter takes effect without a
        /// change callback. A null command does nothing, and the parameter is passed through even
        /// when it is null.
        /// </summary>
        private static void OnMouseDoubleClick(object sender, RoutedEventArgs args)
        {
            if (!(sender is Control control))
                return;

            ICommand command = GetCommand(control);

            if (command is null)
                return;

            object commandParameter = GetCommandParameter(control);

            if (command.CanExecute(commandParameter))
                command.Execute(commandParameter);
        }

        private static void OnMouseDoubleClickChanged(
            DependencyObject depObject,
            DependencyPropertyChangedEventArgs args)
        {
            if (!(depObject is Control control))
                return;

            // Only non-null values lead to registration. Setting Command back to null registers
            // nothing more, and the click handler then returns at its null check.
            if (args.NewValue != null)
            {
                control.RegistControlEvent<MouseDoubleClickBehavior>(
                    Control.MouseDoubleClickEvent.Name, nameof(OnMouseDoubleClick));
            }
        }

        public static void SetCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(CommandProperty, value);
        }

        public static void SetCommandParameter(DependencyObject obj, object value)
        {
            obj.SetValue(CommandParameterProperty, value);
        }
    }
}
