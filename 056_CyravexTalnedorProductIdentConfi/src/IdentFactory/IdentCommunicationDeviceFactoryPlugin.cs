/*
 * Connects the identification-communication device factory to device creation. It holds the
 * services injected once at construction and, on each request, builds a new
 * IdentCommunicationDeviceFactory bound to the solution graph given with that request.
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

namespace Cyravex.Talnedor.Product.IdentConfigurator.IdentFactory
{
	public class IdentCommunicationDeviceFactoryPlugin : IDeviceFactoryPlugin
	{
		/// <summary>
		/// Services received once and passed unchanged into each factory this plugin creates.
		/// </summary>
		private readonly IAccessoryTypeService _accessoryTypeService;
		private readonly IChangeTrackingService _changeTrackingService;
		private readonly ICommercialService _commercialService;
		private readonly IDialogService _dialogService;
		private readonly ILocaleAppComponent _localeAppComponent;
		private readonly ILogger _logger;
		private readonly IPopupService _popupService;
		private readonly IProductService _productService;
		private readonly ITextAppComponent _textAppComponent;
		private readonly IInfoWaitingPopUpService _waitingPopUpService;

		public IdentCommunicationDeviceFactoryPlugin(
			IProductService productService,
			ILocaleAppComponent localeAppComponent,
			ILogger logger,
			ITextAppComponent textAppComponent,
			IPopupService popupService,
			IChangeTrackingService changeTrackingService,
			ICommercialService commercialService,
			IInfoWaitingPopUpService waitingPopUpService,
			IDialogService dialogService,
			IAccessoryTypeService accessoryTypeService)
		{
			_localeAppComponent = localeAppComponent;
			_logger = logger;
			_textAppComponent = textAppComponent;
			_popupService = popupService;
			_changeTrackingService = changeTrackingService;
			_commercialService = commercialService;
			_waitingPopUpService = waitingPopUpService;
			_dialogService = dialogService;
			_accessoryTypeService = accessoryTypeService;
			_productService = productService;
		}

		/// <summary>
		/// Yields exactly one device type, the identification-communication type.
		/// </summary>
		public IEnumerable<string> SupportedDeviceTypes
		{
			get { yield return DeviceTypes.IdentificationSystems.IdentCommunication; }
		}

		/// <summary>
		/// Each call returns a new IdentCommunicationDeviceFactory with modifyExistingDevice set to
		/// false. The factory shares this plugin's services and is bound to the caller's solution
		/// graph.
		/// </summary>
		public DeviceFactory GetDeviceFactory(ISolutionGraph solutionGraph, string deviceType)
		{
            return new IdentCommunicationDeviceFactory(_productService, _localeAppComponent, _logger, _textAppComponent, _popupService, solutionGraph, _changeTrackingService, _commercialService, _waitingPopUpService, _dialogService, _accessoryTypeService, false);
		}
	}
}
