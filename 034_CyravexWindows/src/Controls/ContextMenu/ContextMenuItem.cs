using System.Collections.Generic;
using System.Windows.Input;

namespace Cyravex.Windows.Controls.ContextMenu
{
    /// <summary>
    /// One entry of a context menu, turned into a menu entry by MenuItemConverter. A null Text
    /// stands for a separator; SubItems, when set, become a nested submenu.
    /// </summary>
    public class ContextMenuItem
    {
        public string Text { get; set; }

        public object Icon { get; set; }

        /// <summary>
        /// Entries are enabled unless set otherwise.
        /// </summary>
        public bool IsEnabled { get; set; } = true;

        public ICommand ContextMenuItemCommand { get; set; }

        public IEnumerable<ContextMenuItem> SubItems { get; set; }
    }
}
