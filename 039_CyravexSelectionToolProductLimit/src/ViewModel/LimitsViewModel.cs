/*
 * Keeps a bindable collection of limit entries in step with the device currently selected in the
 * selection tool. Refresh finds the device from the selection state, checks that the Limits module
 * is enabled for it and asks the product service for the limits of its device family. It filters
 * those limits by device properties, removes entries that are no longer listed, then updates or
 * adds the rest with tables built by a calculation details service chosen per device type. Each
 * Refresh attaches the view model to the change tracking manager, so later notifications trigger
 * another Refresh. Reset detaches it, nulls the collection and remembers each entry's expanded
 * state for the next build.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.Services;
using Cyravex.Base.Services;
using Cyravex.Base.Windows.Prism;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Business;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.States;
using Cyravex.Collections;
using Cyravex.ComponentModel;
using Cyravex.DesignPatterns;
using Cyravex.Logging;
using Cyravex.PropertyGrid;
using Cyravex.ServiceLocation;
using Cyravex.Transaction;
using Microsoft.Practices.Prism.ViewModel;

namespace Cyravex.SelectionTool.Product.Limits.ViewModel
{
	/// <summary>
	/// Provides the bindable data.
	/// </summary>
	public class LimitsViewModel : ModuleViewModelBase, IObserver
	{
		#region Fields

		/// <summary>
		/// Serves both as the module name given to the base class and as the module that must
		/// appear in the product application service's list before limits are shown or printed.
		/// </summary>
		public const string ApplikationModuleName = "Limits";

		private readonly ICalculationServiceLocator _calculationServiceLocator;

		private readonly IChangeTrackingService _changeTrackingService;

		private readonly ILogger _logger;

		private readonly IProductService _productService;

		private readonly ISolutionGraph _solutionGraph;

		private readonly IStateMachineClientBusiness _stateMachineClientBusiness;

		private readonly IStatisticsService _statisticsService;

		private Device _device;

		/// <summary>
		/// Device of the last Refresh that passed the null and module checks; a different device
		/// clears all current entries.
		/// </summary>
		private Device _lastDevice;

		/// <summary>
		/// Expanded state per limit name, filled by Reset and read only when a new entry is
		/// created, so expansion survives a Reset.
		/// </summary>
		private readonly IDictionary<string, bool> _lastLimitStatus = new Dictionary<string, bool>();

		private ObservableCollection<LimitItemViewModel> _limitItems;

		private ILocaleAppComponent _localeAppComponent;	

		#endregion

		#region Ctor

		public LimitsViewModel(IProductService productService, IStateMachineClientBusiness stateMachineClientBusiness, ICalculationServiceLocator calculationServiceLocator, ISolutionGraph solutionGraph, IChangeTrackingService changeTrackingService, ILogger logger, IStatisticsService statisticsService) : base(ApplikationModuleName)
		{
			_productService = productService;
			_stateMachineClientBusiness = stateMachineClientBusiness;
			_calculationServiceLocator = calculationServiceLocator;
			_changeTrackingService = changeTrackingService;
			_logger = logger;
			_statisticsService = statisticsService;
			_solutionGraph = solutionGraph;
			// The collection starts empty, but Reset and Dispose set it to null, and Refresh later
			// replaces it with a new one.
			_limitItems = new ObservableCollection<LimitItemViewModel>();
		}

		#endregion

		#region Properties

		public string ConfigOptionText
		{
			get
			{
				var warning = TextProvider.GetText("Limits.ConfigurationOptions.Warning");
				var selectedOptionsText = string.Empty;
				var selectedOptionsValuesText = string.Empty;

				// Only options flagged Selected count. With none, the two empty parts leave
				// trailing spaces that Trim removes, so the result is the warning alone.
				var selectedOptions = _solutionGraph.GetConfigurationOptions().Where(opt => opt.Selected).ToList();
				if (!selectedOptions.Any())
					return string.Format("{0} {1} {2}", warning, selectedOptionsText, selectedOptionsValuesText).Trim();

				selectedOptionsText = TextProvider.GetText("Limits.ConfigurationOptionsSelected");
				// For selected options named A and B this gives "A, B", placed after the warning
				// and the selected-options text.
				selectedOptionsValuesText = string.Join(", ", selectedOptions.Select(opt => opt.Name));
				return string.Format("{0} {1} {2}", warning, selectedOptionsText, selectedOptionsValuesText).Trim();
			}
		}

		public bool HasConfigurationControl
		{
			get
			{
				// The cast gives null when the current state is not a SelectionState, and
				// GetCurrentDevice then falls back to the devices-selected state; without any device
				// there is no configuration control.
				var currentState = _stateMachineClientBusiness.GetCurrentState() as SelectionState;
				var device = GetCurrentDevice(currentState);
				// Short-circuits, so the graph property is read only when a device was found.
				var hasConfigurationControl = device != null && GraphPropertiesHelper.GetBooleanPropery(device, "ConfigurationControl");
				return hasConfigurationControl;
			}
		}

		public ObservableCollection<LimitItemViewModel> LimitItems
		{
			get { return _limitItems; }
			set
			{
				// Assigning the same instance raises no change notification; assigning null, as
				// Reset and Dispose do, does raise one.
				if (Equals(value, _limitItems))
					return;

				_limitItems = value;
				RaisePropertyChanged(() => LimitItems);
			}
		}

		public ILocaleAppComponent LocaleAppComponent
		{
			// Resolved on first use and cached; it supplies the culture for detail tables and the
			// language sent with statistics.
			get { return _localeAppComponent ?? (_localeAppComponent = ServiceLocator.Current.GetInstance<ILocaleAppComponent>()); }
		}

		#endregion

		#region Methods

		/// <summary>
		/// For each setting, builds a summary table, a details table in the current culture and
		/// their merge. It then updates the entry with the same LimitName or appends a new one, so
		/// existing entries keep their position across refreshes.
		/// </summary>
		private void AddOrUpdateLimitItems(Device device, DeviceType deviceType, IEnumerable<LimitItemData> deviceSettings)
		{
			var calculationDetailsService = _calculationServiceLocator.GetCalculationDetailsService(deviceType, _productService);

			foreach (var limitItemData in deviceSettings)
			{
				var tableSummary = calculationDetailsService.CreateSummaryTable(TextProvider, _solutionGraph, device, limitItemData);
				var tableDetails = calculationDetailsService.CreateDetailsTable(TextProvider, _solutionGraph, device, limitItemData, LocaleAppComponent.CurrentCulture);
				var tableMerged = calculationDetailsService.MergeTables(TextProvider, tableSummary, tableDetails, limitItemData);

				// Only the Limits.DeviceDimension setting of a device whose ConfigurationControl
				// property is true gets a configuration options flag, with extra
				// configuration-option rows merged into its table.
				if (GraphPropertiesHelper.GetBooleanPropery(device, "ConfigurationControl") && limitItemData.SettingName == "Limits.DeviceDimension")
				{
					calculationDetailsService.AddConfigurationOptionsFlag(TextProvider, tableMerged, device, _solutionGraph);
					var deviceDimensionConfigOptionTable = calculationDetailsService.CreateDetailsTableForConfigOptions(TextProvider, _solutionGraph, device);
					tableMerged.Merge(deviceDimensionConfigOptionTable);
				}

				var limitItemViewModel = LimitItems.FirstOrDefault(item => item.LimitName == limitItemData.SettingName);
				if (limitItemViewModel != null)
				{
					// An existing entry keeps its ShowDetailedLimits value; only its tables and
					// its description are replaced.
					limitItemViewModel.LimitProperties = tableSummary;
					limitItemViewModel.DetailsLimitsProperties = tableMerged;
					limitItemViewModel.Description = calculationDetailsService.GetDescription(limitItemData, device);
				}
				else
				{
					limitItemViewModel = new LimitItemViewModel(limitItemData.SettingName, tableSummary, limitItemData.Topic)
					{
						DetailsLimitsProperties = tableMerged,
						Description = calculationDetailsService.GetDescription(limitItemData, device),
						ShowDetailedLimits = limitItemData.Expand
					};

					// A remembered expanded state overrides the setting's Expand default only when
					// the new entry has detail properties.
					if (_lastLimitStatus.ContainsKey(limitItemViewModel.LimitName) && limitItemViewModel.HasDetailsProperties)
						limitItemViewModel.ShowDetailedLimits = _lastLimitStatus[limitItemViewModel.LimitName];

					LimitItems.Add(limitItemViewModel);
				}
			}
		}

		/// <summary>
		/// Resolves the service on each call; if the service is missing, the module counts as
		/// unavailable.
		/// </summary>
		private bool CanUseLimitsAppModule(Device device)
		{
			var productApplicationService = ServiceLocator.Current.GetInstance<IProductApplicationService>();
			if (productApplicationService == null)
				return false;

			return productApplicationService.GetModules(device, _solutionGraph).Contains(ApplikationModuleName);
		}

		public override void Dispose()
		{
			// Each entry is reset before the collection is dropped through the setter, which
			// raises a change notification for bindings.
			if (LimitItems != null && LimitItems.Any())
				LimitItems.ForEach(limitItem => limitItem.Reset());
			LimitItems = null;

			base.Dispose();
		}

		private Device GetCurrentDevice(SelectionState currentState)
		{
			// Falls back to the parent device of the first selected object, so selecting a part of
			// a device still shows that device; a missing state or empty selection gives no device here.
			var device = (currentState == null || !currentState.SelectedObjects.Any()) ? null : (currentState.SelectedObjects.OfType<Device>().FirstOrDefault() ?? _solutionGraph.GetParent<Device>(currentState.SelectedObjects.First()));
			if (device != null)
				return device;

			// Second fallback: the device held by the devices-selected state, which may itself be
			// null.
			var devicesSelectedState = _stateMachineClientBusiness.GetState<DevicesSelectedState>();
			if (devicesSelectedState != null)
				device = devicesSelectedState.Device;

			return device;
		}

		/// <summary>
		/// Passes the subject on only when it already is a sequence of object sequences; any other
		/// subject yields null.
		/// </summary>
		public IEnumerable<IEnumerable<object>> NotificationFilter(object subject, object args)
		{
			return subject as IEnumerable<IEnumerable<object>>;
		}

		/// <summary>
		/// Any notification from the change tracking manager rebuilds the entries for the current
		/// selection.
		/// </summary>
		public void ObserverSubjectUpdated(object sender, object arg)
		{
			Refresh();
		}

		public override void Refresh()
		{
			var currentState = _stateMachineClientBusiness.GetCurrentState() as SelectionState;

			// Attaching happens before the state check, so even a refresh that only logs an error
			// leaves the view model attached until Reset detaches it.
			_changeTrackingService.Manager.Attach(this, NotificationFilter);

			if (null == currentState)
			{
				_logger.Error(new Exception("Limits: CurrentState is not a SelectionState"), this);
				return;
			}

			// Init
			_device = GetCurrentDevice(currentState);
			// Calls the overload with setStatistics left true, so this path records a usage event
			// whenever the device passes the checks.
			Refresh(_device);
		}

		/// <summary>
		/// Leaves the entries untouched when the device is null or lacks the Limits module. The
		/// print providers call this overload directly with setStatistics false.
		/// </summary>
		public void Refresh(Device device, bool setStatistics = true)
		{
			if (null == device)
				return;

			if (!CanUseLimitsAppModule(device))
				return;

			// Init
			if (LimitItems == null)
				LimitItems = new ObservableCollection<LimitItemViewModel>();

			// On a device change, every old entry is reset and removed, so no entry object from
			// another device stays in the collection.
			if (_lastDevice != device)
			{
				_lastDevice = device;
				LimitItems.ForEach(limitItem => limitItem.Reset());
				LimitItems.Clear();
			}

			var deviceFamily = _productService.GetDeviceFamily(device.DeviceTypeId);
			var deviceType = new DeviceType(device.DeviceTypeId, deviceFamily);
			var deviceSettings = GetDeviceSettings(device, deviceFamily, deviceType);

			// Removal runs before AddOrUpdateLimitItems, so the name match there only sees entries
			// that are still listed.
			RemoveLimitItems(deviceSettings);
			AddOrUpdateLimitItems(device, deviceType, deviceSettings);

			// Update statistics (usage of Limit app)
			if (setStatistics)
				_statisticsService.RecordAsync(Business.GlobalConstants.StatisticsEventIds.LimitsApp,
											   null,
											   LocaleAppComponent.CurrentCulture.TwoLetterISOLanguageName);
		}

		/// <summary>
		/// Wraps each limit of the device family and type in a LimitItemData. For a device with a
		/// CreatedBySizer property whose type id is in the listed set, Motion topic items are
		/// dropped and the safety and motion filters below are skipped. All other devices pass
		/// through RemoveSafetyReaction and then RemoveMotionControl.
		/// </summary>
		private List<LimitItemData> GetDeviceSettings(Device device, DeviceFamily deviceFamily, DeviceType deviceType)
		{
			var deviceForWhichMotorSelectionDimensionIsUsable = new[] { "S7_1500", "ET200_SP", "ET200_PRO" };
			var deviceSettings =
			_productService.GetLimits(deviceFamily, deviceType).Select(p => new LimitItemData(p)).ToList();

			if (device.GetProperty("CreatedBySizer") != null && deviceForWhichMotorSelectionDimensionIsUsable.Contains(device.DeviceTypeId))
			{
				var limitItems = deviceSettings.Where(item => item.Topic == "Motion");
				return deviceSettings.Except(limitItems).ToList();
			}
			deviceSettings = RemoveSafetyReaction(deviceSettings, device).ToList();
			deviceSettings = RemoveMotionControl(deviceSettings, device);
			return deviceSettings;
		}

		/// <summary>
		/// Drops every Motion topic setting when the MotionEnabled property is false; otherwise
		/// returns all settings in a new list.
		/// </summary>
		private List<LimitItemData> RemoveMotionControl(IEnumerable<LimitItemData> deviceSettings, IBusinessObject device)
		{
			var settings = deviceSettings.ToList();
			var hasMotion = GraphPropertiesHelper.GetBooleanPropery(device, "MotionEnabled");
			if (!hasMotion)
			{
				return settings.Where(item => item.Topic != "Motion").ToList();
			}
			return settings;
		}

		private void RemoveLimitItems(IEnumerable<LimitItemData> deviceSettings)
		{
			// Materialized with ToList before removal, because removing from LimitItems while its
			// query is still being enumerated would throw.
			var limitItemViewModelsToRemove =
			LimitItems
				.Where(item => !deviceSettings.Select(setting => setting.SettingName).Contains(item.LimitName))
				.ToList();

			foreach (var limitItemViewModel in limitItemViewModelsToRemove)
				LimitItems.Remove(limitItemViewModel);
		}

		private IEnumerable<LimitItemData> RemoveSafetyReaction(IEnumerable<LimitItemData> deviceSettings, Device device)
		{
			var settings = deviceSettings.ToList();
			// Without a Failsafe property, every setting is kept, including
			// Limits.SafetyReactionTime.Max.
			var failsafe = device.GetProperty("Failsafe");
			if (failsafe == null)
			{
				return settings;
			}
			if (failsafe.ToString() == "StandardAndFailsafe")
			{
				var containsFittingItems = settings.Select(item => item.SettingName == "Limits.SafetyReactionTime.Max").Any();
				if (containsFittingItems)
				{
					return settings;
				}
			}
			// Any Failsafe value other than StandardAndFailsafe ends here and loses the
			// Limits.SafetyReactionTime.Max setting.
			return settings.Where(item => item.SettingName != "Limits.SafetyReactionTime.Max").ToList();
		}

		/// <summary>
		/// Leaves _lastDevice as it is. The next Refresh of the same device therefore skips the
		/// device-change branch and fills a new collection with fresh entries, whose expanded state
		/// comes from _lastLimitStatus.
		/// </summary>
		public override void Reset()
		{
			// clear limit items
			// note: the limit items are not allowed to be cleared synchronously while the module is active. this would cause nullreference exceptions in the visual tree
			if (LimitItems != null)
			{
				foreach (var limitViewModel in LimitItems)
				{
					// Keyed by name, so a later entry with the same name overwrites the earlier
					// value.
					_lastLimitStatus[limitViewModel.LimitName] = limitViewModel.ShowDetailedLimits;
					limitViewModel.Reset();
				}
			}
			LimitItems = null;

			// detach to prevent memory leaks
			_changeTrackingService.Manager.Detach(this);
		}

		#endregion
	}
}
