/*
 * Holds the services and working state for a product-selection session and keeps a local solution
 * graph in line with the product data. Callers fill SelectedSubstituteMlfbs with a substitute or a
 * delete flag for each invalid order number. ReplaceInvalidMlfbs then rewrites or removes the
 * matching articles in LocalSolutionGraph. Each rewrite rebuilds the article's network interfaces
 * and ports from ProductService for the new number. The Filter methods narrow article lists by
 * article group, and GetSubsitutedCpus does the same while also applying the pending
 * substitutions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections;
using Cyravex.ComponentModel;
using Cyravex.Graph;
using Cyravex.Logging;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Windows.Prism.Popup;

namespace Cyravex.Talnedor.Program.TiaPortalOpenness.Core
{
    /// <summary>
    /// Most dependencies are injected once and exposed as get-only properties. BackUpGraph,
    /// ChangeTrackingService, InfoWaitingPopUpService, UserSelectionService and HeaderInfos stay
    /// settable after construction.
    /// </summary>
    public class ServiceWrapper : ServiceWrapperBase
    {
        /// <summary>
        /// Stays null until LocalSolutionGraph is first read or assigned, so an assigned graph
        /// takes the place of the lazily created one.
        /// </summary>
        private ISolutionGraph _localSolutionGraph;
        private IDictionary<string, Dictionary<Key, string>> _selectedDeviceTypeAccessoires;
        /// <summary>
        /// Keyed by the order number to replace. Each ProductStatus carries a SubstituteMlfb or a
        /// Delete flag, and both GetSubsitutedCpus and ReplaceInvalidMlfbs read them.
        /// </summary>
        private IDictionary<string, ProductStatus> _selectedSubstituteMlfbs;

        public ServiceWrapper(IProductService productService, ISolutionGraph solutionGraph,
                              ILocaleAppComponent localeAppComponent,
                              ITextAppComponent textAppComponent, ILogger logger,
                              IProductApplicationService productApplicationService,
                              IDialogService dialogService,
                              ICommercialService commercialService,
                              IAccessoryTypeService accessoryTypeService,
                              IDeviceFactoryService deviceFactoryService,
                              IChangeTrackingService changeTrackingService,
                              IUserSelectionService userSelectionService,
                              IInfoWaitingPopUpService infoWaitingPopUpService,
                              IProjectImportExportService projectImportExportService,
                              IPopupService popupService,
                              IBaseUnitOptimizationService baseUnitOptimizationService,
                              IStatisticsService statisticsService)
        {
            ProductService = productService;
            SolutionGraph = solutionGraph;
            LocaleAppComponent = localeAppComponent;
            TextAppComponent = textAppComponent;
            Logger = logger;
            ProductApplicationService = productApplicationService;
            DialogService = dialogService;
            CommercialService = commercialService;
            AccessoryTypeService = accessoryTypeService;
            DeviceFactoryService = deviceFactoryService;
            ChangeTrackingService = changeTrackingService;
            UserSelectionService = userSelectionService;
            InfoWaitingPopUpService = infoWaitingPopUpService;
            ProjectImportExportService = projectImportExportService;
            PopupService = popupService;
            BaseUnitOptimizationService = baseUnitOptimizationService;
            StatisticsService = statisticsService;
        }

        public IAccessoryTypeService AccessoryTypeService { get; }
        public ISolutionGraph BackUpGraph { get; set; }
        public IBaseUnitOptimizationService BaseUnitOptimizationService { get; }
        public IChangeTrackingService ChangeTrackingService { get; set; }
        public ICommercialService CommercialService { get; }
        public IDialogService DialogService { get; }
        public String HeaderInfos { get; set; }
        public IInfoWaitingPopUpService InfoWaitingPopUpService { get; set; }

        /// <summary>
        /// Separate from the injected SolutionGraph. Every replacement, removal and port repair in
        /// this class acts on this graph, which is created empty on first access if nothing was
        /// assigned.
        /// </summary>
        public ISolutionGraph LocalSolutionGraph
        {
            get => _localSolutionGraph ?? (_localSolutionGraph = new SolutionGraph());
            set => _localSolutionGraph = value;
        }

        public IProductApplicationService ProductApplicationService { get; }
        public IProjectImportExportService ProjectImportExportService { get; }

        public IDictionary<string, Dictionary<Key, string>> SelectedDeviceTypeAccessoires
        {
            get
            {
                return _selectedDeviceTypeAccessoires
                    ?? (_selectedDeviceTypeAccessoires = new Dictionary<string, Dictionary<Key, string>>());
            }
        }

        /// <summary>
        /// Created on first access and never replaced, so callers fill this same instance before
        /// calling ReplaceInvalidMlfbs or GetSubsitutedCpus.
        /// </summary>
        public IDictionary<string, ProductStatus> SelectedSubstituteMlfbs
        {
            get
            {
                return _selectedSubstituteMlfbs
                    ?? (_selectedSubstituteMlfbs = new Dictionary<string, ProductStatus>());
            }
        }

        public ISolutionGraph SolutionGraph { get; }
        public IStatisticsService StatisticsService { get; }
        public IUserSelectionService UserSelectionService { get; set; }

        /// <summary>
        /// The order number must be set first, because RepairNetworkInterfacesAndPorts looks up
        /// interfaces for article.Mlfb and would otherwise rebuild them for the old number.
        /// </summary>
        private void ChangeArticle(Article article, String substituteMlfb)
        {
            article.Mlfb = substituteMlfb;

            RepairNetworkInterfacesAndPorts(article);
        }

        private void CreateNetworkInterfaceAndPorts(Article article,
            KeyValuePair<NetworkInterface, IEnumerable<Port>> dbInterfaceAndPorts)
        {
            var dbInterface = dbInterfaceAndPorts.Key;
            var dbPorts = dbInterfaceAndPorts.Value;

            ArticleHelper.AddNetworkInterfaceAndPorts(LocalSolutionGraph, article, dbInterface, dbPorts);
        }

        /// <summary>
        /// The null-conditional call makes this a no-op when no handler is attached to
        /// DevicesCreated.
        /// </summary>
        public void DevicesSuccessfullyCreated()
        {
            DevicesCreated?.Invoke();
        }

        public IEnumerable<Article> FilterBusAdapter(IEnumerable<Article> busAdapterArticles)
        {
            return SolutionProductHelper.GetArticlesByArticleGroup(ProductService, busAdapterArticles, "BusAdapter");
        }

        /// <summary>
        /// Uses the same "Terminalmodule" group as FilterTerminalModules, so both return the same
        /// articles for the same input.
        /// </summary>
        public IEnumerable<Article> FilterConnectionModules(IEnumerable<Article> articles)
        {
            return SolutionProductHelper.GetArticlesByArticleGroup(ProductService, articles, "Terminalmodule");
        }

        public IEnumerable<Article> FilterPlugSet(IEnumerable<Article> articles)
        {
            return SolutionProductHelper.GetArticlesByArticleGroup(ProductService, articles, "SupplyPlug");
        }

        public IEnumerable<Article> FilterCpus(IEnumerable<Article> articles)
        {
            return SolutionProductHelper.GetArticlesByArticleGroup(ProductService, articles, "Cpu");
        }

        public IEnumerable<Article> FilterElectronicalModules(IEnumerable<Article> articles)
        {
            return SolutionProductHelper.GetArticlesByArticleGroup(ProductService, articles, "ElectronicModule");
        }

        /// <summary>
        /// Unlike the other filters, this one queries the passed productService rather than
        /// ProductService. It keeps an article that belongs to any one of the three front connector
        /// groups.
        /// </summary>
        public IEnumerable<Article> FilterFrontPlugs(IProductService productService, IEnumerable<Article> articles)
        {
            return articles.Where(art => productService.IsMemberOfArticleGroup(art.Mlfb, "FrontConnector")
                || productService.IsMemberOfArticleGroup(art.Mlfb, "FrontConnectorWithCable")
                || productService.IsMemberOfArticleGroup(art.Mlfb, "FrontplugModule"));
        }

        public IEnumerable<Article> FilterIms(IEnumerable<Article> articles)
        {
            return SolutionProductHelper.GetArticlesByArticleGroup(ProductService, articles, "Interfacemodule");
        }

        public IEnumerable<Article> FilterMemoryCards(IEnumerable<Article> articles)
        {
            return SolutionProductHelper.GetArticlesByArticleGroup(ProductService, articles, "MemoryCard");
        }

        public IEnumerable<Article> FilterPowerSupply(IEnumerable<Article> articles)
        {
            return SolutionProductHelper.GetArticlesByArticleGroup(ProductService, articles, "PowerSupply");
        }

        public IEnumerable<Article> FilterTerminalModules(IEnumerable<Article> articles)
        {
            return SolutionProductHelper.GetArticlesByArticleGroup(ProductService, articles, "Terminalmodule");
        }

        /// <summary>
        /// Reads the given graph rather than LocalSolutionGraph and flattens the articles of every
        /// device whose DeviceTypeId equals deviceType. The result is lazy, so it reflects the
        /// graph at the time it is enumerated.
        /// </summary>
        public IEnumerable<Article> GetAllArticlesExistingInDevices(ISolutionGraph solutionGraph, String deviceType)
        {
            return solutionGraph.GetIdentifiables<Device>()
                .Where(d => d.DeviceTypeId == deviceType)
                .SelectMany(d => DeviceHelper.GetArticles<Article>(solutionGraph, d, false));
        }

        /// <summary>
        /// An iterator: nothing runs until enumeration, so it sees SelectedSubstituteMlfbs as it is
        /// at that point. Each order number is dropped if marked Delete, swapped for its non-empty
        /// substitute, or kept as is, and only results in the "Cpu" group are yielded. Example:
        /// with A mapped to substitute C, B marked Delete and D unmapped, the first loop gives C
        /// and D, and each is then kept only if it is a CPU.
        /// </summary>
        public IEnumerable<string> GetSubsitutedCpus(IEnumerable<Article> articles)
        {
            var substitutedArticles = new List<string>();

            foreach (var article in articles)
            {
                var substitutedArticle = article.Mlfb;

                var containsArticle = SelectedSubstituteMlfbs.ContainsKey(article.Mlfb);
                // The looked-up value is only used when containsArticle is true, so an absent key
                // never reaches the Delete or SubstituteMlfb checks.
                var articleSubstitute = SelectedSubstituteMlfbs.FirstOrDefault(p => p.Key == article.Mlfb).Value;

                if (containsArticle && articleSubstitute.Delete)
                {
                    continue;
                }

                if (containsArticle && !string.IsNullOrEmpty(articleSubstitute.SubstituteMlfb))
                {
                    substitutedArticle = articleSubstitute.SubstituteMlfb;
                }

                substitutedArticles.Add(substitutedArticle);
            }

            foreach (var article in substitutedArticles)
            {
                if (!ProductService.IsMemberOfArticleGroup(article, "Cpu"))
                {
                    continue;
                }

                yield return article;
            }
        }

        /// <summary>
        /// Searches only LocalSolutionGraph, matching the literal type id.
        /// </summary>
        public IEnumerable<Device> GetUnknownDevices()
        {
            return LocalSolutionGraph.GetIdentifiables<Device>().Where(d => d.DeviceTypeId == "UnknownDeviceType");
        }

        private bool IsVirtualNetworkInterface(NetworkInterface networkInterface)
        {
            return networkInterface.IsVirtual;
        }

        private void RemoveUnnecessaryPorts(NetworkInterface existingInterface,
                                            IEnumerable<Port> existingPorts,
                                            IList<Port> dbExistingPorts)
        {
            // Ports are matched by name only. existingPorts is a list taken before any changes, so
            // removing ports from the graph in the loop does not alter the sequence being
            // filtered.
            var removablePors =
                existingPorts.Where(port => dbExistingPorts.All(p => p.Name != port.Name));

            foreach (var port in removablePors)
            {
                NetworkHelper.DisconnectAndRemovePort(LocalSolutionGraph, port, existingInterface);
            }
        }

        /// <summary>
        /// The flag ends true if the article or any of its accessories has a virtual interface.
        /// Accessory interfaces are applied to the article itself, one accessory at a time, until
        /// an accessory with a virtual interface is met; any later accessories are skipped. The
        /// article's own interfaces come last, with port removal off whenever the flag is true.
        /// Example: for accessories X (no virtual) then Y (virtual), X is applied with removal on,
        /// while Y and the article's own interfaces are applied with removal off.
        /// </summary>
        private void RepairNetworkInterfacesAndPorts(Article article)
        {
            var dbNetworkInfsAndPorts = ProductService.GetNetworkInterfacesWithNetworkPorts(article.Mlfb);
            var networkInterfaceContainsVirtualNetworkInterface = dbNetworkInfsAndPorts.Keys.Any(IsVirtualNetworkInterface);

            var accessories = LocalSolutionGraph.GetAccessories(article);

            foreach (var accessory in accessories)
            {
                if (networkInterfaceContainsVirtualNetworkInterface)
                {
                    continue;
                }

                var ports =
                    ProductService.GetNetworkInterfacesWithNetworkPorts(accessory.Mlfb);

                networkInterfaceContainsVirtualNetworkInterface =
                    ports.Keys.Any(IsVirtualNetworkInterface);

                foreach (var interfaceAndPort in ports)
                {
                    UpdateNetworkInterfacesAndPorts(article, interfaceAndPort, !networkInterfaceContainsVirtualNetworkInterface);
                }
            }

            foreach (var interfaceAndPorts in dbNetworkInfsAndPorts)
            {
                UpdateNetworkInterfacesAndPorts(article, interfaceAndPorts, !networkInterfaceContainsVirtualNetworkInterface);
            }
        }

        private void ReplaceArticle(Article article, String substituteMlfb)
        {
            ChangeArticle(article, substituteMlfb);
        }

        /// <summary>
        /// Entries with neither a substitute nor Delete are left alone. A non-empty substitute wins
        /// over Delete, because UpdateMlfbsInSolution replaces whenever a substitute is given and
        /// removes only when it is empty.
        /// </summary>
        public void ReplaceInvalidMlfbs()
        {
            foreach (var substituteMlfbPair in SelectedSubstituteMlfbs)
            {
                var invalidMlfb = substituteMlfbPair.Key;
                var substituteMlfb = substituteMlfbPair.Value.SubstituteMlfb;

                if (String.IsNullOrEmpty(substituteMlfb) && !substituteMlfbPair.Value.Delete)
                {
                    continue;
                }

                UpdateMlfbsInSolution(invalidMlfb, substituteMlfb);
            }
        }

        private void UpdateMlfbsInSolution(String invalidMlfb, String substituteMlfb)
        {
            // The copy made by ToList keeps removals in the loop from altering the sequence being
            // iterated.
            foreach (var article in LocalSolutionGraph.GetIdentifiables<Article>().ToList())
            {
                if (!String.IsNullOrEmpty(substituteMlfb) && article.Mlfb == invalidMlfb)
                {
                    ReplaceArticle(article, substituteMlfb);
                }
                else if (article.Mlfb == invalidMlfb)
                {
                    LocalSolutionGraph.Remove(article);
                }
            }
        }

        /// <summary>
        /// Interfaces are matched to the article's existing ones by name only. A missing interface
        /// is created with all its ports, and an existing one is updated in place.
        /// </summary>
        private void UpdateNetworkInterfacesAndPorts(Article article,
            KeyValuePair<NetworkInterface, IEnumerable<Port>> dbInterfaceAndPorts, Boolean removeOldPorts)
        {
            var existingInterface = LocalSolutionGraph.GetNetworkInterfaces(article)
                .FirstOrDefault(ni => ni.Name == dbInterfaceAndPorts.Key.Name);

            if (null == existingInterface)
            {
                //the network interface not exist in the article
                CreateNetworkInterfaceAndPorts(article, dbInterfaceAndPorts);
            }
            else
            {
                UpdateNetworkInterfaceWithPorts(dbInterfaceAndPorts, existingInterface, removeOldPorts);
            }
        }

        /// <summary>
        /// Interface properties are overwritten from the product data, then ports are matched by
        /// name. Missing ports are created, and existing ones take the product's PlugTypeGroup and
        /// Sort.
        /// </summary>
        private void UpdateNetworkInterfaceWithPorts(KeyValuePair<NetworkInterface, IEnumerable<Port>> dbInterfaceAndPorts, NetworkInterface existingInterface, Boolean removeOldPorts)
        {
            var dbInterface = dbInterfaceAndPorts.Key;
            var dbExistingPorts = dbInterfaceAndPorts.Value.ToList();

            existingInterface.NetworkType = dbInterface.NetworkType;
            existingInterface.IsVirtual = dbInterface.IsVirtual;
            existingInterface.PositionInArticle = dbInterface.PositionInArticle;

            // This list is taken before any ports are added, so newly created ports are never
            // candidates for removal below.
            var existingPorts = LocalSolutionGraph.GetPorts(existingInterface).ToList();

            foreach (var dbExistingPort in dbExistingPorts)
            {
                var exsistingPort =
                    existingPorts.FirstOrDefault(port => port.Name == dbExistingPort.Name);

                //the ports not exist
                if (null == exsistingPort)
                {
                    var createdPort = SolutionFactory.CreatePort(dbExistingPort.Name, existingInterface,
                        dbExistingPort.PlugTypeGroup, dbExistingPort.Sort);

                    LocalSolutionGraph.AddPorts(existingInterface, createdPort.Yield());

                    continue;
                }

                exsistingPort.PlugTypeGroup = dbExistingPort.PlugTypeGroup;
                exsistingPort.Sort = dbExistingPort.Sort;
            }

            // When this is false, ports on the interface that the product data no longer lists are
            // kept.
            if (removeOldPorts)
            {
                RemoveUnnecessaryPorts(existingInterface, existingPorts, dbExistingPorts);
            }
        }

        /// <summary>
        /// Raised only through DevicesSuccessfullyCreated.
        /// </summary>
        internal event Action DevicesCreated;
    }
}
