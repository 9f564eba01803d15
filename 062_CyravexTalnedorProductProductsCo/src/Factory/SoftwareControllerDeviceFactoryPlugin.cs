/*
 * Supplies factories for the "S7_1500_Software_Controller" device type. The constructor stores
 * eleven services. Each GetDeviceFactory call builds a new SoftwareControllerDeviceFactory from
 * those services plus the solution graph passed in, so the graph is chosen per call while the
 * services are shared by every factory returned. SupportedDeviceTypes lists the single type string
 * that SoftwareControllerDeviceFactory also reports as its DeviceType, which is how a caller can
 * match this plugin to that device type.
 */
using System.Collections.Generic;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.DeviceCreation;
using Cyravex.Base.Services;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ComponentModel;
using Cyravex.Logging;

namespace Cyravex.Talnedor.Product.ProductsConfigurator.Factory
{
    /// <inheritdoc />
    /// <summary>
    /// Device factory plugin for software controller devices.
    /// </summary>
    public class SoftwareControllerDeviceFactoryPlugin : IDeviceFactoryPlugin
    {
        /// <summary>
        /// The plugin keeps no solution graph; that is supplied to each GetDeviceFactory call,
        /// while these services are passed unchanged into every factory created.
        /// </summary>
        private readonly IAccessoryTypeService _accessoryTypeService;
        private readonly IChangeTrackingService _changeTrackingService;
        private readonly ICommercialService _commercialService;
        private readonly IDialogService _dialogService;
        private readonly ILocaleAppComponent _localeAppComponent;
        private readonly ILogger _logger;
        private readonly IProductService _productService;
        private readonly IStateMachineClientApplication _stateMachineClientApplication;
        private readonly IStateMachineClientBusiness _stateMachineClientBusiness;
        private readonly ITextAppComponent _textAppComponent;
        private readonly IInfoWaitingPopUpService _waitingPopUpService;

        /// <summary>
        /// Plugin to generate devices of device type "S7_1500_Software_Controller".
        /// </summary>
        public SoftwareControllerDeviceFactoryPlugin(ILocaleAppComponent localeAppComponent,
            IAccessoryTypeService accessoryTypeService, IProductService productService,
            ITextAppComponent textAppComponent, IStateMachineClientBusiness stateMachineClientBusiness,
            IStateMachineClientApplication stateMachineClientApplication, IChangeTrackingService changeTrackingService,
            ILogger logger, IInfoWaitingPopUpService waitingPopUpService, ICommercialService commercialService,
            IDialogService dialogService)
        {
            _localeAppComponent = localeAppComponent;
            _accessoryTypeService = accessoryTypeService;
            _productService = productService;
            _textAppComponent = textAppComponent;
            _stateMachineClientBusiness = stateMachineClientBusiness;
            _stateMachineClientApplication = stateMachineClientApplication;
            _changeTrackingService = changeTrackingService;
            _logger = logger;
            _waitingPopUpService = waitingPopUpService;
            _commercialService = commercialService;
            _dialogService = dialogService;
        }

        /// <inheritdoc />
        /// <summary>
        /// All device types supported by this plugin.
        /// </summary>
        public IEnumerable<string> SupportedDeviceTypes
        {
            get
            {
                // Only this one type is yielded, and it must equal the DeviceType string of
                // SoftwareControllerDeviceFactory.
                yield return "S7_1500_Software_Controller";
            }
        }

        /// <inheritdoc />
        /// <summary>
        /// Returns a device factory for device type "S7_1500_Software_Controller".
        /// </summary>
        /// <param name="solutionGraph">Solution</param>
        /// <param name="deviceType">Device type</param>
        /// <returns>SoftwareControllerDeviceFactory</returns>
        public DeviceFactory GetDeviceFactory(ISolutionGraph solutionGraph, string deviceType)
        {
            // The deviceType argument is not read, so any requested type yields a software
            // controller factory; modifyExistingDevice is always false here.
            return new SoftwareControllerDeviceFactory(_localeAppComponent, _accessoryTypeService, _productService, solutionGraph, _textAppComponent, _stateMachineClientBusiness, _stateMachineClientApplication, _changeTrackingService, _logger, _waitingPopUpService, _commercialService, _dialogService, false);
        }
    }
}
