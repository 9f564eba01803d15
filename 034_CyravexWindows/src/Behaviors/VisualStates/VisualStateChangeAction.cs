/*
 * Moves a FrameworkElement into the visual state named by the attached TargetStateName whenever
 * that value changes, without transitions, and logs through LogGuiHelper when the state cannot be
 * found.
 */
using System.Windows;
using Cyravex.Windows.Behaviors.Helpers;

namespace Cyravex.Windows.Behaviors.VisualStates
{
    public class VisualStateChangeAction
    {
        public static readonly DependencyProperty TargetStateNameProperty =
            DependencyProperty.RegisterAttached("TargetStateName",
                typeof (string),
                typeof (VisualStateChangeAction), new PropertyMetadata(null, OnTargetStateNameChanged));

        public static string GetTargetStateName(DependencyObject obj)
        {
            return (string) obj.GetValue(TargetStateNameProperty);
        }

        private static void OnTargetStateNameChanged(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs args)
        {
            var frameworkElement = dependencyObject as FrameworkElement;
            if (frameworkElement == null)
            {
                return;
            }
            // The property is read back instead of using args.NewValue; a null or empty name does
            // nothing, so the element stays in its current state.
            var navigateToState = GetTargetStateName(dependencyObject);
            if (string.IsNullOrEmpty(navigateToState))
            {
                return;
            }
            // GoToElementState looks up state groups set on the element itself rather than in a
            // control template, and false jumps straight to the state without transitions.
            var found = VisualStateManager.GoToElementState(frameworkElement, navigateToState, false);
            if (!found)
            {
                LogGuiHelper.Log(string.Format("Could not found visual state. ({0})", navigateToState), frameworkElement);
            }
        }

        public static void SetTargetStateName(DependencyObject obj, string value)
        {
            obj.SetValue(TargetStateNameProperty, value);
        }
    }
}
