/*
 * Arrow directions for a button, given distinct single-bit values 0x01 and 0x02.
 */
using System.Windows;
using System.Windows.Controls;
namespace Cyravex.Windows.Controls.Button
{
    public enum ArrowDirections
    {
        Left = 0x01,
        Right = 0x02
    }

}
