/*
 * Supplies device factories for the identification device types listed in
 * IdentFactoryPluginDeviceTypes. Services, including a user selection service, are injected once.
 * Each GetDeviceFactory call bundles them with the caller's solution graph into a new
 * ServiceWrapper and passes that, with the requested device type, to a new
 * RfidSystemsDeviceFactory.
 */
using System.Collections.Generic;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.DeviceCreation;
using Cyravex.Base.Services;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ComponentModel;
using Cyravex.Logging;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Windows.Prism.Popup;

namespace Cyravex.Talnedor.Product.IdentConfigurator.IdentFactory
{
	public class RfidSystemsDeviceFactoryPlugin : IDeviceFactoryPlugin
	{
		/// <summary>
		/// Held for the plugin's lifetime; the same instances, including the single user selection
		/// service, go into every ServiceWrapper the plugin builds.
		/// </summary>
		private readonly IProductService _productService;
		private readonly ILocaleAppComponent _localeAppComponent;
		private readonly ILogger _logger;
		private readonly ITextAppComponent _textAppComponent;
		private readonly IPopupService _popupService;
		private readonly IChangeTrackingService _changeTrackingService;
		private readonly ICommercialService _commercialService;
		private readonly IInfoWaitingPopUpService _waitingPopUpService;
		private readonly IDialogService _dialogService;
		private readonly IUserSelectionService _userSelectionService;
		private readonly IAccessoryTypeService _accessoryTypeService;

		public RfidSystemsDeviceFactoryPlugin(
			IProductService productService,
			ILocaleAppComponent localeAppComponent,
			ILogger logger,
			ITextAppComponent textAppComponent,
			IPopupService popupService,
			IChangeTrackingService changeTrackingService,
			ICommercialService commercialService,
			IInfoWaitingPopUpService waitingPopUpService,
			IDialogService dialogService,
			IUserSelectionService userSelectionService,
			IAccessoryTypeService accessoryTypeService)
		{
			_productService = productService;
			_localeAppComponent = localeAppComponent;
			_logger = logger;
			_textAppComponent = textAppComponent;
			_popupService = popupService;
			_changeTrackingService = changeTrackingService;
			_commercialService = commercialService;
			_waitingPopUpService = waitingPopUpService;
			_dialogService = dialogService;
			_userSelectionService = userSelectionService;
			_accessoryTypeService = accessoryTypeService;
		}

		/// <summary>
		/// Unlike the identification-communication plugin, this one hands the requested deviceType
		/// on to the created factory.
		/// </summary>
		public DeviceFactory GetDeviceFactory(ISolutionGraph solutionGraph, string deviceType)
		{
			// null is passed in the position where the device factories pass their Device, so this
			// wrapper is built without a device.
			var serviceWrapper = new ServiceWrapper(_productService, _localeAppComponent, _logger,
												_textAppComponent, _popupService, solutionGraph, null,
												_changeTrackingService, _commercialService,
												_waitingPopUpService, _dialogService, _userSelectionService,
												_accessoryTypeService);

			return new RfidSystemsDeviceFactory(serviceWrapper, solutionGraph, deviceType);
		}

		/// <summary>
		/// Returns the shared list of identification device types defined in DeviceTypes rather
		/// than a single type.
		/// </summary>
		public IEnumerable<string> SupportedDeviceTypes
		{
			get { return DeviceTypes.IdentificationSystems.IdentFactoryPluginDeviceTypes; }
		}
	}
}
