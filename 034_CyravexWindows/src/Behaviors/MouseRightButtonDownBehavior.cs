/*
 * Attached property that runs an ICommand on the tunnelling PreviewMouseRightButtonDown of a
 * Control. That event fires before the control's own bubbling right-button handling. The handler
 * is added when the property goes from null to a command and removed when it goes back to null. A
 * swap between two commands keeps the single subscription. At event time the handler reads
 * whichever command is current and passes an empty object array.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Cyravex.Windows.Behaviors
{
    public class MouseRightButtonDownBehavior
    {
        public static DependencyProperty MouseRightButtonDownProperty =
            DependencyProperty.RegisterAttached("MouseRightButtonDown", typeof(ICommand),
                typeof(MouseRightButtonDownBehavior),
                new PropertyMetadata(MouseRightButtonDownFired));

        public static void SetMouseRightButtonDown(DependencyObject target, ICommand value)
        {
            target.SetValue(MouseRightButtonDownProperty, value);
        }

        private static void MouseRightButtonDownFired(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            if (!(target is Control control))
                return;

            if (e.NewValue != null && e.OldValue == null)
                control.PreviewMouseRightButtonDown += PreviewMouseRightButtonDown;
            else if (e.NewValue == null && e.OldValue != null)
                control.PreviewMouseRightButtonDown -= PreviewMouseRightButtonDown;
        }

        private static void PreviewMouseRightButtonDown(object sender, RoutedEventArgs e)
        {
            if (!(sender is Control control))
                return;

            ICommand command = (ICommand) control.GetValue(MouseRightButtonDownProperty);
            if (command.CanExecute(new object[0]))
                command.Execute(new object[0]);
        }
    }
}
