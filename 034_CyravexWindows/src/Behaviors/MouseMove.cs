/*
 * Exposes attached Command and CommandParameter properties on a UIElement for mouse-move commands.
 * It is built on AttachmentBehaviorBase with MouseMoveBehavior as the behaviour type.
 */
using System.Windows;
using System.Windows.Input;

namespace Cyravex.Windows.Behaviors
{
    public class MouseMove : AttachmentBehaviorBase<UIElement, MouseMoveBehavior, MouseMove>
    {
        /// <summary>
        /// Declared before the two public fields because static initializers run in textual order.
        /// Command and Parameter receive this value as an argument and would otherwise get null.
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
