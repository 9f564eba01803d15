/*
 * Adapts a property grid item to ILimitItemData by wrapping it once, through a factory, in a
 * notification object and forwarding read-only values from that wrapper. The runtime subtype the
 * factory returns decides the item's shape: a combo-box wrapper makes HasPossibleValues true and
 * exposes its choices, and a data-grid wrapper makes IsTable true. Other wrapper types report
 * neither and yield no possible values.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Windows.Controls.PropertyGrid;

namespace Cyravex.Base.Prism.SelectionTool.Services
{
    /// <summary>
    /// Implements the <see cref="ILimitItemData" /> interface
    /// based on a <see cref="PropertyGridItemNotificationObject" />
    /// </summary>
    public class LimitItemData : ILimitItemData
    {
        /// <summary>
        /// Created once in the constructor and never replaced, so every property reads from the
        /// same wrapper instance.
        /// </summary>
        private readonly PropertyGridItemNotificationObject _propertyGridItem;

        /// <summary>
        /// Creates a new instance of the <see cref="LimitItemData" /> class
        /// from the <paramref name="propertyGridItem" />
        /// </summary>
        /// <param name="propertyGridItem"></param>
        public LimitItemData(PropertyGrid.PropertyGridItem propertyGridItem)
        {
            // The factory picks the wrapper subtype here, and the type tests in HasPossibleValues
            // and IsTable depend entirely on that choice.
            _propertyGridItem = PropertyGridItemNotificationObjectFactory.CreatePropertyGridItem(propertyGridItem);
        }

        /// <inheritdoc />
        public bool Expand => _propertyGridItem.Expand;

        /// <inheritdoc />
        public string Description => _propertyGridItem.Description;

        /// <inheritdoc />
        public bool HasPossibleValues => _propertyGridItem is PropertyGridComboBoxItemNotificationObject;

        /// <inheritdoc />
        public bool IsTable => _propertyGridItem is PropertyGridDataGridItemNotificationObject;

        /// <inheritdoc />
        public IEnumerable<KeyValuePair<string, object>> PossibleValues
        {
            get
            {
                // This guard keeps the cast below from throwing for non-combo items, which get an
                // empty sequence rather than null.
                if (!HasPossibleValues)
                    return Enumerable.Empty<KeyValuePair<string, object>>();

                var comboNotificationObj    = (PropertyGridComboBoxItemNotificationObject)_propertyGridItem;
                // The Select is lazy, so each enumeration re-reads the combo wrapper's current
                // PossibleValues and builds new string/object pairs from each entry's Key and
                // Value.
                IEnumerable<KeyValuePair<string, object>> retVal =
                    comboNotificationObj.PossibleValues.Select(pv =>
                                                               {
                                                                       return new KeyValuePair<string, object>(
                                                                                                               pv.Key,
                                                                                                               pv.Value);
                                                                   });
                return retVal;
            }
        }

        /// <inheritdoc />
        public string SettingName => _propertyGridItem.SettingName;

        /// <inheritdoc />
        public string Topic => _propertyGridItem.Topic;
    }
}
