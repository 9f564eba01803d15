/*
 * Attached StretchByOverWidth on a Panel shrinks all its FrameworkElement children uniformly when
 * the widest child is wider than the panel. Turning it on hooks Loaded. On load, the panel's
 * SizeChanged and Unloaded and each visual child's SizeChanged are subscribed, and any of these
 * size changes recomputes the scale. The factor is panel width divided by widest child width,
 * applied as a LayoutTransform when below 1 and reset to 1 otherwise. Unloaded removes the size
 * handlers again.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Cyravex.Collections;

namespace Cyravex.Windows.Behaviors
{
    /// <summary>
    ///     PanelのChildrenをStretchさせるBehavior
    /// </summary>
    public class PanelContentStretchBehavior
    {
        /// <summary>
        ///     子要素が親要素の幅を超える場合に縮小する, する場合はtrue, しない場合はfalseを指定する
        /// </summary>
        public static readonly DependencyProperty StretchByOverWidthProperty =
            DependencyProperty.RegisterAttached("StretchByOverWidth", typeof (bool), typeof (PanelContentStretchBehavior),
                                                new PropertyMetadata(OnStretchByOverWidthPropertyChanged));

        private static bool _isSizeChanged;

        public static bool GetStretchByOverWidth(DependencyObject obj)
        {
            return (bool) obj.GetValue(StretchByOverWidthProperty);
        }

        public static void SetStretchByOverWidth(DependencyObject obj, bool value)
        {
            obj.SetValue(StretchByOverWidthProperty, value);
        }

        /// <summary>
        /// The target must be a Panel; the cast throws for anything else. The property is a bool
        /// and the callback fires only on a change. So the first branch is a change from false to
        /// true, which hooks Loaded, and the second is a change to false, which unhooks it.
        /// </summary>
        private static void OnStretchByOverWidthPropertyChanged(DependencyObject dependencyObject,
                                                               DependencyPropertyChangedEventArgs args)
        {
            var panel = (Panel) dependencyObject;
            if (panel != null)
            {
                if (args.NewValue != null && args.OldValue != null && !(bool) (args.OldValue))
                {
                    panel.Loaded += OnPanelLoaded;
                }
                else if(args.NewValue!=null && false.Equals(args.NewValue) && args.OldValue!=null)
                {
                    panel.Loaded -= OnPanelLoaded;
                }
            }
        }

        /// <summary>
        /// A child's size change arrives here with the child's visual parent. Both the parent and
        /// the child must be FrameworkElements before the panel pass runs.
        /// </summary>
        private static void OnChildSizeChanged(object subElement, FrameworkElement frameworkElement)
        {
            if (frameworkElement == null)
                return;

            if (!(subElement is FrameworkElement))
                return;

            // Passing null args works because OnSizeChanged never reads them.
            OnSizeChanged(frameworkElement, null);
        }

        private static void OnSizeChanged(object sender, SizeChangedEventArgs args)
        {
            // A transform is only replaced when its scale differs, so the SizeChanged caused by the
            // new transforms leads to a pass that changes nothing.

            var panel = sender as Panel;
            if (panel == null)
            {
                return;
            }
            // A panel with no FrameworkElement children returns early, which also keeps Max from
            // throwing on an empty sequence.
            if (!panel.Children.OfType<FrameworkElement>().Any())
            {
                return;
            }
            var childMaxWidth = panel.Children.OfType<FrameworkElement>().Max(child => child.ActualWidth);

            var stretchByOverWidth = panel.GetValue(StretchByOverWidthProperty);
            if (stretchByOverWidth == null || (bool) stretchByOverWidth == false)
                return;
            // A 300-wide panel with a widest child of 400 gives 0.75, and every child is scaled by
            // 0.75. A 500-wide panel gives 1.25, and all children are reset to scale 1. A
            // zero-width widest child gives infinity or NaN, neither of which is below 1, so scale
            // 1 is used.
            var scaleFactor = panel.ActualWidth/childMaxWidth;
            if (scaleFactor<1)
            {
                panel.Children.OfType<FrameworkElement>().ForEach(child => SetScale(child, scaleFactor));
            }
            else
            {
                panel.Children.OfType<FrameworkElement>().ForEach(child => SetScale(child, 1));
            }
        }

        private static void SetScale(FrameworkElement child, double scale)
        {
            // Any LayoutTransform that is not a ScaleTransform, such as a rotation, is replaced by
            // the scale.
            var current = child.LayoutTransform as ScaleTransform;
            if (current == null || current.ScaleX != scale || current.ScaleY != scale)
            {
                child.LayoutTransform = new ScaleTransform(scale, scale);
            }
        }

        private static void OnPanelLoaded(object sender, RoutedEventArgs e)
        {
            RegistEvents((FrameworkElement) sender);
        }

        private static void OnPanelUnloaded(object sender, RoutedEventArgs e)
        {
            UnregistEvents((FrameworkElement) sender);
        }

        private static void OnChildElementSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The child's visual parent is taken as the panel; OnSizeChanged ignores it when it is
            // not a Panel.
            OnChildSizeChanged(sender, VisualTreeHelper.GetParent((DependencyObject) sender) as FrameworkElement);
        }

        private static void RegistEvents(FrameworkElement frameworkElement)
        {
            if (frameworkElement == null)
            {
                throw new ArgumentNullException("frameworkElement");
            }
            frameworkElement.SizeChanged += OnSizeChanged;
            frameworkElement.Unloaded += OnPanelUnloaded;
            // Only the visual children present at load are subscribed. Children added afterwards
            // are rescaled only when the panel itself or a subscribed child changes size.
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(frameworkElement); i++)
            {
                var childElement = VisualTreeHelper.GetChild(frameworkElement, i) as FrameworkElement;
                if (childElement != null)
                {
                    childElement.SizeChanged += OnChildElementSizeChanged;
                }
            }
        }

        private static void UnregistEvents(FrameworkElement frameworkElement)
        {
            if (frameworkElement == null)
            {
                throw new ArgumentNullException("frameworkElement");
            }
            frameworkElement.SizeChanged -= OnSizeChanged;
            frameworkElement.Unloaded -= OnPanelUnloaded;
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(frameworkElement); i++)
            {
                var childElement = VisualTreeHelper.GetChild(frameworkElement, i) as FrameworkElement;
                if (childElement != null)
                {
                    childElement.SizeChanged -= OnChildElementSizeChanged;
                }
            }
        }
    }
}
