/*
 * Subscribes the element's PreviewMouseMove, which fires before MouseMove. On each move with a
 * non-null source, it sets CommandParameter to the sender and event args, then calls
 * ExecuteCommand.
 */
using System.Windows;
using System.Windows.Input;

namespace Cyravex.Windows.Behaviors
{
    public class PreviewMouseMoveBehavior : CommandBehaviorBase<UIElement>
    {
        public PreviewMouseMoveBehavior(UIElement element) : base(element)
        {
            element.PreviewMouseMove += OnPreviewMouseMove;
        }

        private void OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.Source == null)
                return;

            CommandParameter = new[] { sender, e };

            ExecuteCommand();
        }
    }
}
