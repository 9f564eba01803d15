/*
 * Popup view model that gathers recommendations for the device types and article Mlfbs found in
 * the solution graph, groups them by the localized device family text, and shows the items of one
 * selected group. The constructor prepares its own meta infos, resolves services and subscribes to
 * SelectCatalogItemsMessage, then builds Groupings in Init. SelectedIndex drives
 * CurrentDisplayedItems through property change notification. A message that carries a catalog
 * item closes the popup, and both Dispose and Reset remove the subscription.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ValueObjects;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections;
using Cyravex.DesignPatterns;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.ServiceLocation;
using Cyravex.Text;
using Cyravex.Windows.Prism.Popup;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Recommendation.ViewModels
{
    internal class RecommendationViewModel : BasePopupViewModel
    {
        #region Fields

        private readonly ILocaleAppComponent _localeAppComponent;
        private readonly IMessenger _messenger;
        private readonly CatalogMetaInfos _metaInfos;
        private readonly IRecommendationService _recommendationService;
        private ICommercialService _commercialService;
        private ILogger _logger;
        private IProductService _productService;
        private int _selectedIndex;
        private ISolutionGraph _solutionGraph;
        private ITextProvider<string> _textProvider;

        #endregion Fields

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="RecommendationViewModel"/> class.
        /// </summary>
        /// <param name="localeAppComponent">The locale application component.</param>
        /// <param name="recommendationService">The recommendation service.</param>
        /// <param name="messenger">The messenger.</param>
        /// <param name="metaInfos">The meta infos.</param>
        public RecommendationViewModel(ILocaleAppComponent localeAppComponent
                                       , IRecommendationService recommendationService
                                       , IMessenger messenger
                                       , CatalogMetaInfos metaInfos)
        {
            _localeAppComponent = localeAppComponent;
            _recommendationService = recommendationService;
            _messenger = messenger;

            // The two flags below are set on this new instance, not on the object that was passed
            // in.
            _metaInfos = metaInfos != null ? new CatalogMetaInfos(metaInfos) : new CatalogMetaInfos();
            _metaInfos.IgnoreSubCatalog = true;
            _metaInfos.UseNormalImages = true;
            // DefineServices must run before Init, because Init calls the product service it
            // resolves.
            DefineServices();
            Init();
        }

        #endregion Construction

        #region Properties

        /// <summary>
        /// Gets the current displayed items.
        /// </summary>
        /// <value>
        /// The current displayed items.
        /// </value>
        public IList<RecommendationItemViewModel> CurrentDisplayedItems
        {
            get
            {
                // An out-of-range index such as -1, or one equal to Groupings.Count, yields null
                // instead of throwing.
                return SelectedIndex < 0 || SelectedIndex >= Groupings.Count ? null : Groupings[SelectedIndex].Value;
            }
        }

        /// <summary>
        /// Gets or sets the groupings of RecommendationItemViewModels
        /// </summary>
        /// <value>
        /// The persisted groupings.
        /// </value>
        public List<KeyValuePair<string, IList<RecommendationItemViewModel>>> Groupings { get; set; }

        /// <summary>
        /// Gets or sets the index of the selected grouping item.
        /// </summary>
        /// <value>The index of the selected.</value>
        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                _selectedIndex = value;
                // Notifies CurrentDisplayedItems because its value is derived from SelectedIndex;
                // this is raised on every set, even when the value does not change.
                RaisePropertyChanged(() => CurrentDisplayedItems);
            }
        }

        /// <summary>
        /// Resolved from the service locator on first use and cached afterwards.
        /// </summary>
        private ISolutionGraph SolutionGraph => _solutionGraph ?? (_solutionGraph = ServiceLocator.Current.GetInstance<ISolutionGraph>());

        #endregion Properties

        private RecommendationItemViewModel CreateRecommendationItemViewModels(CatalogItem recommendedItem, int index)
        {
            return new RecommendationItemViewModel(recommendedItem, _metaInfos, index);
        }

        private IList<RecommendationItemViewModel> DeepFilterChildren(IEnumerable<CatalogItem> list)
        {
            if (list == null)
                return new List<RecommendationItemViewModel>();

            // currentDepth is captured by the lambda and grows by one for every kept item, so
            // items are numbered 1, 2, 3 and so on in the order DepthFlatten yields them. ToList
            // runs this once, so re-enumerating the result does not create new view models or keep
            // counting.
            var currentDepth = 1;
            return list
                .Select(g => g)
                .DepthFlatten(g => g.Children)
                .Where(g => g.IsArticle || g.IsDeviceType)
                .Select(child => CreateRecommendationItemViewModels(child, currentDepth++))
                .ToList();
        }

        private void DefineServices()
        {
            var locator = ServiceLocator.Current;
            // With no locator, the services stay null and no subscription is made.
            if (null == locator)
                return;
            _logger = locator.GetInstance<ILogger>();
            _productService = locator.GetInstance<IProductService>();
            _textProvider = locator.GetInstance<ITextProvider<string>>();
            _commercialService = locator.GetInstance<ICommercialService>();
            // This subscription is removed again in Dispose and in Reset.
            _messenger.Subscribe<SelectCatalogItemsMessage>(OnSelectCatalogItemsMessage);
        }

        public override void Dispose()
        {
            _messenger.Unsubscribe<SelectCatalogItemsMessage>(OnSelectCatalogItemsMessage);
            base.Dispose();
        }

        private void Init()
        {
            // Device type ids and article Mlfbs are combined into one sequence of identifiers for
            // the recommendation service.
            var deviceIdentifiers = SolutionGraph.GetIdentifiables<Device>().Select(device => device.DeviceTypeId);
            var articleIdentifiers = SolutionGraph.GetIdentifiables<Article>().Select(article => article.Mlfb);

            var identifiables = deviceIdentifiers.Concat(articleIdentifiers);

            var allRecommendations = _recommendationService.GetRecommendationForIdentifiables(identifiables,
                SolutionGraph).ToList();

            // Recommendations whose device family resolves to the same localized text share a
            // group; ?. passes a null name when no family is found.
            var groupedRecommendations = allRecommendations.GroupBy(item => _productService.GetText(CatalogItemHelper.TryGetDeviceFamily(item)?.Name, _localeAppComponent.CurrentCulture)).ToList();

            // Each group's items are flattened through their children into numbered item view
            // models, keyed by the group text.
            Groupings = groupedRecommendations.Select(group => new KeyValuePair<string, IList<RecommendationItemViewModel>>(group.Key, DeepFilterChildren(group.Select(g => g)))).ToList();
        }

        private void OnSelectCatalogItemsMessage(SelectCatalogItemsMessage selectCatalogItemsMessage)
        {
            // Messages that are null or have no catalog item leave the popup open.
            if (null == selectCatalogItemsMessage?.CatalogItem)
                return;
            ClosePopup();
        }

        public override void Reset()
        {
            // After Reset, selecting a catalog item no longer closes this popup.
            _messenger.Unsubscribe<SelectCatalogItemsMessage>(OnSelectCatalogItemsMessage);
            base.Reset();
        }
    }
}
