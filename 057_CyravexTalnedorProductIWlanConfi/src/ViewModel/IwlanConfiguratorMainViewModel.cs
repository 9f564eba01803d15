/*
 * Hosts the configurator for the device that is selected in the business state machine. Refresh
 * looks for a selected device of type "IWLAN" or "IwlanSystemConfigurator". If there is none, it
 * marks itself loaded with no current identifiable and stops. Otherwise it builds a new
 * ServiceWrapper, a type-specific factory, a persistence manager and a core from these, calls
 * Reset, and then hands the core to the base Refresh(core). GetPages reads the device type again
 * to pick one of two page sets. Those sets are lazy iterators that read the ServiceWrapper field
 * when they are enumerated.
 */
using Cyravex.Base.Locale;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.States;
using Cyravex.ComponentModel;
using Cyravex.Logging;
using Cyravex.State;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator;
using Cyravex.Windows.Prism.Popup;
using System.Collections.Generic;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.ViewModel
{
	public class IwlanConfiguratorMainViewModel : UserSelectionConfiguratorMainViewModel
	{
		#region Fields

		/// <summary>
		/// Passed to the base constructor and used as the module name for this configurator.
		/// </summary>
		public const string ApplicationModuleName = "IwlanConfigurator";

		private readonly IStateMachineClientBusiness _businessStateMachineClient;
		private readonly IChangeTrackingService _changeTrackingService;
		private readonly ICommercialService _commercialService;
		private readonly IDialogService _dialogService;
		private readonly ILocaleAppComponent _localeAppComponent;
		private readonly ILogger _logger;
		private readonly IPopupService _popupService;
		private readonly IProductService _productService;
		private readonly ISolutionGraph _solutionGraph;
		private readonly ITextAppComponent _textAppComponent;
		private readonly IUserSelectionService _userSelectionService;
		private readonly IInfoWaitingPopUpService _waitingPopUpService;
		/// <summary>
		/// Not readonly because each Refresh that finds a device replaces it.
		/// </summary>
		private IUserSelectionPersistenceManager _persistenceManager;

		/// <summary>
		/// Null until the first Refresh that finds a device. Page iterators read it only when they
		/// are enumerated, so they pick up whichever wrapper is current at that time.
		/// </summary>
		public ServiceWrapper ServiceWrapper;

		#endregion Fields

		#region Constructors

		public IwlanConfiguratorMainViewModel(
			ILogger logger, IDialogService dialogService, IInfoWaitingPopUpService waitingPopUpService, ITextAppComponent textAppComponent,
			ILocaleAppComponent localeAppComponent, IStateMachineClientBusiness businessStateMachineClient,
			IChangeTrackingService changeTrackingService, ICommercialService commercialService, IProductService productService,
			ISolutionGraph solutionGraph, IUserSelectionService userSelectionService, IPopupService popupService)
			: base(ApplicationModuleName, userSelectionService)
		{
			_businessStateMachineClient = businessStateMachineClient;
			_solutionGraph = solutionGraph;
			_logger = logger;
			_changeTrackingService = changeTrackingService;
			_textAppComponent = textAppComponent;
			_commercialService = commercialService;
			_waitingPopUpService = waitingPopUpService;
			_productService = productService;
			_localeAppComponent = localeAppComponent;
			_dialogService = dialogService;
			_userSelectionService = userSelectionService;
			_popupService = popupService;
		}

		#endregion Constructors

		#region Methods

		/// <summary>
		/// The factory supplies both itself and its ModelInitializer, so the core's model comes
		/// from the device-specific factory.
		/// </summary>
		private IUserSelectionConfiguratorCore CreateCore(
			IUserSelectionPersistenceManager persistenceManager, IwlanConfiguratorFactoryBase factory)
		{
			return new UserSelectionConfiguratorCore(
				persistenceManager, _changeTrackingService, factory, factory.ModelInitializer, _textAppComponent, _commercialService,
				_waitingPopUpService, _localeAppComponent, _dialogService, _userSelectionService);
		}

		/// <summary>
		/// The two accepted ids match the checks in GetSelectedDevice and the switch in GetPages. A
		/// new device type needs all three places updated; any other id throws
		/// IwlanConfiguratorException.
		/// </summary>
		private static IwlanConfiguratorFactoryBase CreateFactory(Device device, ServiceWrapper serviceWrapper)
		{
			switch (device.DeviceTypeId)
			{
				case "IWLAN": return new IwlanConfiguratorFactory(serviceWrapper);
				case "IwlanSystemConfigurator": return new IwlanSystemConfiguratorFactory(serviceWrapper);
				default: throw new IwlanConfiguratorException($"DeviceType {device.DeviceTypeId} is not supported.");
			}
		}

		private IUserSelectionPersistenceManager CreatePersistenceManager(Device device)
		{
			return new IwlanPersistenceManagerWithActions(_logger, device, _userSelectionService);
		}

		/// <summary>
		/// Because this uses yield return, each enumeration builds new page instances, and nothing
		/// is constructed until the sequence is iterated.
		/// </summary>
		private IEnumerable<PageViewModel> GetIWlanPages(IUserSelectionConfiguratorCore core)
		{
			yield return new DevicePageViewModel(core, ServiceWrapper);
			yield return new AccessoryPageViewModel(core, ServiceWrapper);
			yield return new OverviewPageViewModel(core, _solutionGraph);
		}

		private IEnumerable<PageViewModel> GetIwlanSystemConfiguratorPages(IUserSelectionConfiguratorCore core)
		{
			yield return new SystemConfiguratorPageViewModel(core);
			yield return new DeviceConfiguratorPageViewModel(core, ServiceWrapper);
			yield return new ResultPageViewModel(core, ServiceWrapper, _solutionGraph);
		}

		/// <summary>
		/// The device type is read again here rather than kept from Refresh, so the page set
		/// follows the state machine at the moment this is called.
		/// </summary>
		protected override IEnumerable<PageViewModel> GetPages(IUserSelectionConfiguratorCore core)
		{
			var deviceType = GetSelectedDevice().DeviceTypeId;

			switch (deviceType)
			{
				case "IWLAN": return GetIWlanPages(core);
				case "IwlanSystemConfigurator": return GetIwlanSystemConfiguratorPages(core);
				default: throw new IwlanConfiguratorException($"DeviceType {deviceType} is not supported.");
			}
		}

		/// <summary>
		/// Uses two lookups and returns null when neither gives a supported device, which makes
		/// Refresh take its no-identifiable path.
		/// </summary>
		private Device GetSelectedDevice()
		{
			var state = _businessStateMachineClient.GetCurrentState() as DevicesSelectedState;
			// The current state is accepted on its type id alone, without the solution-graph check
			// used for the fallback.
			if (null != state)
			{
				if (state.Device.DeviceTypeId == "IWLAN" || state.Device.DeviceTypeId == "IwlanSystemConfigurator")
				{
					return state.Device;
				}
			}
			// Fallback when the current state is another kind of state or holds an unsupported
			// type. The device must be non-null, present in the solution graph and of a supported
			// type.
			var deviceState = _businessStateMachineClient.GetState<DevicesSelectedState>();

			if (deviceState?.Device != null && _solutionGraph.ExistsIdentifiable(deviceState.Device))
			{
				if (deviceState.Device.DeviceTypeId == "IWLAN" || deviceState.Device.DeviceTypeId == "IwlanSystemConfigurator")
				{
					return deviceState.Device;
				}
			}
			return null;
		}

		public override void Refresh()
		{
			base.Refresh();

			var device = this.GetSelectedDevice();
			// This early return leaves ServiceWrapper and _persistenceManager as a previous
			// Refresh set them.
			if (null == device)
			{
				Loaded = true;
				HasNoCurrentIdentifiable = true;
				return;
			}

			// A new wrapper is built on every refresh, with PopupService set through the object
			// initializer because the constructor does not take it.
			ServiceWrapper = new ServiceWrapper(_localeAppComponent, _solutionGraph, _productService, _logger, _textAppComponent)
			{
				PopupService = _popupService
			};

			var factory = CreateFactory(device, ServiceWrapper);

			_persistenceManager = CreatePersistenceManager(device);
			var core = CreateCore(_persistenceManager, factory);

			// Reset runs before Loaded is set and before the new core is handed to the base.
			Reset();

			Loaded = true;
			Refresh(core);
		}

		#endregion Methods
	}
}
