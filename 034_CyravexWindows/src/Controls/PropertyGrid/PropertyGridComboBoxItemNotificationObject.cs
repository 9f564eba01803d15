using System.Collections.ObjectModel;
using System.Linq;
using Cyravex.PropertyGrid;

namespace Cyravex.Windows.Controls.PropertyGrid
{
    /// <summary>
    ///     Model for more sophisticated display of the liste values for property grid items of to the
    ///     type <see cref="PropertyGridComboBoxItem" />
    /// </summary>
    public class PropertyGridComboBoxItemNotificationObject : PropertyGridItemNotificationObject
    {
        /// <summary>
        /// Name passed in change notifications and bindings for PossibleValues; it must match the
        /// property name exactly.
        /// </summary>
        public const string ValuePossibleValues = "PossibleValues";
        /// <summary>
        ///     Creates a new instance of <see cref="PropertyGridComboBoxItemNotificationObject" />
        /// </summary>
        /// <param name="propertyGridItem">item object with all data</param>
        public PropertyGridComboBoxItemNotificationObject(PropertyGridComboBoxItem propertyGridItem)
            : base(propertyGridItem)
        {
            // Each key/value pair becomes its own row model, built once at construction; later
            // changes to the source item's list are not reflected here.
            PossibleValues =
                new ObservableCollection<PossibleValueItemNotificationObject>(
                    propertyGridItem.PossibleValues.Select(
                        p => new PossibleValueItemNotificationObject(p.Key, p.Value)));
        }

        /// <summary>
        /// Replacing this collection raises no change notification, so a bound view keeps showing
        /// the old one.
        /// </summary>
        public ObservableCollection<PossibleValueItemNotificationObject> PossibleValues { get; set; }
    }
}
