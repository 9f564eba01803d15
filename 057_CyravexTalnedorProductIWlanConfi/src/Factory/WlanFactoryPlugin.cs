/*
 * Registers and exports itself as an IDeviceFactoryPlugin so the host can discover it. It receives
 * eight services through its MEF importing constructor and advertises one device type, IWLAN. Each
 * GetDeviceFactory call creates a new WlanDeviceFactory and passes it those services together with
 * the caller's solution graph and device type.
 */
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.DeviceCreation;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections;
using Cyravex.ComponentModel;
using Cyravex.Logging;
using Cyravex.Plugin;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Factory
{
    [Register(typeof(IDeviceFactoryPlugin))]
    [Export(typeof(IDeviceFactoryPlugin))]
    public class WlanFactoryPlugin : IDeviceFactoryPlugin
    {
        private readonly ILocaleAppComponent _localeAppComponent;
        private readonly IProductService _productService;
        private readonly ILogger _logger;
        private readonly IChangeTrackingService _changeTrackingService;
        private readonly ICommercialService _commercialService;
        private readonly ITextAppComponent _textAppComponent;
        private readonly IDialogService _dialogService;
        private readonly IInfoWaitingPopUpService _waitingPopUpService;

        /// <summary>
        /// MEF calls this constructor with the exported services, and the plugin only stores them
        /// so it can hand them to each factory.
        /// </summary>
        [ImportingConstructor]
        public WlanFactoryPlugin(ILocaleAppComponent localeAppComponent, IProductService productService, ILogger logger,
            IChangeTrackingService changeTrackingService,
            ICommercialService commercialService, ITextAppComponent textAppComponent, IDialogService dialogService,
            IInfoWaitingPopUpService waitingPopUpService)
        {
            _localeAppComponent = localeAppComponent;
            _productService = productService;
            _logger = logger;
            _changeTrackingService = changeTrackingService;
            _commercialService = commercialService;
            _textAppComponent = textAppComponent;
            _dialogService = dialogService;
            _waitingPopUpService = waitingPopUpService;
        }

        public IEnumerable<string> SupportedDeviceTypes => "IWLAN".Yield();

        /// <summary>
        /// deviceType is passed through without being checked against SupportedDeviceTypes. Every
        /// factory shares the plugin's service instances but gets the graph the caller supplies.
        /// </summary>
        public DeviceFactory GetDeviceFactory(ISolutionGraph solutionGraph, string deviceType)
        {
            return new WlanDeviceFactory(_localeAppComponent, _productService, _logger, _changeTrackingService,
                _commercialService, _textAppComponent, _dialogService, _waitingPopUpService, solutionGraph, deviceType);
        }
    }
}
