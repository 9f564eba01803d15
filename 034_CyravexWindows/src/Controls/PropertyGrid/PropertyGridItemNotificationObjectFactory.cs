using Cyravex.PropertyGrid;

namespace Cyravex.Windows.Controls.PropertyGrid
{
    /// <summary>
    ///     Wraps a property grid item into the notification object made for its kind of item
    /// </summary>
    public static class PropertyGridItemNotificationObjectFactory
    {
        /// <summary>
        ///     Creates the notification object that displays the given item
        /// </summary>
        /// <param name="propertyGridItem">item object with all data</param>
        public static PropertyGridItemNotificationObject CreatePropertyGridItem(PropertyGridItem propertyGridItem)
        {
            if (propertyGridItem is PropertyGridComboBoxItem)
            {
                return new PropertyGridComboBoxItemNotificationObject((PropertyGridComboBoxItem) propertyGridItem);
            }
            if (propertyGridItem is PropertyGridDataGridItem)
            {
                return new PropertyGridDataGridItemNotificationObject((PropertyGridDataGridItem) propertyGridItem);
            }
            if (propertyGridItem is PropertyGridNumericUpDownItem)
            {
                return new PropertyGridNumericUpDownItemNotificationObject((PropertyGridNumericUpDownItem) propertyGridItem);
            }
            if (propertyGridItem is PropertyGridTextWithHyperLinkItem)
            {
                return new PropertyGridTextWithHyperLinkItemNotificationObject((PropertyGridTextWithHyperLinkItem) propertyGridItem);
            }
            if (propertyGridItem is PropertyGridHeader)
            {
                return new PropertyGridHeaderNotificationObject(propertyGridItem);
            }

            return new PropertyGridItemNotificationObject(propertyGridItem);
        }
    }
}
