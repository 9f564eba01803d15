/*
 * Plugin entry point that advertises the supported device types and hands out device factories.
 * The constructor stores the injected services. GetDeviceFactory passes them, together with the
 * caller's solution graph and device type, into a new SiriusDeviceFactory.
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
using Cyravex.Windows.Prism.Popup;

namespace Cyravex.Talnedor.Product.SiriusConfigurator.Factory
{
	public class SiriusFactoryPlugin : IDeviceFactoryPlugin
	{
		/// <summary>
		/// These services are not used here; they are only forwarded to each factory created.
		/// </summary>
		private readonly IAccessoryTypeService _accessoryTypeService;
		private readonly ILocaleAppComponent _localeAppComponent;
		private readonly IProductService _productService;
		private readonly IConfigurationWizardService _configurationWizardService;
		private readonly IPopupService _popupService;
		private readonly ILogger _logger;
		private readonly IChangeTrackingService _changeTrackingService;
		private readonly ICommercialService _commercialService;
		private readonly ITextAppComponent _textAppComponent;
		private readonly IDialogService _dialogService;
		private readonly IInfoWaitingPopUpService _waitingPopUpService;

		public SiriusFactoryPlugin(
			ILocaleAppComponent localeAppComponent, IAccessoryTypeService accessoryTypeService, IProductService productService, 
			IConfigurationWizardService configurationWizardService, IPopupService popupService, ILogger logger, 
			IChangeTrackingService changeTrackingService, ICommercialService commercialService, ITextAppComponent textAppComponent,
			IDialogService dialogService, IInfoWaitingPopUpService waitingPopUpService)
		{

			_localeAppComponent = localeAppComponent;
			_accessoryTypeService = accessoryTypeService;
			_productService = productService;
			_configurationWizardService = configurationWizardService;
			_popupService = popupService;
			_logger = logger;
			_changeTrackingService = changeTrackingService;
			_commercialService = commercialService;
			_textAppComponent = textAppComponent;
			_dialogService = dialogService;
			_waitingPopUpService = waitingPopUpService;
		}

		/// <summary>
		/// The device types this plugin answers for.
		/// </summary>
		public IEnumerable<string> SupportedDeviceTypes => DeviceTypes.Sirius.All;
		/// <summary>
		/// Every call returns a new factory, so two requests for the same graph and type get
		/// separate instances. The device type is passed through as given and becomes the factory's
		/// DeviceType.
		/// </summary>
		public DeviceFactory GetDeviceFactory(ISolutionGraph solutionGraph, string deviceType)
		{
			return new SiriusDeviceFactory(_localeAppComponent, _accessoryTypeService, _productService, _configurationWizardService,
				_popupService, _logger, _changeTrackingService, _commercialService, _textAppComponent, _dialogService,
				_waitingPopUpService, solutionGraph, deviceType);
		}
	}

}
