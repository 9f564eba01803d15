using Cyravex.PropertyGrid;

namespace Cyravex.Windows.Controls.PropertyGrid
{
    /// <summary>
    ///     Model for the display of a header
    /// </summary>
    public class PropertyGridHeaderNotificationObject : PropertyGridItemNotificationObject
    {
        /// <summary>
        ///     Creates a new instance of <see cref="PropertyGridHeaderNotificationObject" />
        /// </summary>
        /// <param name="propertyGridItem">item object with all data</param>
        public PropertyGridHeaderNotificationObject(PropertyGridItem propertyGridItem)
            : base(propertyGridItem)
        {
        }
    }
}
