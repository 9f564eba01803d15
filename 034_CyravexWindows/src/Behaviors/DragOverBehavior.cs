/*
 * Turns drag-over movement on a UIElement into calls of an attached ICommand. Setting
 * DragOverPosition to a command hooks PreviewDragOver, and clearing it back to null unhooks it.
 * Each drag-over event then reads the pointer position relative to the element and passes it to
 * the command, in the shape PositionAsPoint selects.
 */
using System.Windows;
using System.Windows.Input;

namespace Cyravex.Windows.Behaviors
{
    public class DragOverBehavior
    {
        public static DependencyProperty DragOverPositionProperty = DependencyProperty.RegisterAttached(
            "DragOverPosition", typeof(ICommand), typeof(DragOverBehavior), new PropertyMetadata(OnDragOverCallback));

        /// <summary>
        /// Shares the change callback with DragOverPosition, but its boxed bool old and new values
        /// are both non-null, so changing it never adds or removes the handler.
        /// </summary>
        public static DependencyProperty PositionAsPointProperty =
            DependencyProperty.RegisterAttached("PositionAsPoint", typeof(bool), typeof(DragOverBehavior),
                new PropertyMetadata(false, OnDragOverCallback));

        public static ICommand GetDragOverPosition(DependencyObject target)
        {
            return (ICommand)target.GetValue(DragOverPositionProperty);
        }

        public static bool GetPositionAsPoint(DependencyObject target)
        {
            return (bool) target.GetValue(PositionAsPointProperty);
        }

        public static void SetDragOverPosition(DependencyObject target, ICommand command)
        {
            target.SetValue(DragOverPositionProperty, command);
        }

        public static void SetPositionAsPoint(DependencyObject target, bool positionAsPoint)
        {
            target.SetValue(PositionAsPointProperty, positionAsPoint);
        }

        private static void OnDragOverCallback(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var element = target as UIElement;
            if (element == null)
                return;

            if (e.NewValue != null && e.OldValue == null)
                element.PreviewDragOver += OnDragOver;
            else if (e.NewValue == null && e.OldValue != null)
                element.PreviewDragOver -= OnDragOver;
        }

        private static void OnDragOver(object sender, DragEventArgs e)
        {
            // Leaves the event unhandled so it keeps tunnelling and the matching DragOver still
            // fires.
            e.Handled = false;

            var element = sender as UIElement;

            if (element == null)
                return;

            var command = (ICommand) element.GetValue(DragOverPositionProperty);
            var fromElement = e.GetPosition(sender as IInputElement);

            // A position of (12.5, 40) becomes Point(12.5, 40) when PositionAsPoint is true, and
            // otherwise a double[] of {12.5, 40}.
            object parameters = GetPositionAsPoint(element)
                ? (object) fromElement
                : new[] {fromElement.X, fromElement.Y};

            // The command runs only when CanExecute accepts the same parameter object.
            if (command.CanExecute(parameters))
                command.Execute(parameters);
        }
    }
}
