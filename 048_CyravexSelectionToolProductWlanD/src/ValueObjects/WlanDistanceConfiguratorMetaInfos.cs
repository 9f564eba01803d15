/*
 * Bundles the services the WLAN distance configurator needs, passed in once through the
 * constructor: logging, dialogs, printing, solution graph, product data and locale. The properties
 * have private setters, so the references stay fixed after construction. It also offers one helper
 * that reads a product article property as an integer.
 */
using Cyravex.Base.Locale;
using Cyravex.Base.SelectionTool.Printing;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Logging;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Linq;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Helper;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Printing;

namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.ValueObjects
{
    public class WlanDistanceConfiguratorMetaInfos
    {
        public WlanDistanceConfiguratorMetaInfos(ISolutionGraph solutionGraph, IProductService productService,
            ILocaleAppComponent localeAppComponent, ILogger logger, IDialogService dialogService, IPrintingService printingService)
        {
            Logger = logger;
            DialogService = dialogService;
            PrintingService = printingService;
            SolutionGraph = solutionGraph;
            ProductService = productService;
            LocaleAppComponent = localeAppComponent;
        }

        public IDialogService DialogService { get; private set; }
        public ILocaleAppComponent LocaleAppComponent { get; private set; }
        public ILogger Logger { get; private set; }
        public IPrintingService PrintingService { get; private set; }
        public IProductService ProductService { get; private set; }
        public ISolutionGraph SolutionGraph { get; private set; }

        /// <summary>
        /// Looks up the named property for the given article number through ProductService, then
        /// converts the result with AsInt, so any lookup or conversion behaviour comes from those
        /// two calls.
        /// </summary>
        public int GetIntPropertyValue(string mlfb, string propertyName)
        {
            return ProductService.GetArticlePropertyValue(mlfb, propertyName).AsInt();
        }
    }
}
