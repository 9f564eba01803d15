/*
 * Pushes a binding's target value back to its source when an element loses keyboard focus. Setting
 * the attached ControlProperty to a dependency property registers a LostKeyboardFocus handler on
 * the element. That handler reads the property back and calls UpdateSource on the binding
 * expression bound to it, if there is one.
 */
using System.Windows;
using System.Windows.Data;

namespace Cyravex.Windows.Behaviors.Keyboard
{
    public class LostKeyboardFocusBindingBehavior
    {
        public static readonly DependencyProperty ControlPropertyProperty =
            DependencyProperty.RegisterAttached("ControlProperty",
                typeof (DependencyProperty),
                typeof (LostKeyboardFocusBindingBehavior), new PropertyMetadata(null, OnControlPropertyPropertyChanged));

        public static DependencyProperty GetControlProperty(DependencyObject obj)
        {
            return (DependencyProperty) obj.GetValue(ControlPropertyProperty);
        }

        private static void OnControlPropertyPropertyChanged(DependencyObject depObject,
            DependencyPropertyChangedEventArgs args)
        {
            var frameworkElement = depObject as FrameworkElement;
            if (frameworkElement == null)
            {
                return;
            }
            frameworkElement.RegistControlEvent(UIElement.LostKeyboardFocusEvent,
                () => UpdateSourceOnBinding(frameworkElement), true);
        }

        public static void SetControlProperty(DependencyObject obj, DependencyProperty value)
        {
            obj.SetValue(ControlPropertyProperty, value);
        }

        private static void UpdateSourceOnBinding(DependencyObject source)
        {
            if (source == null)
            {
                return;
            }
            // The property is read when focus is lost, not captured at registration, so its latest
            // value decides which binding gets updated.
            var dpControl = GetControlProperty(source);
            if (dpControl == null)
            {
                return;
            }
            var uiControl = source as UIElement;
            if (uiControl == null)
            {
                return;
            }
            var binding = BindingOperations.GetBindingExpression(uiControl, dpControl);
            // A property with no binding gives a null expression, and nothing is pushed.
            binding?.UpdateSource();
        }
    }
}
