/*
 * Exposes attached Command and CommandParameter on a UIElement for dragging with the left button.
 * It is built on AttachmentBehaviorBase with PreviewMouseDragBehavior as the behaviour type.
 */
using System.Windows;
using System.Windows.Input;

namespace Cyravex.Windows.Behaviors
{
    public class PreviewMouseDrag : AttachmentBehaviorBase<UIElement, PreviewMouseDragBehavior, PreviewMouseDrag>
    {
        /// <summary>
        /// Must stay above the public fields: static initializers run in textual order, and Command
        /// and Parameter are passed this value.
        /// </summary>
        private static readonly DependencyProperty BehaviorProperty = Behavior();

        public static readonly DependencyProperty CommandProperty = Command(BehaviorProperty);
        public static readonly DependencyProperty CommandParameterProperty = Parameter(BehaviorProperty);

        public static void SetCommand(UIElement element, ICommand command)
        {
            element.SetValue(CommandProperty, command);
        }

        public static ICommand GetCommand(UIElement element)
        {
            return element.GetValue(CommandProperty) as ICommand;
        }

        public static void SetCommandParameter(UIElement element, object parameter)
        {
            element.SetValue(CommandParameterProperty, parameter);
        }

        public static object GetCommandParameter(UIElement element)
        {
            return element.GetValue(CommandParameterProperty);
        }
    }
}
