#region Using Directives

using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.SelectionTool.Product.NetworkConfigurator.Core;
using Microsoft.Practices.Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using DeviceTypes = Cyravex.Business.SelectionTool.Model.DeviceTypes;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleChooser.ViewModels;
using Cyravex.Windows.Prism;
using Cyravex.Business.SelectionTool.Specific.Dc24Volt;

#endregion

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.AdditionalInformation.Popups
{
    /// <summary>
    /// The viewmodel of the content in the power supply popup.
    /// </summary>
    /// <seealso cref="Cyravex.Windows.Prism.ViewModelBase" />
    public class PowerSupplyPopupContentViewModel: ViewModelBase
    {
        #region Private consts
        private const string NoSufficientPowerSupply= "NetworkViewer.Dc24Volt.NoSufficientPowerSupply";
        private const string RedundancyModuleWillBeRemoved = "NetworkViewer.Dc24Volt.RedundancyModuleWillBeRemoved";
        #endregion

        #region Private Fields.

        /// <summary>
        /// List of all information about available power supplies.
        /// </summary>
        private readonly List<PowerSupplyData> _allPowerSupplyDatas;
        /// <summary>
        /// The configurator core for all device and service things.
        /// </summary>
        private readonly ConfiguratorCore _configuratorCore;

        /// <summary>
        /// Backing field for the
        /// <see cref="CanChangePowerSupply"/>.
        /// </summary>
        private bool _canChangePowerSupply;

        /// <summary>
        /// Backing field for
        /// <see cref="ConcurrencyFactor" />.
        /// </summary>
        private int _concurrencyFactor;
        /// <summary>
        /// Backing field for
        /// <see cref="ConsumptionData"/>.
        /// </summary>
        private PowerSupplyDataGridViewModel _consumptionData;
        /// <summary>
        /// Backing field for
        /// <see cref="DeviceName"/>.
        /// </summary>
        private string _deviceName;
        /// <summary>
        /// The flat power supplies already in the catalog.
        /// </summary>
        private IEnumerable<PowerSupplyData> _flatPowerSupplies = Enumerable.Empty<PowerSupplyData>();
		
        /// <summary>
        /// Backing field for
        /// <see cref="ErrorStatus"/>.
        /// </summary>
        private string _errorStatus;
        /// <summary>
        /// Backing field for
        /// <see cref="ErrorText"/>.
        /// </summary>
        private string _errorText;
        /// <summary>
        /// Backing field for
        /// <see cref="HasAutoRedundancy"/>.
        /// </summary>
        private bool _hasAutoRedundancy;
        /// <summary>
        /// Does the devicename only contains the default name of the device type?
        /// </summary>
        private bool _hasDefaultDeviceName;
        /// <summary>
        /// Backing field for
        /// <see cref="IsRedundancyEnabled"/>
        /// </summary>
        private bool _isRedundancyEnabled;
        /// <summary>
        /// Backing field for
        /// <see cref="LoadCurrentReserve"/>.
        /// </summary>
        private double _loadCurrentReserve;
        /// <summary>
        /// Backing field for
        /// <see cref="RedundancyModuleCount"/>.
        /// </summary>
        private int _redundancyModuleCount;
        /// <summary>
        /// Backing field for
        /// <see cref="RedundancyModuleMlfb"/>.
        /// </summary>
        private string _redundancyModuleMlfb;
        /// <summary>
        /// Backing field for
        /// <see cref="SelectedDeviceType" />.
        /// </summary>
        private string _selectedDeviceType;
        /// <summary>
        /// Backing field for
        /// <see cref="SelectedInputVoltageType" />.
        /// </summary>
        private string _selectedInputVoltageType;
        /// <summary>
        /// Backing field for
        /// <see cref="SelectedPowerSupply" />.
        /// </summary>
        private PowerSupplyData _selectedPowerSupply;
        /// <summary>
        /// Is this viewmodel currently updating itself?
        /// </summary>
        private bool _updating;
		
        #endregion


        #region Initialization

        /// <summary>
        /// The <see cref="PowerSupplyPopupContentViewModel" />.
        /// </summary>
        /// <param name="configuratorCore">The configurator core for all device and service things.</param>
        /// <param name="device">The device.</param>
        public PowerSupplyPopupContentViewModel(ConfiguratorCore configuratorCore, Device device)
        {
            _configuratorCore = configuratorCore;

            Device = device;

            _allPowerSupplyDatas = Dc24VoltUpdatePsPropertiesHelper.GetAllConcretePowerSupplyData().ToList();

            SelectCommand = new DelegateCommand<CatalogItemViewModelBase>(SelectCommandExecute);

            RefreshInternal();
        }

        #endregion // Constructor

        #region Properties

        /// <summary>
        /// The devicetypes available for the selected data.
        /// </summary>
        public ObservableCollection<string> AvailableDeviceTypes { get; } = new ObservableCollection<string>();

        /// <summary>
        /// The catalog containing all power supply groupings.
        /// </summary>
        public ObservableCollection<CatalogItemViewModelBase> Catalog { get; } =
            new ObservableCollection<CatalogItemViewModelBase>();

        /// <summary>
        /// Can this voltage tpye of power supply be changed in the backend?
        /// </summary>
        public bool CanChangePowerSupply
        {
            get { return _canChangePowerSupply; }
            set
            {
                if (value == _canChangePowerSupply)
                    return;

                _canChangePowerSupply = value;
                RaisePropertyChanged(() => CanChangePowerSupply);
            }
        }
        
        /// <summary>
        /// The concurrency factor.
        /// </summary>
        public int ConcurrencyFactor
        {
            get => _concurrencyFactor;
            set
            {
                if (value == _concurrencyFactor)
                {
                    return;
                }

                _concurrencyFactor = value;
                // Keeps the string form for the combobox. The SelectedConcurrencyFactor getter
                // always derives from this int.
                SelectedConcurrencyFactor = Dc24VoltUpdatePsPropertiesHelper.ConcurrencyIntToString(value);
                RaisePropertyChanged(() => ConcurrencyFactor);
            }
        }

        /// <summary>
        /// Source of the concurrency factor.
        /// </summary>
        public List<string> ConcurrencyFactorSourceList
        {
            get =>
                Dc24VoltUpdatePsPropertiesHelper.GetAllConcurrencyFactors(true).ToList();
        }

        /// <summary>
        /// The datagrid containing power supply consumption data.
        /// </summary>
        public PowerSupplyDataGridViewModel ConsumptionData        
        {
            get { return _consumptionData; }
            set
            {
                // Always raises a change, because a new grid instance is built on every update
                // pass.
                _consumptionData = value;
                RaisePropertyChanged(() => ConsumptionData);
            }
        }

        /// <summary>
        /// Gets the power supply calculation service.
        /// </summary>
        private IDc24VoltCalculationService Dc24VoltCalculationService
        {
            get { return _configuratorCore.Dc24VoltCalculationService; }
        }
        
        /// <summary>
        /// Gets the device this viewmodel belongs to
        /// </summary>
        public Device Device { get; }


        /// <summary>
        /// The New Name for the Device.
        /// </summary>
        public string DeviceName
        {
            get { return _deviceName; }
            set
            {
                // Null and whitespace-only input are ignored, so the name can never become empty.
                if (value == null)
                    return;

                string newValue = value.Trim();

                if (newValue == _deviceName || string.IsNullOrEmpty(newValue))
                    return;

                _deviceName = newValue;
                RaisePropertyChanged(() => DeviceName);
                _hasDefaultDeviceName = false;
            }
        }

        /// <summary>
        /// The current errorstatus.
        /// </summary>
        public string ErrorStatus
        {
            get { return _errorStatus; }
            set
            {
                if (Equals(value, _errorStatus))
                    return;

                _errorStatus = value;
                RaisePropertyChanged(() => ErrorStatus);
            }
        }
        
        /// <summary>
        /// The detailed description of the errorstatus.
        /// </summary>
        public string ErrorText
        {
            get { return _errorText; }
            set
            {
                if (Equals(value, _errorText))
                    return;

                _errorText = value;
                RaisePropertyChanged(() => ErrorText);
            }
        }
        
        /// <summary>
        /// Does this device autonomously choose its redundancy module?
        /// </summary>
        public bool HasAutoRedundancy
        {
            // Auto-redundancy only counts while the selected supply supports redundancy. The
            // stored flag itself is kept, so it comes back when a redundancy-capable supply is
            // chosen again.
            get => _hasAutoRedundancy && IsRedundancyEnabled;
            set
            {
                if (value == _hasAutoRedundancy)
                {
                    return;
                }

                _hasAutoRedundancy = value;
                RaisePropertyChanged(() => HasAutoRedundancy);
                RaisePropertyChanged(() => ShowRedundancyInfo);
                UpdateOptions();
            }
        }

        /// <summary>
        /// The input voltagetypes available for the required current.
        /// </summary>
        public ObservableCollection<string> InputVoltageTypes { get; } = new ObservableCollection<string>();

        /// <summary>
        /// Is the redundancy-setting enabled?
        /// </summary>
        public bool IsRedundancyEnabled
        {
            get => _isRedundancyEnabled;
            set
            {
                if (value == _isRedundancyEnabled)
                {
                    return;
                }

                _isRedundancyEnabled = value;
                RaisePropertyChanged(() => IsRedundancyEnabled);
                RaisePropertyChanged(() => ShowRedundancyInfo);
                // HasAutoRedundancy depends on this flag through its getter, so its change must be
                // raised here too.
                RaisePropertyChanged(() => HasAutoRedundancy);
            }
        }

        /// <summary>
        /// The load current reserve.
        /// </summary>
        public double LoadCurrentReserve
        {
            get { return _loadCurrentReserve; }
            set
            {
                if (value.Equals(_loadCurrentReserve))
                    return;

                _loadCurrentReserve = value;
                RaisePropertyChanged(() => LoadCurrentReserve);
                UpdateOptions();
            }
        }
        
        /// <summary>
        /// Gets the locale a text app component.
        /// </summary>
        private Cyravex.Base.Text.ITextAppComponent LocaleText
        {
            get { return _configuratorCore.LocaleText; }
        }
        


        /// <summary>
        /// How many redundancy modules would be needed for this power supply?
        /// </summary>
        public int RedundancyModuleCount
        {
            get => _redundancyModuleCount;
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

        /// <summary>
        /// Which redundancy module should be updated?
        /// </summary>
        public string RedundancyModuleMlfb
        {
            get => _redundancyModuleMlfb;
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

        /// <summary>
        /// The command to be executed when the selection in the catalog is changed.
        /// </summary>
        public DelegateCommand<CatalogItemViewModelBase> SelectCommand
        {
            get; private set;
        }
        
        /// <summary>
        /// The concurrency factor.
        /// </summary>
        public string SelectedConcurrencyFactor
        {
            get => Dc24VoltUpdatePsPropertiesHelper.ConcurrencyIntToString(ConcurrencyFactor);
            set
            {
                int newConcurrency = Dc24VoltUpdatePsPropertiesHelper.ConcurrencyStringToInt(value);

                // Setting the int does not run UpdateOptions. The string setter calls it itself,
                // after the change notification has been raised.
                ConcurrencyFactor = newConcurrency;
                // Since the int and the string represent the same value for ConcurrencyFactor, they need to be
                // raised individually because the call to ConcurrencyFactor does not handle the value correctly.
                RaisePropertyChanged(() => SelectedConcurrencyFactor);
                UpdateOptions();
            }
        }

        /// <summary>
        /// The devicetype for the selected voltage.
        /// </summary>
        public string SelectedDeviceType
        {
            get { return _selectedDeviceType; }
            set
            {
                if (_selectedDeviceType == value)
                    return;

                _selectedDeviceType = value;
                RaisePropertyChanged(() => SelectedDeviceType);
                UpdateOptions();
            }
        }

        /// <summary>
        /// The input voltagetype for the power supply.
        /// </summary>
        public string SelectedInputVoltageType
        {
            get { return _selectedInputVoltageType; }
            set
            {
                if (_selectedInputVoltageType == value)
                    return;

                _selectedInputVoltageType = value;
                RaisePropertyChanged(() => SelectedInputVoltageType);
                UpdateOptions();
            }
        }

        /// <summary>
        /// The power supply selected in the catalog.
        /// </summary>
        public PowerSupplyData SelectedPowerSupply
        {
            get { return _selectedPowerSupply; }
            set
            {
                if (Equals(_selectedPowerSupply, value))
                    return;

                _selectedPowerSupply = value;
                RaisePropertyChanged(() => SelectedPowerSupply);
                RaisePropertyChanged(() => ShowRedundancyInfo);
                UpdateOptions();
            }
        }

        /// <summary>
        /// Should the redundancy information be shown?
        /// </summary>
        public bool ShowRedundancyInfo
        {
            get => HasAutoRedundancy && SelectedPowerSupply != null;
        }

        /// <summary>
        /// Gets the solution graph.
        /// </summary>
        private ISolutionGraph SolutionGraph
        {
            get { return _configuratorCore.SolutionGraph; }
        }

        #endregion // Properties.

        #region Private Methods.
        
        /// <summary>
        /// Creates the catalog item.
        /// </summary>
        /// <param name="deviceType">Type of the device.</param>
        /// <returns>The catalog item.</returns>
        private CatalogItem CreateCatalogItem(string deviceType)
        {
            CultureInfo locale = _configuratorCore.LocaleAppComponent.CurrentCulture;
            string text = _configuratorCore.ProductService.GetText(deviceType, locale);

            return new CatalogItem(deviceType, text, null, "Grouping", null)
            { Position = "0", IsEnabled = true };
        }

        /// <summary>
        /// Gets the basename for a mlfb.
        /// </summary>
        /// <param name="mlfb">The mlfb.</param>
        /// <param name="deviceTypeId">The device type identifier.</param>
        /// <returns></returns>
        private string GetBaseName(string mlfb, string deviceTypeId)
        {
            var solutionGraph = _configuratorCore.SolutionGraph;
            var project = solutionGraph.GetProject(Device);

            string name = GetUnadjustedDeviceName(mlfb, deviceTypeId);
            return BusinessCommandHelper.AdjustDeviceName(solutionGraph, project, name, "");
        }

        /// <summary>
        /// Gets the current power supply mlfb.
        /// </summary>
        /// <returns></returns>
        private string GetCurrentPowerSupplyMlfb()
        {
            // Without a catalog selection, the supply article currently stored on the device is
            // checked for errors.
            return SelectedPowerSupply?.Mlfb ?? Dc24VoltNetworkHelper.GetPowerSupplyArticle(Device, SolutionGraph).Mlfb;
        }

        /// <summary>
        /// Returns the persitent value of the device type.
        /// </summary>
        /// <returns></returns>
        private string GetPersistentDeviceType()
        {
            return Device?.Properties["DeviceType"] as string;
        }

        /// <summary>
        /// Does the device have a value for autoredundancy?
        /// </summary>
        /// <returns></returns>
        private bool GetPersistentHasAutoRedundancy()
        {
            string value = Device?.GetProperty("HasAutoRedundancy") as string;
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            // A stored value that is neither "True" nor "False" (case-insensitive) throws a
            // FormatException.
            return bool.Parse(value);
        }

        /// <summary>
        /// Returns the persitent value of the voltage type.
        /// </summary>
        /// <returns></returns>
        private string GetPersistentInputVoltageType()
        {
            return Device?.Properties["InputVoltageType"] as string;
        }

        /// <summary>
        /// Gets the required output current.
        /// </summary>
        /// <returns></returns>
        private double GetRequiredOutputCurrent()
        {
            CurrentConsumptionInfo requiredCurrent = Dc24VoltUpdatePsPropertiesHelper.GetRequiredCurrentsFromNetwork(
                Dc24VoltCalculationService, SolutionGraph, Device);

            // Sizing uses the larger of the normal and the maximum consumption so the supply also
            // covers peak load.
            double current = Math.Max(requiredCurrent.CurrentConsumption, requiredCurrent.CurrentConsumptionMax);
            // Reserve and concurrency are applied by the helper to that peak current. Every filter
            // in this class uses this same figure.
            return Dc24VoltUpdatePsPropertiesHelper.GetRequiredCurrent(
                LoadCurrentReserve, current, ConcurrencyFactor);
        }

        /// <summary>
        /// Gets the root catalog items.
        /// </summary>
        /// <returns></returns>
        private IEnumerable<CatalogItem> GetRootCatalogItems()
        {
            return DeviceTypes.PowerSupplies.GetAll().Select(CreateCatalogItem);
        }

        /// <summary>
        /// Gets the unadjusted default name for the device.
        /// </summary>
        /// <param name="mlfb">The mlfb.</param>
        /// <param name="deviceTypeId">The device type identifier.</param>
        /// <returns></returns>
        private string GetUnadjustedDeviceName(string mlfb, string deviceTypeId)
        {
            var solutionGraph = _configuratorCore.SolutionGraph;
            Project project = solutionGraph.GetProject(Device);
            CultureInfo locale = _configuratorCore.LocaleAppComponent.CurrentCulture;
            var productService = _configuratorCore.ProductService;

            if (productService.IsMemberOfArticleGroup(mlfb, "PseudoArticle"))
            {
                return BusinessCommandHelper.CreateDeviceName(productService, SolutionGraph, project, deviceTypeId,
                   locale);
            }
            else
            {
                return productService.GetArticleText(mlfb, locale, deviceTypeId);
            }
        }
        
        /// <summary>
        /// Does the devicename only contain the default name?
        /// </summary>
        /// <returns></returns>
        private bool HasDefaultDeviceName()
        {
            string mlfb = Dc24VoltNetworkHelper.GetPowerSupplyArticle(Device, _configuratorCore.SolutionGraph).Mlfb;
            // Numbers in devicenames might be changed between two identical powersupplies
            // This causes the name not to be detected as the default name.
            // This will cut off any number in the name of the powersupply.
            char[] trimmableChars = ("0123456789_…").Distinct().ToArray();
            string defaultName = GetBaseName(mlfb, Device.DeviceTypeId).TrimEnd(trimmableChars);
            string currentName = Device.Name.TrimEnd(trimmableChars);
            // If there are numbers in the name after the type, they wont get cut off, but there will be an '…' after them.
            // Removing it ensures the right behaviour in this case.            
            int length = Math.Min(defaultName.Length, currentName.Length);
            return currentName.Substring(0,length) == defaultName.Substring(0, length);
        }

        /// <summary>
        /// Loads the data from our model and devices.
        /// </summary>
        private void LoadDataFromModel()
        {
            DeviceName = Device.Name;
            // Must come after DeviceName is set. That setter clears _hasDefaultDeviceName, and
            // this line restores the real value from the stored name.
            _hasDefaultDeviceName = HasDefaultDeviceName();
            LoadCurrentReserve = Dc24VoltUpdatePsPropertiesHelper.GetPersistentLoadCurrentReserve(Device);
            ConcurrencyFactor = Dc24VoltUpdatePsPropertiesHelper.GetPersistentConcurrencyFactor(Device);
            SelectedInputVoltageType = GetPersistentInputVoltageType();
            SelectedDeviceType = GetPersistentDeviceType();
            // Set last so the UpdateOptions it triggers sees the loaded voltage and device type.
            // The setter returns early when the value is unchanged, in which case no pass runs
            // here.
            HasAutoRedundancy = GetPersistentHasAutoRedundancy();
        }

        /// <summary>
        /// This is called when the model has potentially changed
        /// and its data should be refreshed.
        /// </summary>
        public override void Refresh()
        {
            RefreshInternal();
        }

        /// <summary>
        /// Refreshes the model/UI.
        /// </summary>
        private void RefreshInternal()
        {
            // Written to the field so no UpdateOptions runs yet. Clearing the selection makes
            // UpdatePowerSupplies fall back to the supply stored on the device, not a stale
            // catalog choice.
            _selectedPowerSupply = null;
            // LoadDataFromModel goes through the public setters, so each one triggers a full
            // UpdateOptions pass on partly loaded data. Example: the input voltage is applied
            // before the device type has been read back.
            LoadDataFromModel();
            // Final pass once every persisted value is in place. The pass may still have been
            // skipped by the setters if nothing in it was reported as changed.
            UpdateOptions();
        }

        /// <summary>
        /// Each time an item in the catalog is selected.
        /// </summary>
        /// <param name="catalogItem">The catalog item.</param>
        private void SelectCommandExecute(CatalogItemViewModelBase catalogItem)
        {
            if (catalogItem.IsSelected && catalogItem.IsArticle)
            {
                // Only article rows set the selection. Picking a grouping row leaves it unchanged.
                // An Mlfb not in the filtered list gives null.
                SelectedPowerSupply = _flatPowerSupplies.FirstOrDefault(p => { return p.Mlfb == catalogItem.CatalogItem.Mlfb; });
            }
        }

        /// <summary>
        /// Updates the devicename.
        /// </summary>
        private void UpdateDeviceName()
        {
            string type = SelectedPowerSupply?.DeviceType;
            // Only a name still equal to the default is replaced. A name the user typed sets
            // _hasDefaultDeviceName to false in the DeviceName setter and is kept from then on.
            if (type == null || !_hasDefaultDeviceName)
            {
                return;
            }

            // If the new name is empty after trimming, or equals the current name, the setter
            // ignores it.
            DeviceName = GetBaseName(SelectedPowerSupply.Mlfb, type);
            // Restored because the DeviceName setter just cleared it, even though the new name is
            // itself a default name.
            _hasDefaultDeviceName = true;
        }

        /// <summary>
        /// Updates the list of available device types.
        /// </summary>
        private void UpdateDeviceTypes()
        {
            double current = GetRequiredOutputCurrent();

            List<string> available = Dc24VoltUpdatePsPropertiesHelper.GetSufficientPowerSuppliesWithInputVoltageType(
                _allPowerSupplyDatas, current, SelectedInputVoltageType)
                .Select(powerSupplyData => powerSupplyData.DeviceType)
                .Distinct().ToList();

            string selectedDeviceType = SelectedDeviceType;

            // The collection is only rebuilt when the list really differs. This avoids resetting
            // the combobox binding and triggering needless selection changes.
            if (AvailableDeviceTypes.SequenceEqual(available))
            {
                return;
            }
            
            AvailableDeviceTypes.Clear();
            AvailableDeviceTypes.AddRange(available);

            // A device type that no longer fits the current or the voltage is cleared. Its setter
            // raises a nested UpdateOptions, which is ignored by the guard.
            SelectedDeviceType = AvailableDeviceTypes.Contains(selectedDeviceType) ? selectedDeviceType : null;
        }
        

        /// <summary>
        /// Updates the error status.
        /// </summary>
        private void UpdateErrorStatus()
        {
            string mlfb = GetCurrentPowerSupplyMlfb();

            double availableCurrent = Dc24VoltNetworkHelper.GetOutputCurrentValue(mlfb);
            double requiredCurrent = GetRequiredOutputCurrent();

            // The largest output current in the whole catalog. If the catalog is empty this is 0,
            // so any positive requirement produces the error below.
            double maxCurrent =
                _allPowerSupplyDatas.Select(data => data.OutputCurrent).DefaultIfEmpty(0).Max();

            // Checked first because no choice at all can help here. The text is filled with the
            // maximum current the catalog offers.
            if (requiredCurrent > maxCurrent)
            {
                ErrorStatus = "Error";
                ErrorText = string.Format(LocaleText.GetText(NoSufficientPowerSupply), maxCurrent);
            }
            else if (SelectedPowerSupply?.Mlfb == "6EP1XXX-XXXXX")
            {
                ErrorStatus = "Error";
                ErrorText = LocaleText.GetText("NetworkViewer.Dc24Volt.ChooseConcretePowerSupply");
            }
            else if (requiredCurrent > availableCurrent)
            {
                ErrorStatus = "Error";
                ErrorText = LocaleText.GetText("NetworkViewer.Dc24Volt.ChooseLargerPowerSupply");
            }
            else
            {
                ErrorText = null;
                ErrorStatus = "Ok";
            }
            
            // Manually created redundancy modules are reported in every state. If there is no
            // error, this raises the status to Warning. Otherwise the notice is appended to the
            // existing error text on a new line.
            if (Dc24VoltNetworkHelper.GetManuallyCreatedRedundancyModules(SolutionGraph, Device).Any())
            {
                if (ErrorStatus == "Ok")
                {
                    ErrorStatus = "Warning";
                    ErrorText = LocaleText.GetText(RedundancyModuleWillBeRemoved);
                }
                else
                {
                    ErrorText += Environment.NewLine + LocaleText.GetText(RedundancyModuleWillBeRemoved);
                }
            }
        }
        
        /// <summary>
        /// Updates the options based on user input or on model changes.
        /// </summary>
        private void UpdateOptions()
        {
            // Reentrancy guard: the setters called by the Update steps below
            // (SelectedInputVoltageType, SelectedDeviceType, SelectedPowerSupply,
            // HasAutoRedundancy) each call UpdateOptions again. Without this flag one user change
            // would recurse through the whole chain. Nested calls are dropped rather than queued,
            // so the outer pass must leave every value consistent.
            if (_updating)
            {
                return;
            }

            // The order matters. Voltage types narrow the device types, both narrow the power
            // supplies, and the selected supply drives the name, the redundancy, the error status
            // and the overview. Each step reads what the previous steps may have reset to null.
            // The flag is not reset if a step throws, and then every later UpdateOptions call
            // returns at once.
            _updating = true;
            UpdateVoltageTypes();
            UpdateDeviceTypes();
            UpdatePowerSupplies();
            UpdateDeviceName();
            UpdateRedundancy();
            UpdateErrorStatus();
            UpdateOverview();
            _updating = false;
        }

        /// <summary>
        /// Updates the power supply consumption data overview.
        /// </summary>
        private void UpdateOverview()
        {
            double supplyCurrent = SelectedPowerSupply?.OutputCurrent ?? 0;

            CurrentConsumptionInfo requiredCurrents =
                Dc24VoltUpdatePsPropertiesHelper.GetRequiredCurrentsFromNetwork(
                    Dc24VoltCalculationService, SolutionGraph, Device);

            var locale = _configuratorCore.LocaleAppComponent.CurrentCulture;

            List<PowerSupplyConsumptionData> consumptionDatas =
                Dc24VoltUpdatePsPropertiesHelper.CalculateConsumptionDatas(ConcurrencyFactor,
                    requiredCurrents, LoadCurrentReserve,
                    supplyCurrent);

            ConsumptionData = new PowerSupplyDataGridViewModel(locale, consumptionDatas);
        }
        
        /// <summary>
        /// Updates the power supplies to the new value.
        /// </summary>
        private void UpdatePowerSupplies()
        {
            if (_configuratorCore == null)
            {
                return;
            }

            double current = GetRequiredOutputCurrent();

            // Get all sufficent power supplies.
            List<PowerSupplyData> available = Dc24VoltUpdatePsPropertiesHelper
                .GetCurrentlyAvailableMlfbs(_allPowerSupplyDatas, current,
                    SelectedDeviceType, SelectedInputVoltageType).ToList();

            // Get the current used power supply.
            PowerSupplyData selection = SelectedPowerSupply
                ?? Dc24VoltUpdatePsPropertiesHelper.GetConcretePowerSupplyDataForDevice(SolutionGraph, Device);

            if (_flatPowerSupplies.SequenceEqual(available))
            {
                SelectedPowerSupply = available.Contains(selection) ? selection : null;
                return;
            }
            _flatPowerSupplies = available;
            // A current selection that no longer qualifies is dropped. Otherwise the device's
            // stored supply is preselected when it is still in the list. Equality follows
            // PowerSupplyData.Equals.
            SelectedPowerSupply = available.Contains(selection) ? selection : null;

            var productService = _configuratorCore.ProductService;
            CultureInfo culture = _configuratorCore.LocaleAppComponent.CurrentCulture;
            IEnumerable<string> availablePowerSupplies = _flatPowerSupplies.Select(a => a.Mlfb);

            IEnumerable<PowerSupplyCatalogItemViewModel> rootCatalogItems = GetRootCatalogItems()
                .Select(c => new PowerSupplyCatalogItemViewModel(c, availablePowerSupplies, productService, culture));            

            Catalog.Clear();
            Catalog.AddRange(rootCatalogItems);

            // With nothing selected, the first grouping that has articles is expanded so the user
            // sees a choice. With a selection, the search stops at the first grouping that finds
            // and selects it.
            if (SelectedPowerSupply == null)
            {
                var selectableChild = Catalog.FirstOrDefault(ci => ci.HasArticles);

                if (selectableChild != null)
                {
                    selectableChild.IsExpanded = true;
                }
            }
            
            else
            {
                foreach (CatalogItemViewModelBase item in Catalog)
                {
                    if (item.DigForAndSelectLastArticle(SelectedPowerSupply.Mlfb))
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Updates the redundancy-setting..
        /// </summary>
        private void UpdateRedundancy()
        {
            // Uses the raw field and not HasAutoRedundancy. IsRedundancyEnabled is only recomputed
            // below for the new supply, so the getter would still use the old supply's value. The
            // module data is left unchanged when auto-redundancy is off or nothing is selected.
            if (_hasAutoRedundancy
                && SelectedPowerSupply != null)
            {
                var redundancyInfo = Dc24VoltNetworkHelper.GetRedundancyModuleInfo(SelectedPowerSupply.Mlfb);
                RedundancyModuleMlfb = redundancyInfo.Mlfb;
                RedundancyModuleCount = redundancyInfo.Count;
                
            }

            IsRedundancyEnabled = Dc24VoltUpdatePsPropertiesHelper.IsRedundancyEnabled(SelectedPowerSupply);
        }

        /// <summary>
        /// Updates the list of allowed voltagetypes.
        /// </summary>
        private void UpdateVoltageTypes()
        {
            Device device = Device;
            if (null != device)
            {
                // A missing flag counts as false. When there is no device, the previous value is
                // kept.
                CanChangePowerSupply = device.Properties.GetKeyValueAsBoolean("CreatedByDc24VoltConfigurator") ?? false;
            }

            double current = GetRequiredOutputCurrent();

            // The empty entry is always offered, so the user can leave the input voltage unset and
            // not filter by it.
            var available = new List<string> { string.Empty };

            if (Dc24VoltUpdatePsPropertiesHelper.GetSufficientPowerSupplies(_allPowerSupplyDatas, current).Any(
                powerSupplyData => powerSupplyData.HasOnePhaseAc))
            {
                available.Add("InputTension.OnePhaseAC");
            }

            if (Dc24VoltUpdatePsPropertiesHelper.GetSufficientPowerSupplies(_allPowerSupplyDatas, current).Any(
                powerSupplyData => powerSupplyData.HasThreePhaseAc))
            {
                available.Add("InputTension.ThreePhaseAC");
            }

            string selectedInputVoltageType = SelectedInputVoltageType;

            if (InputVoltageTypes.SequenceEqual(available))
            {
                return;
            }

            InputVoltageTypes.Clear();
            InputVoltageTypes.AddRange(available);

            // A voltage type that no longer has a sufficient supply is reset to null.
            SelectedInputVoltageType = InputVoltageTypes.Contains(selectedInputVoltageType)
                ? selectedInputVoltageType
                : null;
            
        }
        #endregion // Methods.
    }
}
