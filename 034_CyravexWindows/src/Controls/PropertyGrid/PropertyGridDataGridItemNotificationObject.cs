using System.Data;
using Cyravex.PropertyGrid;

namespace Cyravex.Windows.Controls.PropertyGrid
{
    /// <summary>
    ///     Model for more sophisticated display of the datatable values for property grid items of to the
    ///     type <see cref="PropertyGridDataGridItem" />
    /// </summary>
    public class PropertyGridDataGridItemNotificationObject : PropertyGridItemNotificationObject
    {
        /// <summary>
        /// Binding name for ValueTable; it must stay equal to the property name.
        /// </summary>
        public const string ValueValueTable = "ValueTable";
        /// <summary>
        ///     Creates a new instance of <see cref="PropertyGridDataGridItemNotificationObject" />
        /// </summary>
        /// <param name="propertyGridItem">item object with all data</param>
        public PropertyGridDataGridItemNotificationObject(PropertyGridDataGridItem propertyGridItem)
            : base(propertyGridItem)
        {
            // Holds the same table object as the source item, so edits made through the grid
            // change the source item's table too.
            ValueTable = propertyGridItem.ValueTable;
        }

        /// <summary>
        /// Setting a new table raises no change notification.
        /// </summary>
        public DataTable ValueTable { get; set; }
    }
}
