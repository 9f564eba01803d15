/*
 * Attached horizontal and vertical offsets that scroll a ScrollViewer to the given position
 * whenever the value changes. On any other element the value is stored but nothing scrolls.
 * Nothing here writes the viewer's actual offset back, so user scrolling leaves these values as
 * they were.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cyravex.Windows.Behaviors
{
    public class ScrollOffsetBehavior
    {
        public static readonly DependencyProperty HorizontalOffsetProperty =
            DependencyProperty.RegisterAttached("HorizontalOffset", typeof(double), typeof(ScrollOffsetBehavior),
                new PropertyMetadata(0d, OnHorizontalOffsetPropertyChanged));

        public static readonly DependencyProperty VerticalOffsetProperty =
            DependencyProperty.RegisterAttached("VerticalOffset", typeof(double), typeof(ScrollOffsetBehavior),
                new PropertyMetadata(0d, OnVerticalOffsetPropertyChanged));

        public static double GetHorizontalOffset(DependencyObject d)
        {
            return (double) d.GetValue(HorizontalOffsetProperty);
        }

        public static double GetVerticalOffset(DependencyObject d)
        {
            return (double) d.GetValue(VerticalOffsetProperty);
        }

        /// <summary>
        /// WPF calls this only when the value actually changes. Example: after setting 100 and then
        /// scrolling by hand, setting 100 again does not scroll back; the value must pass through a
        /// different number first. The default of 0 never triggers a callback by itself. The value
        /// read here is the one just set, the same as e.NewValue.
        /// </summary>
        private static void OnHorizontalOffsetPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is ScrollViewer scrollViewer))
                return;

            double horizontalOffset = GetHorizontalOffset(d);
            scrollViewer.ScrollToHorizontalOffset(horizontalOffset);
        }

        private static void OnVerticalOffsetPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is ScrollViewer scrollViewer))
                return;

            double verticalOffset = GetVerticalOffset(d);
            scrollViewer.ScrollToVerticalOffset(verticalOffset);
        }

        public static void SetHorizontalOffset(DependencyObject d, double value)
        {
            d.SetValue(HorizontalOffsetProperty, value);
        }

        public static void SetVerticalOffset(DependencyObject d, double value)
        {
            d.SetValue(VerticalOffsetProperty, value);
        }
    }
}
