/*
 * Clips a FrameworkElement so that the areas covered by the item containers of a linked
 * ItemsControl are cut out of it. Setting ItemsOwnerElement hooks Loaded, and on load SizeChanged
 * and Unloaded are hooked. Each size change rebuilds the Clip from the element's bounds and the
 * container rectangles measured in the element's coordinates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Cyravex.Windows.Behaviors
{
    public class InvertClippingBehavior
    {
        public static readonly DependencyProperty ItemsOwnerElementProperty =
            DependencyProperty.RegisterAttached("ItemsOwnerElement", typeof(ItemsControl), typeof(InvertClippingBehavior),
                new PropertyMetadata(OnItemsOwnerElementChanged));

        /// <summary>
        /// The clip is rebuilt only when this element's own size changes, not when the items move
        /// or change.
        /// </summary>
        private static void OnFrameworkElementSizeChanged(object sender, RoutedEventArgs args)
        {
            var frameworkElement = sender as FrameworkElement;
            var itemsControl = frameworkElement?.GetValue(ItemsOwnerElementProperty) as ItemsControl;
            if (itemsControl == null) return;

            var items = new List<Tuple<double, double, double, double>>();

            foreach (var item in itemsControl.Items)
            {
                // Containers that have not been generated, for instance under virtualization,
                // return null and are skipped.
                var itemContainer = itemsControl.ItemContainerGenerator.ContainerFromItem(item) as FrameworkElement;

                if (itemContainer == null)
                    continue;

                // Maps the container's top-left corner into the element's coordinates; a container
                // at (10, 20) from the element with a size of 50 by 30 yields the tuple (10, 20,
                // 50, 30).
                var itemPosition = itemContainer.TranslatePoint(new Point(0, 0), frameworkElement);

                items.Add(new Tuple<double, double, double, double>(itemPosition.X, itemPosition.Y,
                    itemContainer.ActualWidth, itemContainer.ActualHeight));
            }

            // With no measured containers the method returns before touching Clip, so any clip
            // already set stays.
            if (!items.Any())
                return;

            // A GeometryGroup fills with the EvenOdd rule by default, so each item rectangle
            // inside the outer rectangle becomes a hole, and an area where two item rectangles
            // overlap is filled again.
            var geometry = new GeometryGroup();
            geometry.Children.Add(new RectangleGeometry(new Rect(0, 0, frameworkElement.ActualWidth,
                frameworkElement.ActualHeight)));

            foreach (var item in items)
                geometry.Children.Add(new RectangleGeometry(new Rect(item.Item1, item.Item2, item.Item3, item.Item4)));

            frameworkElement.Clip = geometry;
        }

        private static void OnItemsOwnerElementChanged(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs args)
        {
            var frameworkElement = dependencyObject as FrameworkElement;
            if (frameworkElement == null)
                return;

            var newValue = args.NewValue;
            var oldValue = args.OldValue;

            // Only setting from null or clearing to null changes the Loaded subscription.
            if (newValue != null && oldValue == null)
                frameworkElement.Loaded += OnFrameworkElementLoaded;
            else if (newValue == null && oldValue != null)
                frameworkElement.Loaded -= OnFrameworkElementLoaded;
        }

        private static void OnFrameworkElementLoaded(object sender, RoutedEventArgs e)
        {
            RegistEvents((FrameworkElement) sender);
        }

        private static void OnFrameworkElementUnloaded(object sender, RoutedEventArgs e)
        {
            UnregistEvents((FrameworkElement) sender);
        }

        private static void RegistEvents(FrameworkElement frameworkElement)
        {
            if (frameworkElement == null)
                throw new System.ArgumentNullException(nameof(frameworkElement));

            frameworkElement.SizeChanged += OnFrameworkElementSizeChanged;
            frameworkElement.Unloaded += OnFrameworkElementUnloaded;
        }

        public static ItemsControl GetItemsOwnerElement(DependencyObject obj)
        {
            return (ItemsControl) obj.GetValue(ItemsOwnerElementProperty);
        }

        public static void SetItemsOwnerElement(DependencyObject obj, ItemsControl value)
        {
            obj.SetValue(ItemsOwnerElementProperty, value);
        }

        private static void UnregistEvents(FrameworkElement frameworkElement)
        {
            if (frameworkElement == null)
                throw new System.ArgumentNullException(nameof(frameworkElement));

            frameworkElement.SizeChanged -= OnFrameworkElementSizeChanged;
            frameworkElement.Unloaded -= OnFrameworkElementUnloaded;
        }
    }
}
