using System.Windows;

namespace Cyravex.Windows.Controls.Button
{
    /// <summary>
    /// A button drawn by its own theme style.
    /// </summary>
    public class IconButton : System.Windows.Controls.Button
    {
        static IconButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(IconButton), new FrameworkPropertyMetadata(typeof(IconButton)));
        }
    }
}
