/*
 * Attached flag that keeps open popups in step with a Window when it moves. Setting it to true
 * subscribes to LocationChanged and Closed. On each move, every open Popup that
 * DependencyObjectHelper.FindChildren returns for the window is given a small nudge. Closing the
 * window removes both handlers. Setting the flag to false does not unsubscribe.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Cyravex.Windows.Behaviors.Windows
{
    public class PopUpRepositioningBehavior
    {
        public static readonly DependencyProperty PopupRepositioningProperty =
            DependencyProperty.RegisterAttached(
            "PopupRepositioning", typeof(bool), typeof(PopUpRepositioningBehavior),
            new PropertyMetadata(false, OnPopupRepositionChanged));

        public static bool GetPopupRepositioning(DependencyObject obj)
        {
            return (bool) obj.GetValue(PopupRepositioningProperty);
        }

        private static void OnLocationChanged(object sender, EventArgs e)
        {
            if (!(sender is Window window))
                return;

            if (DependencyObjectHelper.FindChildren<Popup>(window) is var popups )
            {

                if (!popups.Any())
                    return;

                foreach (Popup popup in popups)
                {
                    if (!popup.IsOpen)
                        continue;

                    // A popup does not follow a moved window by itself, but a change to
                    // HorizontalOffset makes it place itself again. Writing back the same value
                    // would raise no change, so the offset is stepped away and then restored.
                    // Example: 10 becomes 11 and then 10, leaving the offset as it was.
                    double currentOffset = popup.HorizontalOffset;
                    popup.HorizontalOffset = currentOffset + 1.0;
                    popup.HorizontalOffset = currentOffset;
                }
            }
        }

        private static void OnPopupRepositionChanged(DependencyObject target, DependencyPropertyChangedEventArgs args)
        {
            if (!(target is Window control))
                return;

            // A false value only returns here; any handlers added earlier stay in place until the
            // window closes.
            if (!(bool) args.NewValue)
                return;

            control.LocationChanged += OnLocationChanged;
            control.Closed += OnWindowClosed;
        }

        private static void OnWindowClosed(object sender, EventArgs e)
        {
            if (!(sender is Window control))
                return;

            control.LocationChanged -= OnLocationChanged;
            control.Closed -= OnWindowClosed;
        }

        public static void SetPopupRepositioning(DependencyObject obj, bool value)
        {
            obj.SetValue(PopupRepositioningProperty, value);
        }
    }
}
