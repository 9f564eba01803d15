/*
 * IconButton subclass whose static constructor makes it look up its default style under its own
 * type.
 */
using System.Windows;
using Cyravex.Windows.Controls.Button;

namespace Cyravex.Windows.Controls.ItemsControl
{
    public class BarItem : IconButton
    {
        static BarItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(BarItem), new FrameworkPropertyMetadata(typeof(BarItem)));
        }
    }
}
