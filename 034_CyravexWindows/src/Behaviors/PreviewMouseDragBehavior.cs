/*
 * Subscribes the element's tunneling PreviewMouseMove and runs the command only while the left
 * button is held. On each such move, CommandParameter is replaced by an array of the sender and
 * the event args.
 */
using System.Windows;
using System.Windows.Input;

namespace Cyravex.Windows.Behaviors
{
    public class PreviewMouseDragBehavior : CommandBehaviorBase<UIElement>
    {
        public PreviewMouseDragBehavior(UIElement element) : base(element)
        {
            element.PreviewMouseMove += OnPreviewMouseMove;
        }

        private void OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.Source == null || e.LeftButton != MouseButtonState.Pressed)
                return;

            CommandParameter = new[] { sender, e };

            ExecuteCommand();
        }
    }
}
