/*
 * Exposes one device's group, id and name to a properties panel and keeps them in step with the
 * solution graph. Refresh swaps in another device only when the id differs. RefreshIfSameObject
 * either refreshes the shown device or calls OnDeleteMe when the device is no longer placed in the
 * active logical or physical view. Reset clears the device so that a later Refresh can bind a new
 * one.
 */
namespace Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.AdditionalInformation.Properties
{
    using Cyravex.Base.Prism.SelectionTool.Helper;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.SelectionTool.Product.NetworkConfigurator.Core;
    using System.Windows;

    public class DevicePropertiesViewModel : InformationBaseViewModel
    {
        #region fields
        private ConfiguratorCore _configuratorCore;
        private Device _device;
        #endregion

        #region constructors
        public DevicePropertiesViewModel(ConfiguratorCore configuratorCore, Device device) : base(configuratorCore, string.Empty)
        {
            _configuratorCore = configuratorCore;
            _device = device;
        }
        #endregion

        #region properties
        public string DeviceGroup
        {
            get
            {
                // The group is the device's parent node in the solution graph; a device without a
                // parent yields null instead of throwing.
                return _configuratorCore.SolutionGraph.GetParent(_device)?.Name;
            }
        }

        public string DeviceId => _device.Id;

        public string DeviceName
        {
            get
            {
                return _device.Name;
            }
            set
            {
                // Null, empty and whitespace-only input is ignored and the device keeps its old
                // name. Other input is stored trimmed, e.g. "  Switch A " becomes "Switch A".
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }

                string newValue = value.Trim();
                if (string.IsNullOrEmpty(newValue))
                {
                    return;
                }

                _device.Name = newValue;
                RaisePropertyChanged(() => DeviceName);
            }
        }
        #endregion

        #region methods
        /// <summary>
        /// Sets the properties view model to a new device.
        /// </summary>
        /// <param name="newObject">The new data object.</param>
        public override void Refresh(object newObject)
        {
            base.Refresh(newObject);
            // An object with the same id keeps the existing instance, and anything that is not a
            // Device leaves the field unchanged. Both notifications below still fire, so bindings
            // re-read group and name in every case.
            if (newObject is Device && (_device == null || ((Device)newObject).Id != _device.Id))
            {
                _device = newObject as Device;
            }
            RaisePropertyChanged(() => DeviceGroup);
            RaisePropertyChanged(() => DeviceName);
        }

        /// <summary>
        /// Refreshes the properties, if the underlying data has changed.
        /// </summary>
        /// <param name="newObject">The new identifiable.</param>
        public override void RefreshIfSameObject(object newObject)
        {
            var newDevice = newObject as Device;
            if (null == newDevice)
            {
                return;
            }
            if (DeviceId == newDevice.Id)
            {
                // Placement is checked only for the configurator type that is currently active, so
                // a device placed only in the other view counts as not placed here.
                var placedInLogic = _configuratorCore.CurrentConfiguratorType == ConfiguratorTypes.Logical && newDevice.LogicalNetworkProperties.IsPlaced;
                var placedInPhysic = _configuratorCore.CurrentConfiguratorType == ConfiguratorTypes.Physical && newDevice.PhysicalNetworkProperties.IsPlaced;
                // Elements that have been removed should not shown in a detail view
                // An element is "removed" if no geometry information is present.
                if (placedInLogic || placedInPhysic)
                {
                    Refresh(newDevice);
                    return;
                }
                OnDeleteMe();
            }
        }

        /// <summary>
        /// Resets this instance.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            _device = null;
        }
        #endregion
    }
}
