/*
 * Stores the locale and text components, global solution graph, product service and logger passed
 * to the constructor in members inherited from ServiceWrapperBase. It then fills RadioLicences
 * from a product-specific service resolved through ServiceLocator.Current. Because that lookup
 * runs inside the constructor, the locator must be able to supply IProductSpecificService whenever
 * a wrapper is built.
 */
using System.Collections.Generic;
using Cyravex.Base.Locale;
using Cyravex.Base.Text;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific.Services;
using Cyravex.Logging;
using Cyravex.ServiceLocation;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model
{
    public class ServiceWrapper : ServiceWrapperBase
    {
        public ServiceWrapper(ILocaleAppComponent localeAppComponent, ISolutionGraph globalSolutionGraph, IProductService productService, ILogger logger, ITextAppComponent textAppComponent)
        {
            LocaleAppComponent = localeAppComponent;
            GlobalSolutionGraph = globalSolutionGraph;
            ProductService = productService;
            Logger = logger;
            TextAppComponent = textAppComponent;
            SetRadioLicences();
        }

        private void SetRadioLicences()
        {
            IProductSpecificService iwlanSpecificService = ServiceLocator.Current.GetInstance<IProductSpecificService>();
            RadioLicences = iwlanSpecificService.GetRadioLicenceDictionary();
        }

        /// <summary>
        /// Maps each string key to a list of licence objects. The public setter lets callers
        /// replace the dictionary the constructor assigned.
        /// </summary>
        public Dictionary<string, List<RadioLicenceObject>> RadioLicences { get; set; }
    }
}
