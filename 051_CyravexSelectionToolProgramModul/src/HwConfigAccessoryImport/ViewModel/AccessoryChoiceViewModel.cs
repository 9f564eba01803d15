/*
 * Pairs a device type with its property-grid settings. Each grid item's value is copied into the
 * container's key-value properties under that item's setting name whenever the item changes.
 */
using Cyravex.Windows.Controls.PropertyGrid;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Program.Modules.HwConfigAccessoryImport.ViewModel
{
    public class AccessoryChoiceViewModel : ViewModelBase
    {
        public AccessoryChoiceViewModel(string deviceType, PropertyGridKeyValueContainerNotificationObject settings)
        {
            Settings = settings;
            DeviceType = deviceType;
            // Each edited setting reaches the container under its setting name; the import reads the container.
            foreach (var item in settings.PropertyGridItems)
            {
                // Each lambda captures its own loop item, because foreach variables are per
                // iteration, so every edit is written under the matching setting name.
                item.PropertyChanged += (sender, e) => settings.KeyValueContainer.Properties[item.SettingName] = item.CurrentValue;
            }
        }

        public string DeviceType { get; private set; }

        public PropertyGridKeyValueContainerNotificationObject Settings { get; private set; }
    }
}
