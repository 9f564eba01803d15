/*
 * Node of a migration tree view: Parent and Children link nodes in both directions, and every
 * property, including these links, can be set.
 */
using System.Collections.Generic;

namespace Cyravex.Business.SelectionTool.Migration.Model
{
    public interface IMigrationTreeViewItem
    {
        List<IMigrationTreeViewItem> Children { get; set; }
        IMigrationTreeViewItem Parent { get; set; }

        string DeviceTypeName { get; set; }
        string Id { get; set; }
        bool IsExpanded { get; set; }
        bool IsChecked { get; set; }
        bool IsDevice { get; set; }
        string Name { get; set; }
    }
}
