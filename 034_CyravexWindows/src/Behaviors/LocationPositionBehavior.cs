/*
 * Records where a FrameworkElement sits inside a chosen container. Setting Container hooks Loaded.
 * On load, the element's top-left corner is translated into the container's coordinates and
 * written to the element's XPosition and YPosition attached properties. The values are taken once
 * per Loaded and are not updated on later layout moves.
 */
using System;
using System.Windows;

namespace Cyravex.Windows.Behaviors
{
    public class LocationPositionBehavior
    {
        public static DependencyProperty ContainerProperty = DependencyProperty.RegisterAttached(
            "Container", typeof(UIElement), typeof(LocationPositionBehavior), new PropertyMetadata(OnPositionFired));

        /// <summary>
        /// Output value written by OnControlLoaded; it stays 0.0 until the element has loaded with
        /// a Container set.
        /// </summary>
        public static readonly DependencyProperty XPositionProperty = DependencyProperty.RegisterAttached(
            "XPosition", typeof(double), typeof(LocationPositionBehavior), new PropertyMetadata(0.0));

        public static readonly DependencyProperty YPositionProperty = DependencyProperty.RegisterAttached(
            "YPosition", typeof(double), typeof(LocationPositionBehavior), new PropertyMetadata(0.0));

        public static double GetXPosition(DependencyObject obj)
        {
            return (double) obj.GetValue(XPositionProperty);
        }

        public static void SetXPosition(DependencyObject obj, double value)
        {
            obj.SetValue(XPositionProperty, value);
        }

        public static double GetYPosition(DependencyObject obj)
        {
            return (double) obj.GetValue(YPositionProperty);
        }

        public static void SetYPosition(DependencyObject obj, double value)
        {
            obj.SetValue(YPositionProperty, value);
        }

        public static UIElement GetContainer(DependencyObject obj)
        {
            return (UIElement) obj.GetValue(ContainerProperty);
        }

        public static void SetContainer(DependencyObject obj, UIElement value)
        {
            obj.SetValue(ContainerProperty, value);
        }
        private static void OnPositionFired(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var control = target as FrameworkElement;

            if (control == null)
                return;

            // Only setting from null or clearing to null changes the subscription, so switching
            // containers keeps one handler, and the new container is used at the next Loaded.
            if (e.NewValue != null && e.OldValue == null)
                control.Loaded += OnControlLoaded;
            else if (e.NewValue == null && e.OldValue != null)
                control.Loaded -= OnControlLoaded;
        }

        private static void OnControlLoaded(object sender, EventArgs eventArgs)
        {
            var control = sender as FrameworkElement;
            if (control == null)
                return;

            // Read again at load time rather than taken from the change event, so the current
            // Container is used.
            var futherAncestorObject = control.GetValue(ContainerProperty);
            if (futherAncestorObject == null)
                return;

            var containerUiElement = futherAncestorObject as UIElement;
            // An element whose top-left lies 30 right of and 10 below the container's gives an
            // XPosition of 30 and a YPosition of 10.
            var position = control.TranslatePoint(new Point(0, 0), containerUiElement);

            control.SetValue(XPositionProperty, position.X);
            control.SetValue(YPositionProperty, position.Y);
        }
    }
}
