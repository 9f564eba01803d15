/*
 * Backs the properties panel of a Dc24Volt power supply device: article number, device type,
 * redundancy module, error status, info text and a grid of consumption data.
 * LoadPersistentProperties recomputes all of these from the device and the solution graph. It runs
 * from the constructor and from every Refresh, while ObjectChanged events of the bound device
 * rerun only the error and redundancy parts. The view model listens to ObjectChanged of one device
 * at a time and moves that subscription whenever Refresh binds a different device.
 * ConnectConsumersCommand attaches unconnected Dc24Volt interfaces found anywhere in the graph to
 * the power supply's network.
 */
namespace Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.AdditionalInformation.Properties
{
    using Cyravex.Base.Prism.SelectionTool.Commands.Business;
    using Cyravex.Base.Prism.SelectionTool.Helper;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Business.SelectionTool.Model.Helper;
    using Cyravex.Business.SelectionTool.Model.Network;
    using Cyravex.Business.SelectionTool.Specific.Dc24Volt;
    using Cyravex.Collections.Generic;
    using Cyravex.ComponentModel;
    using Cyravex.Graph;
    using Cyravex.SelectionTool.Product.NetworkConfigurator.Core;
    using Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.AdditionalInformation.Popups;
    using Microsoft.Practices.Prism.Commands;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;

    public class PowerSupplyPropertiesViewModel : InformationBaseViewModel
    {
        #region fields
        private PowerSupplyDataGridViewModel _consumptionData;
        private Device _device;
        private string _deviceType;
        private string _errorStatus;
        private string _errorText;
        private bool _hasAutoRedundancy;
        private string _infoText;
        private string _powerSupplyMlfb;
        private int _redundancyModuleCount;
        private string _redundancyModuleMlfb;
        private bool _showInfoText;
        #endregion

        #region constructors
        public PowerSupplyPropertiesViewModel(ConfiguratorCore configuratorCore, Device device) : base(configuratorCore, string.Empty)
        {
            _device = device;
            // The handler stays attached until Refresh switches to another device or Reset runs.
            _device.ObjectChanged += OnDeviceChanged;

            EditCommand = new DelegateCommand(OnEditCommandExecute);
            ConnectConsumersCommand = new DelegateCommand<ConnectModes?>(OnConnectConsumersCommandExecute,
                                                                         OnConnectConsumersCommandCanExecute);

            // Fills every displayed value once, so the panel is populated before the first
            // Refresh.
            LoadPersistentProperties();
        }
        #endregion

        #region properties
        public DelegateCommand<ConnectModes?> ConnectConsumersCommand { get; }

        public PowerSupplyDataGridViewModel ConsumptionData
        {
            get
            {
                return _consumptionData;
            }
            set
            {
                _consumptionData = value;
                RaisePropertyChanged(() => ConsumptionData);
            }
        }

        public string DeviceName
        {
            get
            {
                return _device.Name;
            }
            set
            {
                // The name is stored as given, without trimming; only a value made entirely of
                // whitespace is rejected.
                if (value == _device.Name)
                {
                    return;
                }
                if (value.Trim() == string.Empty)
                {
                    return;
                }
                _device.Name = value;
                RaisePropertyChanged(() => DeviceName);
            }
        }

        public string DeviceType
        {
            get
            {
                return _deviceType;
            }
            set
            {
                if (value == _deviceType)
                {
                    return;
                }
                _deviceType = value;
                RaisePropertyChanged(() => DeviceType);
            }
        }

        public DelegateCommand EditCommand { get; private set; }

        public string ErrorStatus
        {
            get
            {
                return _errorStatus;
            }
            set
            {
                if (value.EqualsAllowNull(_errorStatus))
                {
                    return;
                }
                _errorStatus = value;
                RaisePropertyChanged(() => ErrorStatus);
            }
        }

        public string ErrorText
        {
            get
            {
                return _errorText;
            }
            set
            {
                if (value.EqualsAllowNull(_errorText))
                {
                    return;
                }
                _errorText = value;
                RaisePropertyChanged(() => ErrorText);
            }
        }

        public bool HasAutoRedundancy
        {
            get
            {
                return _hasAutoRedundancy;
            }
            set
            {
                if (value == _hasAutoRedundancy)
                {
                    return;
                }
                _hasAutoRedundancy = value;
                RaisePropertyChanged(() => HasAutoRedundancy);
            }
        }

        public string InfoText
        {
            get
            {
                return _infoText;
            }
            set
            {
                if (value == _infoText)
                {
                    return;
                }
                _infoText = value;
                RaisePropertyChanged(() => InfoText);
            }
        }

        public string PowerSupplyMlfb
        {
            get
            {
                return _powerSupplyMlfb;
            }
            set
            {
                if (_powerSupplyMlfb == value)
                {
                    return;
                }
                _powerSupplyMlfb = value;
                RaisePropertyChanged(() => PowerSupplyMlfb);
            }
        }

        public int RedundancyModuleCount
        {
            get
            {
                return _redundancyModuleCount;
            }
            // Private setter: the value is derived in UpdateRedundance and cannot be edited from
            // the view.
            private set
            {
                if (value == _redundancyModuleCount)
                {
                    return;
                }
                _redundancyModuleCount = value;
                RaisePropertyChanged(() => RedundancyModuleCount);
            }
        }

        public string RedundancyModuleMlfb
        {
            get
            {
                return _redundancyModuleMlfb;
            }
            private set
            {
                if (value == _redundancyModuleMlfb)
                {
                    return;
                }
                _redundancyModuleMlfb = value;
                RaisePropertyChanged(() => RedundancyModuleMlfb);
            }
        }

        public bool ShowInfoText
        {
            get
            {
                return _showInfoText;
            }
            set
            {
                if (value == _showInfoText)
                {
                    return;
                }
                _showInfoText = value;
                RaisePropertyChanged(() => ShowInfoText);
            }
        }
        #endregion

        #region methods
        /// <summary>
        /// Decides whether an interface may be offered as a consumer for the given mode. Example:
        /// an unconnected interface of type "Dc24Volt2L" passes for All or Dc24Volt2L but fails for
        /// Dc24Volt1L.
        /// </summary>
        private bool CanBeConnected(NetworkInterface networkInterface, ConnectModes mode)
        {
            if (networkInterface.NetworkType != "Dc24Volt")
            {
                return false;
            }
            var network = NetworkHelper.GetNetwork(ConfiguratorCore.SolutionGraph, networkInterface);
            // An interface that already belongs to a network is skipped, so only interfaces with
            // no network yet are gathered.
            if (null != network)
            {
                return false;
            }
            var interfaceType = networkInterface.GetProperty("Dc24VoltInterfaceType")?.ToString();
            if (interfaceType == "Dc24Volt1L")
            {
                if ((ConnectModes.All == mode) || (ConnectModes.Dc24Volt1L == mode))
                {
                    return true;
                }
            }
            return (interfaceType == "Dc24Volt2L") && ((ConnectModes.All == mode) || (ConnectModes.Dc24Volt2L == mode));
        }

        private NetworkInterface GetDc24VoltNetworkInterface()
        {
            if (null == _device)
            {
                return null;
            }
            // Takes the device's first Dc24Volt interface. A missing device or a missing interface
            // yields null, which disables the connect command.
            return NetworkHelper.GetNetworkInterfaces(ConfiguratorCore.SolutionGraph, _device).FirstOrDefault(ni => ni.NetworkType == "Dc24Volt");
        }

        private bool GetPersistentHasAutoRedundancy()
        {
            // The flag is persisted as a string. Null or empty means false, "True" or "true" means
            // true, and any other text makes Boolean.Parse throw a FormatException.
            var stringProperty = _device?.GetProperty("HasAutoRedundancy") as string;

            return !String.IsNullOrEmpty(stringProperty) && Boolean.Parse(stringProperty);
        }

        public void LoadPersistentProperties()
        {
            // The calculation result is wrapped in a grid view model that formats it with the
            // current UI culture.
            var consumptionData = Dc24VoltUpdatePsPropertiesHelper.CalculateConsumptionData(ConfiguratorCore.Dc24VoltCalculationService, ConfiguratorCore.SolutionGraph, _device);
            ConsumptionData = new PowerSupplyDataGridViewModel(ConfiguratorCore.LocaleAppComponent.CurrentCulture, consumptionData);

            UpdateSelectedPowerSupply();
            UpdateRedundance();
            UpdateErrorStatus();
            UpdateInfoText();
        }

        private bool OnConnectConsumersCommandCanExecute(ConnectModes? mode)
        {
            if (!mode.HasValue)
            {
                return false;
            }
            if (null == GetDc24VoltNetworkInterface())
            {
                return false;
            }
            // Scans every network interface in the whole graph. The command is enabled as soon as
            // one of them matches the mode.
            return ConfiguratorCore.SolutionGraph.GetIdentifiables<NetworkInterface>().Any(ni => CanBeConnected(ni, mode.Value));
        }

        private void OnConnectConsumersCommandExecute(ConnectModes? mode)
        {
            // The check is repeated here because Execute can be invoked without the UI having
            // consulted CanExecute first.
            if (!OnConnectConsumersCommandCanExecute(mode))
            {
                return;
            }
            if (!mode.HasValue)
            {
                return;
            }
            var psNetworkInterface = GetDc24VoltNetworkInterface();
            if (null == psNetworkInterface)
            {
                return;
            }

            // If the power supply interface is not on a network yet, this is null and is passed to
            // the command as is.
            var network = NetworkHelper.GetNetwork(ConfiguratorCore.SolutionGraph, psNetworkInterface);
            var consumerNetworkInterfaces = ConfiguratorCore.SolutionGraph.GetIdentifiables<NetworkInterface>().Where(ni => CanBeConnected(ni, mode.Value));

            var connectCommand = new ConnectNetworkInterfacesCommand { Network = network};
            connectCommand.NetworkInterfaces.AddRange(consumerNetworkInterfaces);
            // The power supply's own interface is added after all consumer interfaces.
            connectCommand.NetworkInterfaces.Add(psNetworkInterface);

            connectCommand.Execute(null);
        }

        /// <summary>
        /// Called when the selected device (changed).
        /// </summary>
        private void OnDeviceChanged(object sender, ObjectChangedEventArgs e)
        {
            // Only error status and redundancy are recomputed on device changes. Consumption data,
            // article number and info text stay as they are until the next Refresh.
            UpdateErrorStatus();
            UpdateRedundance();
        }

        /// <summary>
        /// Called when the user clicked the edit button.
        /// </summary>
        private void OnEditCommandExecute()
        {
            ConfiguratorLayoutHelper.RaiseOpenInfoPopup(new PowerSupplyPopupViewModel(ConfiguratorCore, _device));
        }

        /// <summary>
        /// Sets the properties view model to a new device.
        /// </summary>
        /// <param name="newObject">
        /// The new selected device.
        /// </param>
        public override void Refresh(object newObject)
        {
            base.Refresh(newObject);

            var newDevice = newObject as Device;
            // When a different device is bound, the event handler is moved from the old device to
            // the new one so that only the shown device drives updates.
            if (null != newDevice && (null == _device || newDevice.Id != _device.Id))
            {
                if (null != _device)
                {
                    _device.ObjectChanged -= OnDeviceChanged;
                }
                _device = newDevice;
                _device.ObjectChanged += OnDeviceChanged;
            }
            // Reloads everything even when the same device is refreshed, because its consumption
            // or network data may have changed.
            LoadPersistentProperties();
            RaisePropertyChanged(() => DeviceName);
            ConnectConsumersCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Refreshes the properties, if the underlying data has changed.
        /// </summary>
        /// <param name="newObject">
        /// The new identifiable.
        /// </param>
        public override void RefreshIfSameObject(object newObject)
        {
            // Raised before any type or id check, because a change to any object in the graph can
            // alter which interfaces are connectable.
            ConnectConsumersCommand.RaiseCanExecuteChanged();
            var newDevice = newObject as Device;
            if (null == newDevice)
            {
                return;
            }
            // A change to another device that shares a network with the shown power supply, such
            // as a consumer being added, is treated as a change of this power supply. That way its
            // consumption data gets recalculated.
            if (newDevice.Id != _device.Id
                && NetworkHelper.GetNetworks(ConfiguratorCore.SolutionGraph, newDevice).Any(network => NetworkHelper.GetConnectedDevices(ConfiguratorCore.SolutionGraph, network).Contains(_device)))
            {
                newDevice = _device;
            }
            if (newDevice.Id == _device.Id)
            {
                // Whether the power supply stays shown depends only on its Dc24Volt placement;
                // when it is not placed, OnDeleteMe is called instead of refreshing.
                if (newDevice.Dc24VoltProperties.IsPlaced)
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
            _device.ObjectChanged -= OnDeviceChanged;
            // After Reset, the Update methods would dereference null until Refresh sets a new
            // device.
            _device = null;
        }

        private void UpdateErrorStatus()
        {
            ErrorStatus = _device.GetProperty("Dc24VoltNetworkErrorStatus") as string;
            ErrorText = Dc24VoltNetworkHelper.GetDc24VoltNetworkErrorText(_device);
        }

        private void UpdateInfoText()
        {
            // Only one specific device type id gets an info text; every other type gets an empty
            // string, which hides the text through ShowInfoText.
            InfoText = _device.DeviceTypeId == "SitopPsu8600" ? TextProvider.GetText("SitopPsu8600.IntoText") : String.Empty;
            ShowInfoText = !String.IsNullOrEmpty(InfoText);
        }

        private void UpdateRedundance()
        {
            HasAutoRedundancy = GetPersistentHasAutoRedundancy();

            // When there is no auto redundancy, or no redundancy module is found below, the
            // previous module article number and count are left as they were.
            if (!HasAutoRedundancy)
            {
                return;
            }

            // Picks the first accessory of the device that Dc24VoltNetworkHelper classifies as a
            // redundancy module.
            var redundancyModule = DeviceHelper.GetArticles<Accessory>(ConfiguratorCore.SolutionGraph, _device, false).FirstOrDefault(Dc24VoltNetworkHelper.IsRedundancyModule);
            if (null == redundancyModule)
            {
                return;
            }

            RedundancyModuleMlfb = redundancyModule.Mlfb;
            // The shown count is the article's proposed order quantity.
            RedundancyModuleCount = redundancyModule.ProposedOrderQuantity;
        }

        private void UpdateSelectedPowerSupply()
        {
            if (ConfiguratorCore == null || null == _device)
            {
                return;
            }

            var powerSupply = Dc24VoltNetworkHelper.GetPowerSupplyArticle(_device, ConfiguratorCore.SolutionGraph);
            // If no power supply article is found, the previously shown article number is kept,
            // while the device type is still updated.
            if (null != powerSupply)
            {
                PowerSupplyMlfb = powerSupply.Mlfb;
            }
            
            DeviceType = _device.DeviceTypeId;
        }
        #endregion
    }
}
