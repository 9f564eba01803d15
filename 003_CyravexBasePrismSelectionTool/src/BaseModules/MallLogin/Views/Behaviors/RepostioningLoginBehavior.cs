/*
 * Provides an attached bool property that, when set to true on a Window, recenters that window in
 * the working area of its current screen each time its size changes. Setting it to true subscribes
 * to SizeChanged and Closed, and the Closed handler removes both subscriptions. Setting it back to
 * false subscribes to nothing, and the handlers stay until the window closes.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using Screen = System.Windows.Forms.Screen;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.MallLogin.Views.Behaviors
{
    public class RepostioningLoginBehavior
    {
        /// <summary>
        /// Defaults to false; a change triggers OnRePositionChanged.
        /// </summary>
        public static readonly DependencyProperty RePositionProperty = DependencyProperty.RegisterAttached("RePosition", typeof(bool), typeof(RepostioningLoginBehavior), new PropertyMetadata(false, OnRePositionChanged));

        public static bool GetRePosition(DependencyObject obj)
        {
            return (bool)obj.GetValue(RePositionProperty);
        }

        private static void OWindowClosed(object sender, EventArgs e)
        {
            var window = sender as Window;

            if (null == window)
            {
                return;
            }

            window.SizeChanged -= OnWindowSizeChanged;
            window.Closed -= OWindowClosed;
        }

        private static void OnRePositionChanged(DependencyObject target, DependencyPropertyChangedEventArgs args)
        {
            var window = target as Window;

            if (null == window)
            {
                return;
            }

            if (!(bool)args.NewValue)
            {
                // Only a change to true attaches the handlers; non-Window targets are ignored.
                return;
            }

            window.SizeChanged += OnWindowSizeChanged;
            window.Closed += OWindowClosed;
        }

        private static void OnWindowSizeChanged(object sender, SizeChangedEventArgs e)
        {
            var window = sender as Window;

            if (null == window)
            {
                return;
            }

            var interop = new WindowInteropHelper(window);
            // The screen is chosen from the window handle, so it is the monitor the window is
            // currently on.
            var currentScreen = Screen.FromHandle(interop.Handle);
            // Working area is in device pixels; window position and size are in device-independent units.
            var fromDevice = PresentationSource.FromVisual(window).CompositionTarget.TransformFromDevice;
            var areaTopLeft = fromDevice.Transform(new Point(currentScreen.WorkingArea.Left, currentScreen.WorkingArea.Top));
            var areaSize = fromDevice.Transform(new Vector(currentScreen.WorkingArea.Width, currentScreen.WorkingArea.Height));
            // With a working area whose top is 0 and height 1040 units, a window 600 units tall
            // gets Top = 0 + (1040 - 600) / 2 = 220.
            window.Top = areaTopLeft.Y + (areaSize.Y - window.ActualHeight) / 2;
            window.Left = areaTopLeft.X + (areaSize.X - window.ActualWidth) / 2;
        }

        public static void SetRePosition(DependencyObject obj, bool value)
        {
            obj.SetValue(RePositionProperty, value);
        }
    }
}
