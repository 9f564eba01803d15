/*
 * Attached LeftMouseButtonUp and PreviewLeftMouseButtonUp bind an ICommand to a Control's bubbling
 * and tunneling left-button-up events. The changed callbacks subscribe when a command is first set
 * and unsubscribe when it is cleared. The event handlers read the current command from the control
 * at event time, so swapping one command for another needs no re-subscription. Each execution
 * passes an empty object array as the parameter.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Cyravex.Windows.Behaviors
{
    public class LeftMouseButtonUpBehavior
    {
        /// <summary>
        /// Only Control targets are handled; other elements accept the value but never subscribe.
        /// </summary>
        public static DependencyProperty LeftMouseButtonUpProperty =
            DependencyProperty.RegisterAttached("LeftMouseButtonUp", typeof(ICommand), typeof(LeftMouseButtonUpBehavior),
                                                new PropertyMetadata(OnLeftMouseButtonUpCallback));


        public static DependencyProperty PreviewLeftMouseButtonUpProperty =
            DependencyProperty.RegisterAttached("PreviewLeftMouseButtonUp", typeof(ICommand),
                                                typeof(LeftMouseButtonUpBehavior), new PropertyMetadata(OnPreviewLeftMouseButtonUpCallback));

        private static void OnLeftMouseButtonUpCallback(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var element = target as Control;
            if (element == null)
                return;

            // Subscription follows only the null/non-null transitions: null to a command adds the
            // handler, a command to null removes it, and a command to another command changes
            // nothing.
            if (e.NewValue != null && e.OldValue == null)
            {
                element.MouseLeftButtonUp += OnLeftMouseButtonUp;
            }
            else if (e.NewValue == null && e.OldValue != null)
            {
                element.MouseLeftButtonUp -= OnLeftMouseButtonUp;
            }
        }

        //MouseLeftButtonUpのイベントハンドラ
        private static void OnLeftMouseButtonUp(object sender, RoutedEventArgs e)
        {
            var element = sender as Control;
            if (element == null)
                return;

            //センダーからControlを取得して挙動を記述
            var command = (ICommand)element.GetValue(LeftMouseButtonUpProperty);
            // A new empty array is built on each click and given to both CanExecute and Execute,
            // so the command receives no data about the click.
            var commandParameter = new object[]{};
            if (command.CanExecute(commandParameter))
                command.Execute(commandParameter);
        }


        //上記メソッドのPreviewMouseLeftButtonUp版
        private static void OnPreviewLeftMouseButtonUpCallback(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var element = target as Control;
            if (element == null)
                return;

            // Uses the same transition rules as the bubbling version, applied to
            // PreviewMouseLeftButtonUp, which fires on the way down the tree before
            // MouseLeftButtonUp.
            if (e.NewValue != null && e.OldValue == null)
            {
                element.PreviewMouseLeftButtonUp += OnPreviewLeftMouseButtonUp;
            }
            else if (e.NewValue == null && e.OldValue != null)
            {
                element.PreviewMouseLeftButtonUp -= OnPreviewLeftMouseButtonUp;
            }
        }

        private static void OnPreviewLeftMouseButtonUp(object sender, RoutedEventArgs e)
        {
            var element = sender as Control;
            if (element == null)
                return;

            // Reads the preview command, so the two properties can hold different commands on one
            // control; when both are set, the preview one runs first.
            var command = (ICommand)element.GetValue(PreviewLeftMouseButtonUpProperty);
            var commandParameter = new object[]{};
            if (command.CanExecute(commandParameter))
                command.Execute(commandParameter);
        }

        public static ICommand GetLeftMouseButtonUp(DependencyObject target)
        {
            return (ICommand)target.GetValue(LeftMouseButtonUpProperty);
        }

        public static void SetLeftMouseButtonUp(DependencyObject target, ICommand command)
        {
            target.SetValue(LeftMouseButtonUpProperty, command);
        }

        public static ICommand GetPreviewLeftMouseButtonUp(DependencyObject target)
        {
            return (ICommand)target.GetValue(PreviewLeftMouseButtonUpProperty);
        }

        public static void SetPreviewLeftMouseButtonUp(DependencyObject target, ICommand command)
        {
            target.SetValue(PreviewLeftMouseButtonUpProperty, command);
        }
    }
}
