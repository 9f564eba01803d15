using System;
using Cyravex.Base.SelectionTool;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Platform.Data.DatabaseService;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.SelectionTool.Platform.Product
{
    /// <summary>
    /// Resolves application module names for a device in a solution graph, or for one article
    /// number, from module lists stored in an application database under three property keys. For a
    /// device, the device type's base list gains each article's extension list when the type's flag
    /// is set and loses each article's exclusion list; the result is then emitted in a fixed order.
    /// GetModule picks one module of a requested kind from that result.
    /// </summary>
    public class ProductApplicationService : IProductApplicationService
    {
        /// <summary>
        /// Database property keys: the base module list, the modules an article removes and the
        /// modules an article adds.
        /// </summary>
        private const string ApplicationModule = "ApplicationModule";
        private const string ApplicationModuleExclusion = "ApplicationModuleExclusion";
        private const string ApplicationModuleExtension = "ApplicationModuleExtension";

        private readonly IApplicationDatabaseService _databaseService;
        private readonly IProductService _productService;

        public ProductApplicationService(IApplicationDatabaseService databaseService, IProductService productService)
        {
            _databaseService = databaseService;
            _productService = productService;
        }

        /// <summary>
        /// Matching is by exact, case-sensitive name, and a null Name falls to the default.
        /// </summary>
        public string GetAssistentModule(DeviceFamily deviceFamily)
        {
            switch (deviceFamily.Name)
            {
                case "Software":
                    return "ConfigurationWizard";
                case "Ipc":
                    return "ConfigurationWizardAssistent";
                default:
                    return "Assistent";
            }
        }

        /// <summary>
        /// Returns null for missing inputs, for an empty module list or for any type other than
        /// "Configurator". A device without a type id makes GetModules yield a single null, so the
        /// list is not empty, but no configurator name matches it and the result is null.
        /// </summary>
        public string GetModule(string applicationModuleType, Device device, ISolutionGraph solutionGraph)
        {
            if (device == null || solutionGraph == null)
                return null;

            var modules = GetModules(device, solutionGraph).ToList();

            if (!modules.Any())
                return null;

            switch (applicationModuleType)
            {
                // return first configurator found
                case "Configurator":
                    // The winner follows the order of GetConfigurators, not the module order: the
                    // first configurator there that also appears in modules is returned.
                    return AppModuleTypes.GetConfigurators().FirstOrDefault(modules.Contains);

            }
            return null;
        }

        public IEnumerable<string> GetModules(Device device, ISolutionGraph solutionGraph)
        {
            // An iterator, so nothing runs until enumeration; on a missing graph or device type
            // the caller receives a single null and enumeration then ends.
            if (solutionGraph == null || device?.DeviceTypeId == null || string.IsNullOrEmpty(device.DeviceTypeId))
            {
                yield return null;
                yield break;
            }

            // This list decides the output order, and a database module missing from it is never
            // returned.
            var modulesOrder = new List<string> {
                "ProjectDeviceProperties",
                "ModularDeviceConfigurator",
                "ConfigurationWizard",
                "ConfigurationWizardAssistent",
                "Limits",
                "PotentialDistribution",
                "IpcConfigurator",
                "PanelControlConfigurator",
                "ArticleSelector",
                "MigrationWizard",
                "SizerConfigurator",
                "PlantConfigurator",
                "IdentConfigurator",
                "IwlanConfigurator",
                "WlanDistanceCalculator",
                "ProductsConfigurator",
                "SimaticNetSoftwareConfigurator",
                "OtherDeviceConfigurator",
                "SitopConfigurator",
                "FieldPgStarterKitConfigurator",
                "MallProductsConfigurator",
                "TelecontrolConfigurator",
                "RemoteNetworksConfigurator",
                "SiriusConfigurator",
                "SiriusOverview",
                "CompetitorMigrator",
                "RuntimeOptions",
                "AutomationSoftwareConnections",
                "EngineeringSoftwareConnections",
                "RuntimeSoftwareConnections",
                "FieldPg",
                "SinemaRemoteConnect",
                "GeneralConnections",
                "SiriusPlantConfigurator",
                "SitopAccessoryConfigurator"
            };

            // Stops a null device here; a device whose type id is null or empty has already
            // ended enumeration after the null above.
            if (device == null)
                yield break;


            //Load device mdule properties
            var applicationModules = _databaseService.GetApplicationPropertyValue(device.DeviceTypeId, ApplicationModule).ToList();

            var graphArticles = DeviceHelper.GetArticles<Article>(solutionGraph, device, false).ToList();

            // Articles are handled in turn, so one article's exclusion also removes a module that
            // an earlier article added, and a later article can add it back.
            foreach (var article in graphArticles)
            {
                var articleAppModules = _databaseService.GetApplicationPropertyValue(article.Mlfb, 
                    ApplicationModuleExtension).ToList();

                // The flag is read for the device type, not the article, so it is the same on
                // every pass; when it is false, the extension lists are fetched but unused.
                if (_productService.GetArticlePropertyValue(device.DeviceTypeId, "NeedArticleForDeviceCreation").AsBool())
                {
                    // The filter is checked lazily as the loop adds, so a name repeated in one
                    // extension list is added only once.
                    foreach (var applicationModule in articleAppModules.Where(
                        applicationModulesArticle => !applicationModules.Contains(
                            applicationModulesArticle)))
                    {
                        applicationModules.Add(applicationModule);
                    }
                }

                //Remove all Modules which are not supported by the article
                foreach (var mod in _databaseService.GetApplicationPropertyValue(article.Mlfb, ApplicationModuleExclusion)
                    .ToList().Where(mod => applicationModules.Contains(mod)))
                {
                    applicationModules.Remove(mod);
                }
            }

            // Example with the flag set: base {Limits, ArticleSelector}, one article adding
            // IpcConfigurator and excluding Limits gives {ArticleSelector, IpcConfigurator}. These
            // are emitted as IpcConfigurator and then ArticleSelector, their order in
            // modulesOrder.
            foreach (var module in modulesOrder)
            {
                if (applicationModules.Contains(module))
                {
                    // Each order entry is yielded at most once, so repeats in applicationModules
                    // never reach the caller.
                    yield return module;
                }
            }
        }

        /// <summary>
        /// This overload is not an iterator, so its checks throw at once: an empty or null number
        /// raises ArgumentNullException, and a true flag raises NotImplementedException.
        /// </summary>
        public IEnumerable<string> GetModules(string articleNumber, bool inclusivDeviceType = false)
        {
            if (string.IsNullOrEmpty(articleNumber))
                throw new ArgumentNullException(nameof(articleNumber));

            if (inclusivDeviceType)
                throw new NotImplementedException("not specified");

            // The base and extension lists are merged with no exclusion step and no fixed
            // ordering.
            var applicationModules = _databaseService.GetApplicationPropertyValue(articleNumber, ApplicationModule).ToList();
            applicationModules.AddRange(_databaseService.GetApplicationPropertyValue(articleNumber, ApplicationModuleExtension));

            // Distinct removes names that appear in both lists or more than once in either.
            return applicationModules.Distinct();
        }
    }
}
