using System.Windows;

namespace Cyravex.Windows.Controls.Button
{
    /// <summary>
    /// A button drawn by its own theme style, which shows the icon named by <see cref="Icons"/>.
    /// </summary>
    public class IconButton : System.Windows.Controls.Button
    {
        public static readonly DependencyProperty IconsProperty = DependencyProperty.Register(
            "Icons", typeof(string), typeof(IconButton), new PropertyMetadata(null));

        public static readonly DependencyProperty IconRotateTransformProperty = DependencyProperty.Register(
            "IconRotateTransform", typeof(double), typeof(IconButton), new PropertyMetadata(0d));

        public static readonly DependencyProperty SmallIconVisibleProperty = DependencyProperty.Register(
            "SmallIconVisible", typeof(bool), typeof(IconButton), new PropertyMetadata(true));

        static IconButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(IconButton), new FrameworkPropertyMetadata(typeof(IconButton)));
        }

        /// <summary>
        /// Gets or sets the resource key of the icon.
        /// </summary>
        public string Icons
        {
            get { return (string)GetValue(IconsProperty); }
            set { SetValue(IconsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the angle, in degrees, the icon is turned by.
        /// </summary>
        public double IconRotateTransform
        {
            get { return (double)GetValue(IconRotateTransformProperty); }
            set { SetValue(IconRotateTransformProperty, value); }
        }

        /// <summary>
        /// Gets or sets whether the small icon is shown beside the main one.
        /// </summary>
        public bool SmallIconVisible
        {
            get { return (bool)GetValue(SmallIconVisibleProperty); }
            set { SetValue(SmallIconVisibleProperty, value); }
        }
    }
}
