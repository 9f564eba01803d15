/*
 * Bundles the locale, text, product, popup, logging and device factory services with the global
 * solution graph into one object. Each constructor argument is assigned to the matching inherited
 * property. The result calculator, factory, view models and triggered actions then take this
 * single dependency.
 */
using Cyravex.Base.Locale;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Base.Text;
using Cyravex.Windows.Prism.Popup;

namespace Cyravex.Talnedor.Product.TelecontrolConfigurator.Core
{
    public class ServiceWrapper : ServiceWrapperBase
    {
        public ServiceWrapper(
            ILocaleAppComponent localeAppComponent,
            ISolutionGraph globalSolutionGraph,
            IProductService productService,
            ILogger logger,
            ITextAppComponent textAppComponent,
            IPopupService popupService,
            IDeviceFactoryService deviceFactoryService)
        {
            // No argument is checked here; each value is stored exactly as passed.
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
