/*
 * Window behavior that cancels closing while CancelClose is true. The value is read inside the
 * Closing handler, so a bound value takes effect at the moment the window tries to close.
 */
using System.Windows;
using System.Windows.Interactivity;

namespace Cyravex.Windows.Behaviors
{
    public class CancelCloseWindowBehavior : Behavior<Window>
    {
        public static readonly DependencyProperty CancelCloseProperty = DependencyProperty.Register("CancelClose",
            typeof(bool), typeof(CancelCloseWindowBehavior), new FrameworkPropertyMetadata(false));

        public bool CancelClose
        {
            get
            {
                return (bool)GetValue(CancelCloseProperty);
            }
            set
            {
                SetValue(CancelCloseProperty, value);
            }
        }

        protected override void OnAttached()
        {
            AssociatedObject.Closing += (sender, args) => { args.Cancel = CancelClose; };
        }
    }
}
