/*
 * Gathers the application services the configurator needs by storing each injected instance in the
 * matching property of ServiceWrapperBase, so calculators and view models receive them all through
 * one object.
 */
using Cyravex.Base.Locale;
using Cyravex.Base.Text;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Windows.Prism.Popup;

namespace Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Core
{
    public class ServiceWrapper : ServiceWrapperBase
    {
        /// <summary>
        /// No argument is checked for null; each value is stored exactly as passed.
        /// </summary>
        public ServiceWrapper(ILocaleAppComponent localeAppComponent, ISolutionGraph globalSolutionGraph, IProductService productService,
                              ILogger logger, ITextAppComponent textAppComponent, IPopupService popupService,
                              IDeviceFactoryService deviceFactoryService)
        {
            LocaleAppComponent = localeAppComponent;
            GlobalSolutionGraph = globalSolutionGraph;
            ProductService = productService;
            Logger = logger;
            TextAppComponent = textAppComponent;
            PopupService = popupService;
            DeviceFactoryService = deviceFactoryService;
        }
    }
}
