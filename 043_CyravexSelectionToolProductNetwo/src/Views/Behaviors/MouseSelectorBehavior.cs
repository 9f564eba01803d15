/*
 * Turns a mouse drag on an element that has a command attached through the MouseSelectorChanged
 * property into a rubber-band selection rectangle. Attaching the command hooks the element's mouse
 * down, move and up events. Mouse down captures the mouse, stores the start point in one static
 * field shared by all elements, adds a MultiSelectionRect adorner and reports a zero-size Rect.
 * Each move with the left button held resizes the adorner and executes the command with the new
 * Rect. Mouse up releases capture, removes the adorners and clears the start point.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Views.Behaviors
{
    public static class MouseSelectorBehavior
    {
        /// <summary>
        /// Holds an ICommand. Its change callback wires or unwires the mouse handlers, and the
        /// command receives a Rect in element coordinates each time the selection changes.
        /// </summary>
        public static readonly DependencyProperty MouseSelectorChangedProperty =
            DependencyProperty.RegisterAttached("MouseSelectorChanged", typeof (ICommand),
                typeof (MouseSelectorBehavior), new FrameworkPropertyMetadata(null, OnMouseSelectorChangedChanged));

        /// <summary>
        /// Null while no drag is in progress. Mouse move does nothing until mouse down sets it, and
        /// mouse up clears it.
        /// </summary>
        private static Point? _startPosition;

        public static ICommand GetMouseSelectorChanged(DependencyObject d)
        {
            return (ICommand) d.GetValue(MouseSelectorChangedProperty);
        }

        /// <summary>
        /// Returns the first selection adorner on the element, or null when the element has no
        /// adorner layer or no adorners.
        /// </summary>
        private static MultiSelectionRect GetMultiSelectionRect(FrameworkElement element)
        {
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(element);
            if (layer == null)
            {
                return null;
            }
            Adorner[] adorners = layer.GetAdorners(element);
            if (adorners == null)
            {
                return null;
            }

            return adorners.OfType<MultiSelectionRect>().ToList().First();
        }

        /// <summary>
        /// Hides and removes every MultiSelectionRect adorner on the control, so the next drag
        /// starts with a new one.
        /// </summary>
        private static void HiddenFallbackContent(UIElement control)
        {
            if (control == null)
            {
                return;
            }

            AdornerLayer layer = AdornerLayer.GetAdornerLayer(control);

            if (layer == null)
            {
                return;
            }

            Adorner[] adorners = layer.GetAdorners(control);
            if (adorners == null)
            {
                return;
            }

            foreach (MultiSelectionRect multiSelectionRect in adorners.OfType<MultiSelectionRect>())
            {
                multiSelectionRect.Visibility = Visibility.Hidden;
                layer.Remove(multiSelectionRect);
            }
        }


        private static void OnMouseDown(Object sender, MouseButtonEventArgs e)
        {
            var element = sender as FrameworkElement;

            if (element == null)
            {
                return;
            }

            // Capturing the mouse keeps move and up events arriving here even when the pointer
            // leaves the element during the drag.
            element.CaptureMouse();

            _startPosition = e.GetPosition(element);

            VisibleFallbackContent(element, _startPosition.Value);

            RaiseMouseSelectorChanged(element, _startPosition.Value.X, _startPosition.Value.Y, 0, 0);
        }

        private static void OnMouseMove(Object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            var element = sender as FrameworkElement;

            if (element == null)
            {
                return;
            }

            if (_startPosition.HasValue == false)
            {
                return;
            }

            MultiSelectionRect multiSelectionRect = GetMultiSelectionRect(element);
            if (multiSelectionRect == null)
            {
                return;
            }
            Point currentPosition = e.GetPosition(element);

            // Min and max order the corners, so dragging up or left still gives a non-negative
            // width and height.
            var newX = Math.Min(_startPosition.Value.X, currentPosition.X);
            var newY = Math.Min(_startPosition.Value.Y, currentPosition.Y);
            var newX2 = Math.Max(_startPosition.Value.X, currentPosition.X);
            var newY2 = Math.Max(_startPosition.Value.Y, currentPosition.Y);

            // Only the top-left corner is clamped at zero. For example, start (50,40) and current
            // (-10,90) give x 0, y 40, width 50 and height 50.
            newX = Math.Max(newX, 0);
            newY = Math.Max(newY, 0);
            
            var x = newX;
            var y = newY;
            var width = newX2 - newX;
            var height = newY2 - newY;

            multiSelectionRect.ChangeLocation(x, y);
            multiSelectionRect.ChangeSize(width, height);

            RaiseMouseSelectorChanged(element, x, y, width, height);
        }

        private static void OnMouseSelectorChangedChanged(DependencyObject target,
            DependencyPropertyChangedEventArgs args)
        {
            var element = target as FrameworkElement;

            if (element == null)
            {
                return;
            }

            // Handlers are added only on a null-to-command change and removed only on a
            // command-to-null change, so swapping one command for another keeps a single set of
            // handlers. The handlers look up the current command each time they raise.
            if (args.NewValue != null && args.OldValue == null)
            {
                element.MouseDown += OnMouseDown;
                element.MouseUp += OnMouseUp;
                element.MouseMove += OnMouseMove;
            }
            else if (args.NewValue == null && args.OldValue != null)
            {
                element.MouseDown -= OnMouseDown;
                element.MouseUp -= OnMouseUp;
                element.MouseMove -= OnMouseMove;
            }
        }

        private static void OnMouseUp(Object sender, MouseButtonEventArgs e)
        {
            var element = sender as FrameworkElement;

            if (element == null)
            {
                return;
            }

            element.ReleaseMouseCapture();
            
            HiddenFallbackContent(element);

            // Clearing the start point makes later moves return early until the next mouse down.
            _startPosition = null;
        }

        /// <summary>
        /// Packs the values into a Rect as the command parameter. Nothing runs when no command is
        /// set.
        /// </summary>
        private static void RaiseMouseSelectorChanged(FrameworkElement element,
            Double x, Double y, Double width, Double height)
        {
            ICommand command = GetMouseSelectorChanged(element);

            if (command != null)
            {
                command.Execute(new Rect(x, y, width, height));
            }
        }

        public static void SetMouseSelectorChanged(DependencyObject d, ICommand value)
        {
            d.SetValue(MouseSelectorChangedProperty, value);
        }

        /// <summary>
        /// Adds a new adorner anchored at the press point. With no adorner layer nothing is added,
        /// and mouse move then finds no rectangle and returns early.
        /// </summary>
        private static void VisibleFallbackContent(UIElement control, Point currentPoint)
        {
            if (control == null)
            {
                return;
            }

            AdornerLayer layer = AdornerLayer.GetAdornerLayer(control);

            if (layer == null)
            {
                return;
            }

            layer.Add(new MultiSelectionRect(control, currentPoint.X, currentPoint.Y));
        }

    }
}
