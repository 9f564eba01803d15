/*
 * Attached Command and CommandParameter properties for a SizeChangedBehavior on a
 * FrameworkElement, created by the AttachmentBehaviorBase helpers.
 */
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;

namespace Cyravex.Windows.Behaviors
{
    public class SizeChanged : AttachmentBehaviorBase <FrameworkElement, SizeChangedBehavior, Behaviors.SizeChanged>
    {
        /// <summary>
        /// Static field initializers run in textual order, so BehaviorProperty is set before the
        /// two lines below pass it on; moving it lower would hand them null.
        /// </summary>
        private static readonly DependencyProperty BehaviorProperty = Behavior ( );

        public static readonly DependencyProperty CommandProperty = Command ( BehaviorProperty );

        public static readonly DependencyProperty CommandParameterProperty = Parameter ( BehaviorProperty );

        public static void SetCommand (FrameworkElement element, ICommand command)
            {
                element.SetValue ( CommandProperty, command );
            }

        public static ICommand GetCommand (FrameworkElement element)
            {
                return element.GetValue ( CommandProperty ) as ICommand;
            }

        public static void SetCommandParameter (FrameworkElement element, object parameter)
            {
                element.SetValue ( CommandParameterProperty, parameter );
            }

        public static object GetCommandParameter (FrameworkElement element)
            {
                return element.GetValue ( CommandParameterProperty );
            }
    }
}
