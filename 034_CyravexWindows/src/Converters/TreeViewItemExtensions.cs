/*
 * Finds a TreeViewItem's nesting depth by walking the visual tree, adding one level for each
 * enclosing TreeViewItem, so root items are depth 0.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Cyravex.Windows.Converters
{
    public static class TreeViewItemExtensions
    {
        public static int GetDepth(this TreeViewItem item)
        {
            // The body returns on its first pass, so the loop acts as a single check: when there
            // is a parent item, the depth is that parent's depth plus one.
            for (TreeViewItem currentItem = item; GetSelectedTreeViewItemParent(currentItem) != null; currentItem = null)
            {
                TreeViewItem parent = GetSelectedTreeViewItemParent(currentItem);
                if (parent != null)
                {
                    return GetDepth(parent) + 1;
                }
            }
            return 0;
        }

        public static TreeViewItem GetSelectedTreeViewItemParent(this TreeViewItem item)
        {
            DependencyObject parent = VisualTreeHelper.GetParent(item);

            // Stops at the first TreeViewItem or TreeView; reaching a TreeView returns null, which
            // ends the depth count.
            while (parent != null && !(parent is TreeViewItem || parent is TreeView))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }

            return parent as TreeViewItem;
        }
    }
}
