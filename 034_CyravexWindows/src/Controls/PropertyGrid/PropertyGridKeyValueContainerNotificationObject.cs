using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cyravex.Collections.Generic;

namespace Cyravex.Windows.Controls.PropertyGrid {

    /// <summary>
    /// Notification object for key value containers with property grid
    /// </summary>
    public class PropertyGridKeyValueContainerNotificationObject : NotificationObject {
        
        /// <summary>
        /// Field for <see cref="IKeyValueContainer{TKey,TValue}"/>.
        /// </summary>
        private IKeyValueContainer<string, object> _keyValueContainer;
        /// <summary>
        /// Observable collection for property grid items
        /// </summary>
        private readonly ObservableCollection<PropertyGridItemNotificationObject> _propertyGridItems = new ObservableCollection<PropertyGridItemNotificationObject>();

        /// <summary>
        /// <see cref="IKeyValueContainer{TKey,TValue}"/>.
        /// </summary>
        public IKeyValueContainer<string, object> KeyValueContainer {
            // Reads return the stored reference; the container is never copied or inspected here.
            get { return _keyValueContainer; }
            set {
                // Equals compares by the container's own equality, so re-assigning the same
                // instance raises no notification.
                if (Equals(_keyValueContainer, value))
                    return;

                _keyValueContainer = value;
                OnPropertyChanged("KeyValueContainer");
            }
        }

        /// <summary>
        /// Collection of properties that shall be displayed in property grid
        /// </summary>
        public IEnumerable<PropertyGridItemNotificationObject> PropertyGridItems {
            // The same collection instance is always returned, so bindings to it survive later
            // assignments.
            get { return _propertyGridItems; }
            set {
                // if new value is empty, clear items
                if (value == null) {
                    // Null empties the list but still raises a change notification below.
                    _propertyGridItems.Clear();
                }
                else {
                    // if new list has same items, do nothing
                    if (_propertyGridItems.SequenceEqual(value))
                        return;

                    // clear old items and add new. This shall keep the ui
                    _propertyGridItems.Clear();
                    // The items are copied into the existing collection, so later changes to the
                    // passed sequence are not seen here.
                    _propertyGridItems.AddRange(value);
                }
                // Raised after any clear or refill, even though the collection itself already
                // signalled each change.
                OnPropertyChanged("PropertyGridItems");
            }
        }
        
    }
}
