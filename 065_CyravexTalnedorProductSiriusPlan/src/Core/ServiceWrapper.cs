/*
 * Bundles the services this configurator uses into one object. The constructor takes the solution
 * graph, the locale and text components, the logger, and the product, popup, device factory and
 * configuration wizard services, and stores each one in a property inherited from
 * ServiceWrapperBase.
 */
using Cyravex.Base.Locale;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Logging;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Base.Text;
using Cyravex.Windows.Prism.Popup;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Base.Services;

namespace Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core
{
    internal class ServiceWrapper : ServiceWrapperBase
    {
        #region Constructors

        public ServiceWrapper(ISolutionGraph solutionGraph,
            ILocaleAppComponent localeAppComponent,
            ILogger logger,
            IProductService productService,
            ITextAppComponent textAppComponent,
            IPopupService popupService,
            IDeviceFactoryService deviceFactoryService,
            IConfigurationWizardService configurationWizardService)
        {
            // The solution graph argument is stored as GlobalSolutionGraph. The other seven
            // arguments go to properties named after their types.
            GlobalSolutionGraph = solutionGraph;
            LocaleAppComponent = localeAppComponent;
            Logger = logger;
            ProductService = productService;
            TextAppComponent = textAppComponent;
            PopupService = popupService;
            DeviceFactoryService = deviceFactoryService;
            ConfigurationWizardService = configurationWizardService;
        }
        #endregion
    }
}
