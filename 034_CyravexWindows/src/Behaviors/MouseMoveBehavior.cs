/*
 * Subscribes the wrapped element's MouseMove. For each move with a non-null source, it sets
 * CommandParameter to an array of the sender and the event args, then calls ExecuteCommand.
 */
using System.Windows;
using System.Windows.Input;

namespace Cyravex.Windows.Behaviors
{
    public class MouseMoveBehavior : CommandBehaviorBase<UIElement>
    {
        public MouseMoveBehavior(UIElement element) : base(element)
        {
            element.MouseMove += OnMouseMove;
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (e.Source == null)
                return;

            CommandParameter = new[] { sender, e };

            ExecuteCommand();
        }
    }
}
