/*
 * Exposes a Point dependency property that defaults to (0,0) and raises a static event each time
 * its CLR setter runs.
 */
namespace Cyravex.Windows
{
    using System;
    using System.Windows;

    public class PositionDependencyObject : DependencyObject
    {
        /// <summary>
        /// Because the event is static, changes on every instance reach the same subscribers, which
        /// receive the new point but not the sender.
        /// </summary>
        public static event Action<Point> PositionChanged;

        public static DependencyProperty PositionProperty = DependencyProperty.Register("Position", typeof(Point), typeof(PositionDependencyObject), new PropertyMetadata(new Point(0, 0)));

        public Point Position
        {
            get
            {
                return (Point)this.GetValue(PositionProperty);
            }

            set
            {
                this.SetValue(PositionProperty, value);

                if (PositionChanged != null)
                {
                    PositionChanged(value);
                }
            }
        }
    }
}
