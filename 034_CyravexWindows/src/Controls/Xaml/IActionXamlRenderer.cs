/*
 * Describes a named renderer with context menu items and a settable area given by start point,
 * width and height.
 */
using Cyravex.Windows.Controls.ContextMenu;
using System.Collections.Generic;

namespace Cyravex.Windows.Controls.Xaml
{
    public interface IActionXamlRenderer
    {
        double AreaHeight { get; set; }
        double AreaWidth { get; set; }
        double AreaStartX { get; set; }
        double AreaStartY { get; set; }
        IList<ContextMenuItem> ContextMenuItems { get; }
        string Name { get; }
    }
}
