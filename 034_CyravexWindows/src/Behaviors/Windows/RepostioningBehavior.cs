/*
 * Attached flag that keeps a Window centred on the primary work area whenever its size changes.
 * Setting the flag to true subscribes to SizeChanged and Closed, and closing the window
 * unsubscribes both. Setting it to false does not unsubscribe.
 */
using System;
using System.Windows;

namespace Cyravex.Windows.Behaviors.Windows
{
    public class RepostioningBehavior
    {
        public static readonly DependencyProperty RePositionProperty =
            DependencyProperty.RegisterAttached("RePosition", typeof(bool),
            typeof(RepostioningBehavior), new PropertyMetadata(false, OnRePositionChanged));

        public static bool GetRePosition(DependencyObject obj)
        {
            return (bool) obj.GetValue(RePositionProperty);
        }

        public static void SetRePosition(DependencyObject obj, bool value)
        {
            obj.SetValue(RePositionProperty, value);
        }

        private static void OnRePositionChanged(DependencyObject target, DependencyPropertyChangedEventArgs args)
        {
            if (!(target is Window control))
                return;

            if (!(bool) args.NewValue)
                return;

            control.SizeChanged += OnWindowSizeChanged;
            control.Closed += OWindowClosed;
        }

        private static void OWindowClosed(object sender, EventArgs e)
        {
            if (!(sender is Window control))
                return;

            control.SizeChanged -= OnWindowSizeChanged;
            control.Closed -= OWindowClosed;
        }

        private static void OnWindowSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (!(sender is Window control))
                return;

            // Manual makes the window use the Top and Left values set next rather than its startup
            // placement rule.
            control.WindowStartupLocation = WindowStartupLocation.Manual;
            // The gap left by the window is split evenly on both sides. Example: a work area 1040
            // high and a window 600 high give Top = 220. Only the work area's Width and Height are
            // used, not its own Left or Top.
            control.Top = (SystemParameters.WorkArea.Height - control.ActualHeight) / 2;
            control.Left = (SystemParameters.WorkArea.Width - control.ActualWidth) / 2;
        }
    }
}
