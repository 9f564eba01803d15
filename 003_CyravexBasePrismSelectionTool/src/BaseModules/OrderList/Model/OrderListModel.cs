using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Cyravex.Base.AppComponents.Rules;
using Cyravex.Base.Globalization;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.Model.Data;
using Cyravex.Base.Prism.SelectionTool.Helper;
using Cyravex.Base.Services;
using Cyravex.Base.Settings;
using Cyravex.Base.Text;
using Cyravex.Base.Web;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting;
using Cyravex.Business.Messages;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.States;
using Cyravex.Collections.Generic;
using Cyravex.ComponentModel;
using Cyravex.DesignPatterns;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.ServiceLocation;
using Cyravex.Windows.Prism.Popup;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.Model
{
    /// <summary>
    /// This class provides the OrderList.
    /// </summary>
    public class OrderListModel : INotifyPropertyChanged, IObserver, IOrderListModelPresenter
    {
        /// <summary>
        /// Base-Url of the specification-text-service
        /// </summary>
        private const string SpecificationTextFallBackUrl = "http://specification-texts.example";

        /// <summary>
        /// Connection service used for web requests.
        /// </summary>
        private readonly IConnectionService _connectionService;

        /// <summary>
        /// field for variable CreateOrderDeltaInOrderItem
        /// </summary>
        private OrderItem _createOrderDeltaInOrderItem;

        /// <summary>
        /// field for variable FileExportPath.
        /// </summary>
        private string _fileExportPath;

        /// <summary>
        /// Service to open the InfoWaiting PopUp.
        /// </summary>
        private IInfoWaitingPopUpService _infoWaitingPopUpService;

        /// <summary>
        /// The optimized OrderList to print a more shorten OrderList.
        /// </summary>
        private IList<OrderItem> _optimizedOrderItems;

        /// <summary>
        /// List of <see cref="OrderItem"/>s which are in the OrderList.
        /// </summary>
        private ObservableCollection<OrderItem> _orderListItems;

        /// <summary>
        /// List of <see cref="Identifiable"/> which are selected in the OrderList.
        /// </summary>
        private ObservableCollection<Identifiable> _orderListSelections;

        /// <summary>
        /// field for variable RemoveOrderDeltaInOrderItem
        /// </summary>
        private OrderItem _removeOrderDeltaInOrderItem;

        /// <summary>
        /// <see cref="IViolationReceiver"/> used to validate and complementize the solution
        /// </summary>
        private IViolationReceiver _violationReceiver;

        /// <summary>
        /// Notification of MVVM properties which has changed.
        /// </summary>
        public const string CreateOrderDeltaInOrderItemChanged = "CreateOrderDeltaInOrderItemChanged";

        /// <summary>
        /// Notification of MVVM properties which has changed.
        /// </summary>
        public const string LocaleAppComponentChanged = "LocaleAppComponentChanged";

        /// <summary>
        /// Notification of MVVM properties which has changed.
        /// </summary>
        public const string OrderItemChanged = "OrderItemChanged";

        /// <summary>
        /// Notification of MVVM properties which has changed.
        /// </summary>
        public const string OrderListItemsChanged = "OrderListItemsChanged";

        /// <summary>
        /// Notification of MVVM properties which has changed.
        /// </summary>
        public const string OrderListSelectionChanged = "OrderListSelectionChanged";

        /// <summary>
        /// Notification of MVVM properties which has changed.
        /// </summary>
        public const string RemoveOrderDeltaInOrderItemChanged = "RemoveOrderDeltaInOrderItemChanged";

        /// <summary>
        /// Notification of MVVM properties which has changed
        /// </summary>
        public const string FileExportPathChanged = "FileExportPathChanged";


        /// <summary>
        /// Initialize a new instance of the <see cref="OrderListModel"/> class.
        /// </summary>
        public OrderListModel()
        {
            var locator = ServiceLocator.Current;

            ChangeTracking = locator.GetInstance<IChangeTrackingService>();
            AppSettings = locator.GetInstance<IAppSettingsBase>();
            CommercialService = locator.GetInstance<ICommercialService>();
            CommercialService.MallConnectionChanged += OnMallConnectionChanged;
            DialogService = locator.GetInstance<IDialogService>();
            LocaleAppComponent = locator.GetInstance<ILocaleAppComponent>();
            LocaleText = locator.GetInstance<ITextAppComponent>();
            Logger = locator.GetInstance<ILogger>();
            Messenger = locator.GetInstance<IMessenger>();
            ProductService = locator.GetInstance<IProductService>();
            PopupService = locator.GetInstance<IPopupService>();
            StatisticsService = locator.GetInstance<IStatisticsService>();
            RecommendationService = locator.GetInstance<IRecommendationService>();
            SolutionGraph = locator.GetInstance<ISolutionGraph>();
            BusinessStateMachineClient = locator.GetInstance<IStateMachineClientBusiness>();
            BusinessStateMachineClient.Subscribe<SolutionClosedState>(OnSolutionClosedState);
            WaitingPopUpService = locator.GetInstance<InfoWaitingPopUpService>();
            _connectionService = ServiceLocator.Current.GetInstance<IConnectionService>();
            LocaleAppComponent.CultureChanged += OnLocaleAppComponentChanged;
            // Both handlers subscribe to IdentifiableMessage. The filter makes each one receive
            // only its own message type.
            Messenger.Subscribe<IdentifiableMessage>(
                OnOrderDeltaRemovedMessage,
                (message) => message is OrderDeltaRemovedMessage);
            Messenger.Subscribe<IdentifiableMessage>(
                OnOrderDeltaCreatedMessage,
                (message) => message is OrderDeltaCreatedMessage);
        }

        /// <summary>
        /// Summarizes all accessible settings for this application
        /// </summary>
        public IAppSettingsBase AppSettings { get; set; }

        /// <summary>
        /// Get <see cref="IStateMachineClientBusiness"/> instance.
        /// </summary>
        public IStateMachineClientBusiness BusinessStateMachineClient { get; private set; }

        /// <summary>
        /// Gets the ChangeTracking manager
        /// </summary>
        public IChangeTrackingService ChangeTracking { get; private set; }

        /// <summary>
        /// Instance of <see cref="ICommercialService"/>
        /// </summary>
        public ICommercialService CommercialService { get; private set; }

        /// <summary>
        /// This Property is used for creation of orderdeltas. It holds the created orderdelta and after that the new fitting orderItem is set.
        /// This Property is used by the <see cref="OrderListDataGrid"/>. It is an intermediate step to insert the orderdelta into the already existing datacontext.
        /// </summary>
        public OrderItem CreateOrderDeltaInOrderItem
        {
            get { return _createOrderDeltaInOrderItem; }
            set
            {
                _createOrderDeltaInOrderItem = value;
                // Raised on every set, even with the same line, so the data grid handles each
                // created delta.
                OnPropertyChanged(CreateOrderDeltaInOrderItemChanged);
            }
        }

        /// <summary>
        /// Gets <see cref="IDialogService"/> instance.
        /// </summary>
        public IDialogService DialogService { get; private set; }

        /// <summary>
        /// This Property stores the currently chosen path for export
        /// </summary>
        public string FileExportPath
        {
            get { return _fileExportPath; }
            set
            {
                _fileExportPath = value;
                OnPropertyChanged(FileExportPathChanged);
            }
        }

        /// <summary>
        /// The service implementation to show a <see cref="InfoWaitingPopUp"/>.
        /// </summary>
        public IInfoWaitingPopUpService InfoWaitingPopUpService
        {
            get
            {
                return _infoWaitingPopUpService ??
                       (_infoWaitingPopUpService = ServiceLocator.Current.GetInstance<InfoWaitingPopUpService>());
            }
        }

        /// <summary>
        /// Instance of <see cref="ILocaleAppComponent"/>.
        /// </summary>
        public ILocaleAppComponent LocaleAppComponent { get; private set; }

        /// <summary>
        /// Gets <see cref="ITextAppComponent"/> instance.
        /// </summary>
        public ITextAppComponent LocaleText { get; private set; }

        /// <summary>
        /// Instance of <see cref="ILogger"/>.
        /// </summary>
        public ILogger Logger { get; private set; }

        /// <summary>
        /// Instance of <see cref="IMessenger"/>.
        /// </summary>
        public IMessenger Messenger { get; private set; }

        /// <summary>
        /// Get or sets the optimized OrderListShown in the OrderList/>.
        /// </summary>
        public IList<OrderItem> OptimizedOrderItems
        {
            get { return _optimizedOrderItems ?? (_optimizedOrderItems = new List<OrderItem>()); }
            set { _optimizedOrderItems = value; }
        }

        /// <summary>
        /// Dependent from print export settings for <see cref="IOrderListModelPresenter"/> this boolean marks, if articles should be optimized in order list, by recognition of equal mlfb.
        /// </summary>
        public bool OptimizeOrderList { get; set; }

        /// <summary>
        /// OrderItemArrangement in OrderList
        /// </summary>
        public string OrderItemArrangement { get; set; }

        /// <summary>
        /// List of <see cref="OrderItem"/>s which are in the OrderList.
        /// </summary>
        public ObservableCollection<OrderItem> OrderListItems
        {
            get { return _orderListItems ?? (_orderListItems = new ObservableCollection<OrderItem>()); }
        }

        /// <summary>
        /// List of <see cref="Identifiable"/> s which are selected in the OrderList.
        /// </summary>
        public ObservableCollection<Identifiable> OrderListSelections
        {
            get { return _orderListSelections ?? (_orderListSelections = new ObservableCollection<Identifiable>()); }
        }

        /// <summary>
        /// <see cref="IPopupService"/> to show popups.
        /// </summary>
        public IPopupService PopupService { get; set; }

        /// <summary>
        /// Instance of <see cref="IProductService"/>.
        /// </summary>
        public IProductService ProductService { get; private set; }

        /// <summary>
        /// Instance of <see cref="IRecommendationService"/>
        /// </summary>
        public IRecommendationService RecommendationService { get; set; }

        /// <summary>
        /// This Property is used for removal of orderItems because of deletion of orderdeltas. It holds the orderItem. After that a new
        /// ordeItem is created.
        /// This Property is used by the <see cref="OrderListDataGrid"/>. It is an intermediate step to remove the orderItem which holded the beloning orderdelta.
        /// </summary>
        public OrderItem RemoveOrderDeltaInOrderItem
        {
            get { return _removeOrderDeltaInOrderItem; }
            set
            {
                _removeOrderDeltaInOrderItem = value;
                // Raised on every set, even with the same line, so the data grid handles each
                // removed delta.
                OnPropertyChanged(RemoveOrderDeltaInOrderItemChanged);
            }
        }

        /// <summary>
        /// Instance of <see cref="ISolutionGraph"/>.
        /// </summary>
        public ISolutionGraph SolutionGraph { get; private set; }


        /// <summary>
        /// reference to the IStatisticsApplicationService which is used to start short time analytics during debugging
        /// </summary>
        public IStatisticsService StatisticsService { get; set; }

        /// <summary>
        /// Get <see cref="IViolationReceiver"/> instance.
        /// </summary>
        public IViolationReceiver ViolationReceiver
        {
            get
            {
                return _violationReceiver ?? (_violationReceiver = ServiceLocator.Current.GetInstance<IViolationReceiver>());
            }
        }

        /// <summary>
        /// The service implementation to show a <see cref="InfoWaitingPopUp"/>.
        /// </summary>
        public IInfoWaitingPopUpService WaitingPopUpService { get; set; }

        /// <summary>
        /// This method appends the orderItems.
        /// </summary>
        /// <param name="orderItems"> A list with orderItems </param>
        private void AddOrderItems(IList<OrderItem> orderItems)
        {
            if (orderItems.Any())
            {
                foreach (var orderItem in orderItems)
                {
                    OrderListItems.Add(orderItem);
                }
            }

            // Prices are requested even when nothing was added. RefreshCommercials returns early
            // for an empty list.
            RefreshCommercials(orderItems);
        }

        /// <summary>
        /// This method adds OrderItems to the OderList
        /// </summary>
        /// <param name="orderItemRelation"> A dictionary with all orderdeltas </param>
        /// <param name="newOrderItems"> A list with all orderitems to add </param>
        /// <param name="addableArticle"> An article which should be added to the list </param>
        /// <param name="device"> The parent device of the article </param>
        private void AddToOrderList(
            IDictionary<Identifiable, IEnumerable<OrderDelta>> orderItemRelation,
            IList<OrderItem> newOrderItems,
            Article addableArticle,
            Device device)
        {
            // A null value means the deltas of this device are not cached yet for the current
            // pass.
            var orderDeltas = orderItemRelation.GetKeyValue(device);

            if (orderDeltas == null)
            {
                var enumerable = SolutionGraph.GetOrderDeltas(device).ToList();
                orderItemRelation.SetKeyValue(device, enumerable);
                orderDeltas = enumerable;
            }

            var project = SolutionGraph.GetProject(device);
            // The delta is the first one on the device with the article's Mlfb, or null when none
            // fits.
            CreateNewOrderItem(newOrderItems, addableArticle, device, project, GetSuitableOrderDelta(addableArticle, orderDeltas));
        }

        /// <summary>
        /// This methode will handle article count changes
        /// </summary>
        /// <param name="orderItem">Order position it could be etiher article or a Order</param>
        /// <param name="article">The changed count.</param>
        /// <returns>In case you want to delete the article this method will return the order position, so that this cen ben removed after iteration</returns>
        private OrderItem ChangedArticleCount(OrderItem orderItem, Article article)
        {
            // An ordered article joins the matched line unless an article with the same Id is
            // already in it. Prices for the line's Mlfb are then requested again.
            if (article.IsOrder)
            {
                var articleWithQuantity =
                    orderItem.Articles.Where(orderItemArticle => orderItemArticle.Id == article.Id).FirstOrDefault();

                if (null == articleWithQuantity)
                {
                    orderItem.Articles.Add(article);
                }

                // reinitialise CommercialData
                CommercialService.GetCommercialDatasAsync(
                    new List<string>() { orderItem.ArticleMlfb },
                    OnCommercialDatasCallback);
            }
            else
            {
                // An article that is no longer ordered is dropped from the line. When it is the
                // last article, the whole line is returned so the caller removes it after its loop
                // instead of leaving an empty line. A null return means there is nothing to
                // remove.
                if (1 < orderItem.Articles.Count)
                {
                    orderItem.Articles.Remove(article);
                }
                else
                {
                    return orderItem;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the child articles of a module. Members of the BaseUnit and BaseUnitCover groups
        /// are left out only when the property ConfigurationControlBaseUnit is the string
        /// "WithBaseUnit". A missing or non-string value returns all children, so those children
        /// count as excludable.
        /// </summary>
        private IEnumerable<Article> CheckChildrenForBaseUnitsAndCovers(Article module)
        {
            var controlBaseUnitProp =
                module.GetProperty("ConfigurationControlBaseUnit");

            var childArticles = ArticleHelper.GetArticles<Article>(SolutionGraph, module, false).ToList();

            if (controlBaseUnitProp == null)
            {
                return childArticles;
            }

            if (!(controlBaseUnitProp is string))
            {
                return childArticles;
            }

            // The string comparison is ordinal and case-sensitive.
            if ((controlBaseUnitProp as string) == "WithBaseUnit")
            {
                return childArticles
                    .Where(article => !ProductService.IsMemberOfArticleGroup(article.Mlfb, "BaseUnit"))
                    .ToList()
                    .Where(
                        article =>
                            !ProductService.IsMemberOfArticleGroup(
                                article.Mlfb,
                                "BaseUnitCover"))
                    .ToList();
            }

            return childArticles;
        }

        /// <summary>
        /// Removes all entries from the collection for <see cref="OrderItem"/>s without firing the collection update event. This method is to hold back "Print" events while loading projects.
        /// </summary>
        public void ClearOrderItemsWithoutEvents()
        {
            // Uses the backing field, so no collection is created when none exists yet. No
            // PropertyChanged notification is raised.
            if (_orderListItems != null)
            {
                _orderListItems.Clear();
            }
        }

        /// <summary>
        /// This method determines the relation between an <see cref="Article"/> and the <see cref="OrderDelta"/>, if the article is part of an <see cref="ArticleContainer"/>.
        /// </summary>
        /// <param name="removableOrderItems"> A list with all orderitems to remove </param>
        /// <param name="orderItemRelation"> A dictionary with all orderdeltas </param>
        /// <param name="solution"> The parent solution of the article </param>
        /// <param name="newOrderItems"> A list with all orderitems to add </param>
        /// <param name="addableArticle"> An article which should be added to the list </param>
        /// <param name="container"> Current parent </param>
        /// <param name="ignoreIsOrderProperty"> Flag to ignore the IsOrder property condition for adding articles </param>
        private void CreateContainerOrderDelta(
            ICollection<OrderItem> removableOrderItems,
            IDictionary<Identifiable, IEnumerable<OrderDelta>> orderItemRelation,
            Solution solution,
            IList<OrderItem> newOrderItems,
            Article addableArticle,
            ArticleContainer container,
            bool ignoreIsOrderProperty = false)
        {
            // Check if the article as part of an articlecontainer is already part of the orderlist
            var relatedOrderDelta = GetSuitableOrderListItem(addableArticle, container);

            if (relatedOrderDelta != null)
            {
                removableOrderItems.Add(ChangedArticleCount(relatedOrderDelta, addableArticle));
                return;
            }


            if ((addableArticle.IsOrder) || ignoreIsOrderProperty)
            {
                var orderDeltas = orderItemRelation.GetKeyValue(solution);

                if (orderDeltas == null)
                {
                    var enumerable = SolutionGraph.GetOrderDeltas(container).ToList();
                    orderItemRelation.SetKeyValue(container, enumerable);
                    orderDeltas = enumerable;
                }

                CreateNewOrderItem(newOrderItems, addableArticle, container, GetSuitableOrderDelta(addableArticle, orderDeltas));
            }
        }

        /// <summary>
        /// This method creates an orderitem for an article to add in the orderlist.
        /// </summary>
        /// <param name="newOrderItems"> A list with all orderitems to add </param>
        /// <param name="article"> An article which should be added to the list </param>
        /// <param name="device"> Current parent device </param>
        /// <param name="project"> project </param>
        /// <param name="suitableOrderDelta"> orderdelta for the orderitem </param>      
        private void CreateNewOrderItem(IList<OrderItem> newOrderItems, Article article, Device device, Project project, OrderDelta suitableOrderDelta)
        {
            // Articles of one pass with the same device and Mlfb are merged, so one pass yields at
            // most one new line per device and Mlfb.
            var orderItem = newOrderItems.FirstOrDefault(item => item.Device == device && item.ArticleMlfb == article.Mlfb);
            if (orderItem != null)
            {
                orderItem.Articles.Add(article);
                return;
            }

            // Before the new line is created, the article is taken out of existing lines on the
            // same device, matched by article Id. This keeps it from counting in an old and a new
            // line at once.
            var oldOrderItems = GetSuitableOrderListItem(article).Where(item => item.Device.Id == device.Id);
            foreach (var oldOrderItem in oldOrderItems)
            {
                oldOrderItem.Articles.Remove(article);
            }

            var newOrderItem = new OrderItem()
            {
                Articles = new List<Article>() { article },
                Device = device,
                Project = project,
                OrderDelta = suitableOrderDelta
            };

            newOrderItems.Add(newOrderItem);
        }

        /// <summary>
        /// This method creates an orderitem for the orderlist.
        /// </summary>
        /// <param name="newOrderItems"> A list with all orderitems to add </param>
        /// <param name="article"> An article which should be added to the list </param>
        /// <param name="articleContainer"> Current parent container </param>
        /// <param name="suitableOrderDelta"> orderdelta for the orderitem </param>
        public void CreateNewOrderItem(
            IList<OrderItem> newOrderItems,
            Article article,
            ArticleContainer articleContainer,
            OrderDelta suitableOrderDelta)
        {
            // Create an OrderItem
            var orderItem = newOrderItems.FirstOrDefault(item => item.ArticleContainer == articleContainer && item.ArticleMlfb == article.Mlfb);
            if (orderItem != null)
            {
                orderItem.Articles.Add(article);
                return;
            }

            // Same rule as the device overload: the article leaves older lines of this container
            // before a new line takes it.
            var oldOrderItems = GetSuitableOrderListItem(article).Where(item => item.ArticleContainer.Id == articleContainer.Id);
            foreach (var oldOrderItem in oldOrderItems)
            {
                oldOrderItem.Articles.Remove(article);
            }

            var newOrderItem = new OrderItem()
            {
                Articles = new List<Article>() { article },
                ArticleContainer = articleContainer,
                OrderDelta = suitableOrderDelta
            };

            newOrderItems.Add(newOrderItem);
        }

        /// <summary>
        /// This method creates orderitems to print in the orderlist.
        /// </summary>
        /// <param name="addableArticles"> List of all articles which has to be printed </param>
        /// <param name="removableOrderItems">A list with all orderitems to remove</param>
        /// <param name="orderItemRelation"> A dictionary with all orderdeltas </param>
        /// <param name="solution"> The parent solution of the article </param>
        /// <param name="newOrderItems">A list with all orderitems to add</param>
        /// <param name="ignoreIsOrderProperty"> Flag to ignore the IsOrder property condition for adding articles </param>
        private void CreateOrderItems(
            IEnumerable<Article> addableArticles,
            List<OrderItem> removableOrderItems,
            Dictionary<Identifiable, IEnumerable<OrderDelta>> orderItemRelation,
            Solution solution,
            List<OrderItem> newOrderItems,
            bool ignoreIsOrderProperty = false)
        {
            foreach (var addableArticle in addableArticles)
            {
                // Check if the article is part of an articlecontainer
                var container = ArticleHelper.GetArticleContainer(SolutionGraph, addableArticle);

                if (null != container)
                {
                    CreateContainerOrderDelta(
                        removableOrderItems,
                        orderItemRelation,
                        solution,
                        newOrderItems,
                        addableArticle,
                        container,
                        ignoreIsOrderProperty);
                }
                else
                {
                    CreatePlainOrderDelta(removableOrderItems, orderItemRelation, newOrderItems, addableArticle, ignoreIsOrderProperty);
                }
            }
        }

        /// <summary>
        /// This method determines the relation between an <see cref="Article"/> and the <see cref="OrderDelta"/> for articles which are not part of an <see cref="ArticleContainer"/>.
        /// </summary>
        /// <param name="removableOrderItems"> A list with all orderitems to remove </param>
        /// <param name="orderItemRelation"> A dictionary with all orderdeltas </param>
        /// <param name="newOrderItems"> A list with all orderitems to add </param>
        /// <param name="addableArticle"> An article which should be added to the list </param>
        /// <param name="ignoreIsOrderProperty"> Flag to ignore the IsOrder property condition for adding articles </param>
        private void CreatePlainOrderDelta(
            ICollection<OrderItem> removableOrderItems,
            IDictionary<Identifiable, IEnumerable<OrderDelta>> orderItemRelation,
            IList<OrderItem> newOrderItems,
            Article addableArticle,
            bool ignoreIsOrderProperty = false)
        {
            var device = SolutionGraph.GetDevice(addableArticle);
            // An article without a device is neither added nor removed here.
            if (null == device)
            {
                return;
            }

            // Check if the article is already part of the orderlist
            var relatedOrderDelta = GetSuitableOrderListItem(addableArticle, device);

            if (relatedOrderDelta != null)
            {
                // ChangedArticleCount may return null. That entry stays in the list, and the later
                // removal matches nothing for it.
                removableOrderItems.Add(ChangedArticleCount(relatedOrderDelta, addableArticle));
                return;
            }

            // Check if the article should be added to the orderlist
            if ((addableArticle.IsOrder) || ignoreIsOrderProperty)
            {
                AddToOrderList(orderItemRelation, newOrderItems, addableArticle, device);
            }
        }

        /// <summary>
        /// Clears the selections and order items.
        /// </summary>
        public void Dispose()
        {
            OrderListSelections.Clear();
            OrderListItems.Clear();
            OptimizedOrderItems.Clear();
        }

        /// <summary>
        /// Gets the connected commercial data for the given mlfb.
        /// </summary>
        private void GetAndSetCommercialPricesForArticles(IEnumerable<string> mlfbs)
        {
            if (WaitingPopUpService != null)
            {
                WaitingPopUpService.SetInfoText(
                    "Print.StatusInfo.2",
                    LocaleText);
            }

            // Blocks until the data arrives, then applies it through the same callback as the
            // asynchronous path.
            var result = CommercialService.GetCommercialDatas(mlfbs);
            OnCommercialDatasCallback(result);
        }

        /// <summary>
        /// Transform a sender object to an <see cref="IEnumerable{Device}"/>.
        /// </summary>
        private IEnumerable<Device> GetDevicesFromSender(object sender)
        {
            // Accepts either a device sequence or a change-tracking batch whose entries start with
            // the changed object.
            var senderDevices = sender as IEnumerable<Device>
                                ?? ((IEnumerable)sender).Cast<object>()
                                .Where(item => ((IEnumerable<object>)item).FirstOrDefault() is Device)
                                .Select(item => ((IEnumerable<object>)item).FirstOrDefault() as Device)
                                .ToList();

            return senderDevices;
        }

        /// <summary>
        /// This method checks removable parts of the orderlist. Only articles which are not connected to important configurationoptions should appear
        /// </summary>
        /// <param name="device">Device which is currently examined </param>
        /// <param name="activeOptions"> active configurationOptions </param>
        /// <returns> List of inexcludable articles</returns>
        private IEnumerable<Article> GetExcludedArticles(Device device, IEnumerable<ConfigurationOption> activeOptions)
        {
            var modules = DeviceHelper.GetModulesPluggedInRacks(SolutionGraph, device);
            // Racks not connected to any active option are excludable as a whole.
            var excludableVirtualArticlesIn =
                DeviceHelper.GetRacks(SolutionGraph, device, false)
                .Where(rack => !activeOptions.Any(option => ConfigurationOptionHelper.IsConnected(
                    SolutionGraph,
                    option,
                    rack)))
                .Cast<Article>();
            // Modules plugged into racks are excludable when no active option is connected to
            // them.
            var excludableArticlesIn =
                modules
                .Where(
                    module =>
                    !activeOptions.Any(
                        option => (ConfigurationOptionHelper.IsConnected(SolutionGraph, option, module))))
                .Cast<Article>()
                .ToList();
            // Children of excludable modules are excludable too. The exception is base units and
            // covers, when the module's property asks for them.
            var excludableBuCoverAndBuIn =
                excludableArticlesIn.SelectMany(CheckChildrenForBaseUnitsAndCovers).ToList();

            // Union drops duplicates, so an article reached both directly and as a module child is
            // listed once.
            var totalExcludableArticles =
                excludableVirtualArticlesIn.Union(excludableArticlesIn).Union(excludableBuCoverAndBuIn).ToList();
            return totalExcludableArticles;
        }

        /// <summary>
        /// This method creates for every device, which is part of the spefiedation text order, all infos which are needed.
        /// </summary>
        private IEnumerable<Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.Model.Data.SpecificationTextDevice>
            GetSpecificationTextDevices()
        {
            var devices = new List<SpecificationTextDevice>();

            foreach (var orderItem in OrderListItems)
            {
                var description = ProductService.GetArticleText(
                    orderItem.ArticleMlfb,
                    LocaleAppComponent.CurrentCulture,
                    null);
                devices.Add(
                    new Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.Model.Data.SpecificationTextDevice(
                        orderItem.ArticleMlfb,
                        description,
                        orderItem.ExportQuantity));
            }

            return devices;
        }

        /// <summary>
        /// This method determines the orderdelta for the given article.
        /// </summary>
        /// <param name="article"> The given article </param>
        /// <param name="orderDeltas"> List of all related orderdeltas </param>
        /// <returns>The <see cref="OrderDelta"/>.</returns>
        private OrderDelta GetSuitableOrderDelta(Article article, IEnumerable<OrderDelta> orderDeltas)
        {
            // Both a null delta list and a missing Mlfb match produce a line without a delta.
            return orderDeltas == null ? null : orderDeltas.FirstOrDefault(orderDelta => orderDelta.Mlfb == article.Mlfb);
        }

        /// <summary>
        /// Indication if an article which is given is already listed.
        /// </summary>
        /// <param name="article"> <see cref="Article"/> to search for in the OrderList </param>
        /// <returns>List of possible <see cref="OrderItem"/>.</returns>
        private IEnumerable<OrderItem> GetSuitableOrderListItem(Article article)
        {
            // Matches by article Id over all lines, so one article can report several lines.
            // ToList materializes the result, which lets callers change the Articles of these
            // lines while iterating it.
            return OrderListItems
                .SelectMany(orderItem => orderItem.Articles, (orderItem, orderItemArticle) => new { orderItem, orderItemArticle })
                .Where(a => a.orderItemArticle.Id == article.Id)
                .Select(a => a.orderItem)
                .ToList();
        }

        /// <summary>
        /// Indication if an article which is a part of an <see cref="ArticleContainer"/> is already listed.
        /// </summary>
        /// <param name="article"> <see cref="Article"/> to search for in the OrderList </param>
        /// <param name="container"> <see cref="ArticleContainer"/> in which the article is listed </param>
        /// <returns>An <see cref="OrderItem"/>.</returns>
        private OrderItem GetSuitableOrderListItem(Article article, ArticleContainer container)
        {
            // Container lines are matched by container Id and Mlfb only. Unlike device lines, the
            // row text is not compared.
            return OrderListItems.FirstOrDefault(
                orderItem =>
                orderItem.ArticleContainer != null && orderItem.ArticleContainer.Id == container.Id &&
                orderItem.ArticleMlfb == article.Mlfb);
        }

        private OrderItem GetSuitableOrderListItem(Article article, Device device)
        {
            // Lines on a device are keyed by the Mlfb, a semicolon, and then the text
            // GetEcRowsAsRawText returns with a comma separator. A line matches only if its
            // SummaryValue equals this string exactly. The same Mlfb with different row text
            // therefore forms separate lines.
            var comparisonValue =
                $"{article.Mlfb};{ArticleHelper.GetEcRowsAsRawText(article, ",", true)}";
            return OrderListItems.FirstOrDefault(
                orderItem =>
                orderItem.Device != null && orderItem.Device.Id == device.Id &&
                orderItem.SummaryValue == comparisonValue);
        }

        /// <summary>
        /// This method investigates the given <see cref="Article"/>s and distinguishes the two lists of parameters in excludable and includable parts for the orderlist.
        /// </summary>
        /// <param name="articles"> List of all articles </param>
        /// <param name="removableArticles"> List of all articles which havto be hided </param>
        /// <param name="addableArticles"> List of all articles which must appear </param>
        private void InvestigateArticles(
            IEnumerable<Article> articles,
            out List<Article> removableArticles,
            out List<Article> addableArticles)
        {
            removableArticles = new List<Article>();
            addableArticles = new List<Article>();

            foreach (var article in articles)
            {
                // Articles without a parent device are kept while they exist in the graph and
                // removed otherwise. Option codes play no part for them.
                var device = SolutionGraph.GetParent<Device>(article);

                // check if the article has a device parent
                if (null == device)
                {
                    // check if the article exists at all
                    if (!SolutionGraph.Exists(article))
                    {
                        removableArticles.Add(article);
                    }
                    else
                    {
                        addableArticles.Add(article);
                    }
                }
                else
                {
                    var isDeviceWithConfigControl =
                        GraphPropertiesHelper.GetBooleanPropery(device, "ConfigurationControl");

                    // Check if the article is part of the graph
                    if (SolutionGraph.Exists(article))
                    {
                        // The active options are read again for each article that has a device.
                        var activeOptions =
                            ConfigurationOptionHelper.GetConfigurationOptions(SolutionGraph)
                            .Where(opt => opt.Selected)
                            .ToList();
                        if (isDeviceWithConfigControl)
                        {
                            // If it is a device with ConfigurationControl we should have at least one active option selected to exclude non-slave-articles (excludable parts)
                            if (ShouldExcludeNonSlaveArticle(article, activeOptions, device))
                            {
                                removableArticles.Add(article);
                            }
                            else
                            {
                                addableArticles.Add(article);
                            }
                        }
                        else
                        {
                            // If it's not a device with a ConfigurationControl we have to check, if the option code for this device depends on other devices which has a
                            // ConfigurationControl. We should exclude part of the orderlist with such additional devices as well like if it would be a device with ConfigurationControl.
                            if (device.DeviceTypeId == "IoLink"
                                || device.DeviceTypeId == "AsInterface")
                            {
                                if (ShouldExcludeSlaveArticle(activeOptions, device))
                                {
                                    removableArticles.Add(article);
                                    continue;
                                }
                            }
                            
                            addableArticles.Add(article);
                        }
                    }
                    else
                    {
                        // It is not part of the Graph, so it should be removed.
                        removableArticles.Add(article);
                    }
                }
            }
        }

        private bool ShouldExcludeArticle(Article addableArticle, List<ConfigurationOption> activeOptions, bool isDeviceWithConfigControl, Device device)
        {
            if (isDeviceWithConfigControl)
            {
                // If it is a device with ConfigurationControl we should have at least one active option selected to exclude non-slave-articles (excludable parts)
                if (ShouldExcludeNonSlaveArticle(addableArticle, activeOptions, device))
                {
                    return true;
                }
            }
            else
            {
                // If it's not a device with a ConfigurationControl we have to check, if the option code for this device depends on other devices which has a
                // ConfigurationControl. We should exclude part of the orderlist with such additional devices as well like if it would be a device with ConfigurationControl.
                if (device.DeviceTypeId == "IoLink" || device.DeviceTypeId == "AsInterface")
                {
                    if (ShouldExcludeSlaveArticle(activeOptions, device))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Filters the change notifications which are relevant for the orderlist.
        /// </summary>
        /// <param name="subject">Informed <see cref="ChangeTrackingInfo"/> object</param>
        /// <param name="args">Information about change. Structure is type specific.</param>
        public IEnumerable<IEnumerable<object>> NotificationFilter(object subject, object args)
        {
            // Each entry of the batch is a sequence whose first element is the changed object.
            // Only articles, devices, containers and configuration options pass. When nothing
            // passes, the method returns null rather than an empty list.
            if (subject is IEnumerable<IEnumerable<object>>)
            {
                var result = new List<IEnumerable<object>>();

                foreach (var enumerable in (IEnumerable<IEnumerable<object>>)subject)
                {
                    var item = enumerable.ToList();
                    if (item[0] is Article) result.Add(item);
                    if (item[0] is Device) result.Add(item);
                    if (item[0] is ArticleContainer) result.Add(item);
                    if (item[0] is ConfigurationOption) result.Add(item);
                }

                if (0 < result.Count)
                {
                    return new List<IEnumerable<object>>(result);
                }
            }

            return null;
        }

        /// <summary>
        /// Update ObservableCollection of <see cref="OrderItem"/>.
        /// </summary>
        public void ObserverSubjectUpdated(object sender, object arg)
        {
            // Order deltas are handled first and configuration options last. The option step runs
            // a full RefreshOrderItems over the whole graph, which repeats the article, selection
            // and container steps. The total price event is raised once, after all steps.
            UpdateActionForOrderDeltas(sender);
            UpdateActionForArticle(sender);
            UpdateOrderListSelection(sender);
            UpdateActionForArticleContainer(sender);
            UpdateActionForConfigurationOption(sender);
            RaiseRefreshTotalPrize();
        }

        /// <summary>
        /// Callback from CommercialDataService which called with CommercialData for all given Mlfbs
        /// </summary>
        /// <param name="commercialDatas">All <see cref="CommercialData"/> requested for the list of OrderItems</param>
        private void OnCommercialDatasCallback(IEnumerable<CommercialData> commercialDatas)
        {
            if (commercialDatas == null)
            {
                return;
            }

            // Only a non-empty IList is applied. Any other sequence is ignored, and the view is
            // not notified.
            var commercialDataList = commercialDatas as IList<CommercialData>;
            if (commercialDataList == null || !commercialDataList.Any())
            {
                return;
            }

            // Set for all OrderItems the CommercialData of their main Article
            foreach (var orderItem in OrderListItems)
            {
                // Each data entry is matched to a line through the Id of any article the line
                // holds. If several entries match one line, the last one in the list stays.
                foreach (var commercialData in commercialDataList)
                {
                    if (commercialData.Article != null)
                    {
                        var commercialArticle = orderItem.Articles.FirstOrDefault(article => article.Id == commercialData.Article.Id);

                        if (null == commercialArticle)
                        {
                            continue;
                        }

                        orderItem.CommercialData = commercialData;
                    }
                }
            }

            // The view is notified once, after all lines are updated, rather than once per line.
            OnPropertyChanged(OrderListItemsChanged);
        }

        private void OnLocaleAppComponentChanged(CultureInfo culture)
        {
            OnPropertyChanged(LocaleAppComponentChanged);
        }

        /// <summary>
        /// Callback, if the mall became (dis)connected
        /// </summary>
        private void OnMallConnectionChanged()
        {
            // On reconnect, all lines are priced again. On disconnect, only the view is told, so
            // it rebinds the list after the connection is lost.
            if (CommercialService.IsConnected())
            {
                RefreshCommercials(OrderListItems);
            }
            else
            {
                // notify the view after the previous connection is lost
                OnPropertyChanged(OrderListItemsChanged);
            }
        }

        /// <summary>
        /// This method handles the creation of orderdeltas
        /// </summary>
        /// <param name="message">Information about change. Structure is type specific</param>
        private void OnOrderDeltaCreatedMessage(IdentifiableMessage message)
        {
            if (message == null)
            {
                throw new OrderListException("message is null.");
            }

            var createMessage = message as OrderDeltaCreatedMessage;

            if (createMessage == null)
            {
                throw new OrderListException("message is not from type OrderDeltaCreatedMessage.");
            }

            if (null == createMessage.OrderDelta)
            {
                throw new OrderListException("orderdelta is null");
            }

            var orderDeltaParent = SolutionGraph.GetParent(createMessage.OrderDelta);

            OrderItem createdOrderitem;

            // The parent of the orderdelta is either a device or a container
            if (orderDeltaParent is Device)
            {
                // A delta under a device is tied to that device's line with the same Mlfb, and one
                // under a container to the container's line. Any other parent is an error.
                createdOrderitem =
                    OrderListItems.FirstOrDefault(
                        orderItem => orderItem.Device != null && orderItem.Device.Id == orderDeltaParent.Id &&
                                     orderItem.ArticleMlfb == createMessage.OrderDelta.Mlfb);
            }
            else if (orderDeltaParent is ArticleContainer)
            {
                createdOrderitem =
                    OrderListItems.FirstOrDefault(
                        orderItem => orderItem.ArticleContainer != null &&
                                     orderItem.ArticleContainer.Id == orderDeltaParent.Id &&
                                     orderItem.ArticleMlfb == createMessage.OrderDelta.Mlfb);
            }
            else
            {
                throw new OrderListException("orderdelta has no device or solution");
            }

            // Unlike removal, a created delta without a matching line throws.
            if (createdOrderitem == null)
            {
                throw new OrderListException("Can not find a matching.");
            }

            // The delta is set before the notification, so the data grid finds it on the line when
            // CreateOrderDeltaInOrderItem changes.
            createdOrderitem.OrderDelta = createMessage.OrderDelta;
            CreateOrderDeltaInOrderItem = createdOrderitem;
            OrderItemHasChanged();
        }

        /// <summary>
        /// This method handles the removal of orderdeltas
        /// </summary>
        /// <param name="message">Information about change. Structure is type specific</param>
        private void OnOrderDeltaRemovedMessage(IdentifiableMessage message)
        {
            if (message == null)
            {
                throw new OrderListException("message is null.");
            }

            var removeMessage = message as OrderDeltaRemovedMessage;

            if (removeMessage == null)
            {
                throw new OrderListException("message is not from type OrderDeltaRemovedMessage.");
            }

            if (null == removeMessage.OrderDelta)
            {
                throw new OrderListException("orderdelta is null");
            }

            // The line is found by delta Id, not by reference.
            var removedOrderitem =
                OrderListItems.Where(
                    item =>
                    item.OrderDelta != null).FirstOrDefault(item => item.OrderDelta.Id == removeMessage.OrderDelta.Id);

            // Sometimes the orderdelta is already removed. No problem...
            if (removedOrderitem == null)
            {
                return;
            }

            removedOrderitem.OrderDelta = null;
            // The delta is cleared before the data grid is told which line lost it.
            RemoveOrderDeltaInOrderItem = removedOrderitem;
        }

        /// <summary>
        /// Event to signal changes of observed MVVM proporties.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Event to signal changes of observed MVVM proporties.
        /// </summary>
        /// <param name="propertyName">Name of the muteable property.</param>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Callback for closing state states.
        /// Clear <see cref="OrderListItems"/>, <see cref="OrderListSelections"/>.
        /// </summary>
        private void OnSolutionClosedState(SolutionClosedState state)
        {
            OrderListItems.Clear();
            OrderListSelections.Clear();
        }

        /// <summary>
        /// CallBack for the <see cref="OrderListDataGrid"/>, which is invoked by addition or removal of orderdeltas
        /// </summary>
        public void OrderItemHasChanged()
        {
            OnPropertyChanged(OrderItemChanged);
        }

        /// <summary>
        /// Refresh event for the handling with <see cref="OrderListDataGrid"/>.
        /// This Event is fired, when the method ObserverSubjectUpdated (which is activated by a ChangeTracking Event) is invoked.
        /// </summary>
        private void RaiseRefreshTotalPrize()
        {
            if (RefreshTotalPrize != null)
            {
                RefreshTotalPrize();
            }
        }

        /// <summary>
        /// Requests the commercial data for the articles of the given order items.
        /// </summary>
        /// <param name="orderItems">List of <see cref="OrderItem"/></param>
        private void RefreshCommercials(IEnumerable<OrderItem> orderItems)
        {
            if (orderItems == null)
            {
                return;
            }

            if (!orderItems.Any())
            {
                return;
            }

            // All articles of the given lines go out in one request. The callback then applies the
            // results to every line in the list, not only to the given ones.
            CommercialService.GetCommercialDatasAsync(
                orderItems.SelectMany(order => order.Articles).ToList(),
                OnCommercialDatasCallback);
        }

        /// <summary>
        /// Recheck the OrderListItems and match them to the currently selected devices and their ConfigurationControl.
        /// </summary>
        public void RefreshOrderItems()
        {
            // Order deltas are excluded because they go through UpdateActionForOrderDeltas.
            UpdateActionForArticle(SolutionGraph.GetIdentifiables<Article>().Where(article => !(article is OrderDelta)));
            // RepopulateOrderListSelection clears the whole selection, containers included. The
            // container step must therefore run after it to put selected containers back.
            RepopulateOrderListSelection(SolutionGraph.GetIdentifiables<Device>());
            UpdateActionForArticleContainer(SolutionGraph.GetIdentifiables<ArticleContainer>());
            // Attaches this model to change tracking with NotificationFilter. ResetOrderItems
            // detaches it again.
            RegistChangeTracking();
        }

        /// <summary>
        /// Recheck the OrderListItems and match them to the currently preferred devices and their ConfigurationControl.
        /// </summary>
        /// <param name="preferredDevices">List of preferred devices</param>
        public void RefreshOrderItems(IList<Device> preferredDevices)
        {
            var allArticles =
                preferredDevices
                .SelectMany(device => DeviceHelper.GetArticles<Article>(SolutionGraph, device, false))
                .ToList();
            var articleMlfbs = allArticles.Select(article => article.Mlfb).Distinct();

            // With ignoreIsOrderProperty set, every article of the preferred devices gets a line,
            // even if it is not marked IsOrder.
            UpdateActionForArticle(allArticles, true);

            // Prices are fetched synchronously only when the commercial service is connected and
            // at least one Mlfb is missing from its cache. Otherwise no extra request is made
            // here.
            if (!CommercialService.IsConnected() || CommercialService.AllCommercialDatasExistInCache(articleMlfbs))
            {
                return;
            }

            GetAndSetCommercialPricesForArticles(articleMlfbs);
        }

        /// <summary>
        /// This method registers the workingprocess observer to change tracking
        /// </summary>
        private void RegistChangeTracking()
        {
            ChangeTracking.Manager.Attach(this, NotificationFilter);
        }

        /// <summary>
        /// This method removes articles due to active orderdelta
        /// </summary>
        /// <param name="orderItem">A list with all orderitems to remove</param>
        /// <param name="article">A list with all articles to remove</param>
        private OrderItem RemoveArticleFromOrderItem(OrderItem orderItem, Article article)
        {
            if (orderItem == null || null == article)
            {
                throw new OrderListException("parameter are null");
            }

            if (1 < orderItem.Articles.Count)
            {
                orderItem.Articles.Remove(article);
                return null;
            }

            return orderItem;
        }


        /// <summary>
        /// This method removes orderitems from the orderlist.
        /// </summary>
        /// <param name="removableOrderItems"> A list with all orderitems to remove </param>
        private void RemoveOrderItems(List<OrderItem> removableOrderItems)
        {
            if (removableOrderItems != null && removableOrderItems.Count > 0)
            {
                foreach (var orderItem in removableOrderItems)
                {
                    OrderListItems.Remove(orderItem);
                }
            }
        }

        /// <summary>
        /// Clear and repopulate the <see cref="OrderListSelections"/> with <see cref="IEnumerable{Device}"/> which has a <see cref="Device.IsOrder"/> indicator set.
        /// </summary>
        /// <param name="sender">Object of updated items.</param>
        private void RepopulateOrderListSelection(object sender)
        {
            var devices = GetDevicesFromSender(sender).ToList();
            // The selection is cleared even when no device qualifies. SelectionChanged is raised
            // only if at least one device was added, so clearing alone does not notify.
            OrderListSelections.Clear();

            var selectionChanged = false;

            devices.ForEach(device =>
            {
                if (SolutionGraph.Exists(device) && device.IsOrder)
                {
                    OrderListSelections.Add(device);
                    selectionChanged = true;
                }
            });

            if (selectionChanged)
            {
                SelectionChanged();
            }
        }

        /// <summary>
        /// This methode will reset all created on the orderlist
        /// </summary>
        public void ResetOrderItems()
        {
            foreach (var orderItem in _orderListItems)
            {
                orderItem.Dispose();
            }

            // Afterwards change tracking is detached, so no further updates arrive until
            // RefreshOrderItems attaches again.
            _orderListItems.Clear();

            UnregistChangeTracking();
        }

        /// <summary>
        /// Push notifications to UI.
        /// </summary>
        public void SelectionChanged()
        {
            OnPropertyChanged(OrderListSelectionChanged);
        }

        /// <summary>
        /// This method checks, if a slavearticle should be excluded from the orderlist, because the option code controller is not available
        /// </summary>
        /// <param name="activeOptions">Current active option codes to check.</param>
        /// <param name="device">The device to search in.</param>
        /// <returns>A boolean indicator, if the slave should be excluded or not.</returns>
        private bool ShouldExcludeSlaveArticle(IEnumerable<ConfigurationOption> activeOptions, Device device)
        {
            // Only the first article that sits in any AsInterface or IoLink network of the device
            // and belongs to the AsiMaster or IoLinkMaster group is considered.
            var asiOrIoLinkNetworkPartners =
                NetworkHelper.GetNetworks(SolutionGraph, device, new List<string>() { "AsInterface", "IoLink" })
                             .SelectMany(network => NetworkHelper.GetConnectedArticles(SolutionGraph, network))
                             .FirstOrDefault(article => ProductService.IsMemberOfArticleGroup(article.Mlfb, "AsiMaster")
                                                        || ProductService.IsMemberOfArticleGroup(article.Mlfb, "IoLinkMaster"));

            // if there's no master fpr that device we do not check further
            if (null == asiOrIoLinkNetworkPartners)
            {
                return false;
            }

            var bindingDevice = SolutionGraph.GetDevice(asiOrIoLinkNetworkPartners);
            var isDeviceWithConfigControl = GraphPropertiesHelper.GetBooleanPropery(bindingDevice, "ConfigurationControl");

            if (isDeviceWithConfigControl)
            {
                // If it is a device with ConfigurationControl we should have at least one active option selected to exclude non-slave-articles (excludable parts)
                return ShouldExcludeNonSlaveArticle(asiOrIoLinkNetworkPartners, activeOptions.ToList(), bindingDevice);
            }

            return false;
        }

        /// <summary>
        /// This method checks, if a non-slavearticle can be excluded because orderdeltas are simplified.
        /// </summary>
        /// <param name="addableArticle">Currently checked article.</param>
        /// <param name="activeOptions">Current active option codes to check.</param>
        /// <param name="device">The device to search in.</param>
        /// <returns>If the article is contained in a list of excludable articles, it will return true. Otherwise false.</returns>
        private bool ShouldExcludeNonSlaveArticle(Article addableArticle, List<ConfigurationOption> activeOptions, Device device)
        {
            // With no option selected, every article of a ConfigurationControl device is excluded.
            if (!activeOptions.Any())
            {
                return true;
            }

            // With options selected, only articles in the excludable set are removed. Contains
            // uses the articles' own equality.
            var excludableArticles = GetExcludedArticles(device, activeOptions);
            return excludableArticles.Contains(addableArticle);
        }

        /// <summary>
        /// Removes this object from the notification queue.
        /// </summary>
        private void UnregistChangeTracking()
        {
            ChangeTracking.Manager.Detach(this);
        }

        /// <summary>
        /// Examine if an <see cref="Article"/> has to be deleted, addded, or changed in the orderlist.
        /// </summary>
        /// <param name="ignoreIsOrderProperty">Flag to ignore the IsOrder property check for adding</param>
        /// <param name="sender">Object of updated items.</param>
        private void UpdateActionForArticle(object sender, bool ignoreIsOrderProperty = false)
        {
            // The sender is either a plain article sequence from RefreshOrderItems or a
            // change-tracking batch in which each entry is a sequence whose first element is the
            // changed object. Order deltas are filtered out here and handled by
            // UpdateActionForOrderDeltas. Distinct stays deferred, so the query runs again each
            // time allArticles is enumerated below.
            var allArticles = sender as IEnumerable<Article>
                              ?? ((IEnumerable)sender).Cast<object>()
                              .Select(item => new { item, updateItem = ((IEnumerable<object>)item).FirstOrDefault() })
                              .Where(a => a.updateItem is Article && !(a.updateItem is OrderDelta))
                              .Select(a => ((IEnumerable<object>)a.item).FirstOrDefault() as Article)
                              .ToList()
                              .Distinct();

            // Check if there are some preselected articles.
            if (!allArticles.Any())
            {
                return;
            }

            List<Article> removableArticles;
            List<Article> addableArticles;
            InvestigateArticles(allArticles, out removableArticles, out addableArticles);            

            // Remove the articles.
            var removableOrderItems = removableArticles
                .SelectMany(
                    removableArticle => GetSuitableOrderListItem(removableArticle),
                    (removableArticle, orderItem) => new { removableArticle, orderItem })
                .Where(a => a.orderItem != null)
                .Select(a => RemoveArticleFromOrderItem(a.orderItem, a.removableArticle))
                .ToList();
            RemoveOrderItems(removableOrderItems);
            // The same list is reused to collect the lines that the adding pass queues through
            // ChangedArticleCount, so it has to start empty.
            removableOrderItems.Clear();                        
            
            // Add the articles.            
            var solution = SolutionHelper.GetSolution(SolutionGraph);

            // Caches the order deltas per device or container for this pass only. The graph is
            // queried once per parent, and no deltas carry over into the next update.
            var orderItemRelation = new Dictionary<Identifiable, IEnumerable<OrderDelta>>();
            var newOrderItems = new List<OrderItem>();
            CreateOrderItems(addableArticles, removableOrderItems, orderItemRelation, solution, newOrderItems, ignoreIsOrderProperty);
            // New lines are built in newOrderItems, not in OrderListItems, and only enter the list
            // here. AddOrderItems also requests prices for them.
            AddOrderItems(newOrderItems.ToList());
            RemoveOrderItems(removableOrderItems);
            removableOrderItems.Clear();

            SelectionChanged();
        }

        /// <summary>
        /// Examine if an <see cref="ArticleContainer"/> has to be added, or removed in the orderlist.
        /// </summary>
        /// <param name="sender">Object of updated items.</param>
        private void UpdateActionForArticleContainer(object sender)
        {
            // A container is in the selection while it is in the graph and marked IsOrder.
            // Existing selections are looked up by Id.
            var senderArticleContainer = sender as IEnumerable<ArticleContainer>
                                         ?? ((IEnumerable)sender).Cast<object>()
                                         .Where(item => ((IEnumerable<object>)item).FirstOrDefault() is ArticleContainer)
                                         .Select(item => ((IEnumerable<object>)item).FirstOrDefault() as ArticleContainer)
                                         .ToList();

            var orderListChanged = false;

            foreach (var articleContainer in senderArticleContainer)
            {
                if (SolutionGraph.Exists(articleContainer))
                {
                    if (articleContainer.IsOrder)
                    {
                        var relatedOrderListSelection =
                            OrderListSelections.Where(
                                orderListSelected => orderListSelected.Id == articleContainer.Id).FirstOrDefault();

                        if (null == relatedOrderListSelection)
                        {
                            OrderListSelections.Add(articleContainer);
                            orderListChanged = true;
                        }
                    }
                    else
                    {
                        var relatedOrderListSelection =
                            OrderListSelections.Where(
                                orderListSelected => orderListSelected.Id == articleContainer.Id).FirstOrDefault();

                        if (null != relatedOrderListSelection)
                        {
                            OrderListSelections.Remove(articleContainer);
                            orderListChanged = true;
                        }
                    }
                }
                else
                {
                    // A container no longer in the graph is removed, and the change is reported
                    // even if the container was not selected.
                    OrderListSelections.Remove(articleContainer);
                    orderListChanged = true;
                }
            }

            if (orderListChanged)
            {
                SelectionChanged();
            }
        }

        /// <summary>
        /// Examine if an <see cref="Article"/> has to be added, or removed in the orderlist, because of related ConfigurationOption.
        /// </summary>
        /// <param name="sender">Object of updated items.</param>
        private void UpdateActionForConfigurationOption(object sender)
        {
            var senderConfigurationOptions = sender as IEnumerable<ConfigurationOption>
                                             ?? ((IEnumerable)sender).Cast<object>()
                                             .Select(item => new { item, updateItem = ((IEnumerable<object>)item).FirstOrDefault() })
                                             .Where(a => a.updateItem is ConfigurationOption)
                                             .Select(a => ((IEnumerable<object>)a.item).FirstOrDefault() as ConfigurationOption)
                                             .ToList()
                                             .Distinct();

            if (!senderConfigurationOptions.Any())
            {
                return;
            }

            // Any option change triggers a full rescan, since active options decide which articles
            // are excluded on every device.
            RefreshOrderItems();
        }

        /// <summary>
        /// Handle all updates relevant for <see cref="OrderDelta"/> within the order list.
        /// </summary>
        /// <param name="updateObjects">Collection of updated objects.</param>
        private void UpdateActionForOrderDeltas(object updateObjects)
        {
            if (updateObjects == null)
            {
                return;
            }

            // Only entries whose first element is an OrderDelta are taken.
            var orderDeltas =
                ((IEnumerable)updateObjects).Cast<object>()
                .Where(item => ((IEnumerable<object>)item).FirstOrDefault() is OrderDelta)
                .Select(item => ((IEnumerable<object>)item).FirstOrDefault() as OrderDelta)
                .Distinct()
                .ToList();

            if (!orderDeltas.Any())
                return;

            bool orderDeltasChanged = false;
            foreach (var orderDelta in orderDeltas)
            {
                var orderDeltaExists = SolutionGraph.Exists(orderDelta);

                // The line is found by reference, so only the same delta instance matches.
                var orderItem =
                    OrderListItems.FirstOrDefault(item => item.OrderDelta == orderDelta);

                if (orderItem != null)
                {
                    // A line whose delta left the graph loses the delta, but the line itself
                    // stays.
                    if (!orderDeltaExists)
                    {
                        orderItem.OrderDelta = null;
                    }
                }
                else
                {
                    if (!orderDeltaExists)
                    {
                        continue;
                    }

                    // A new delta goes to the first line that holds the first article under it,
                    // and only if that line has no delta yet. An existing delta is never replaced.
                    var article = ArticleHelper.GetArticles<Article>(SolutionGraph, orderDelta, false).FirstOrDefault();
                    if (article == null)
                    {
                        continue;
                    }

                    orderItem = GetSuitableOrderListItem(article).FirstOrDefault();

                    if (orderItem != null && orderItem.OrderDelta == null)
                    {
                        orderItem.OrderDelta = orderDelta;
                    }
                }

                // Every touched line raises its own change, including when its delta was only
                // cleared.
                if (orderItem != null)
                {
                    orderItem.RaiseOrderDeltaChanged();
                    orderDeltasChanged = true;
                    OnPropertyChanged("OrderItem");
                }

                if (orderDeltasChanged)
                {
                    if (OrderDeltasChanged != null)
                    {
                        OrderDeltasChanged();
                    }
                }
            }
        }
        /// <summary>
        /// Adds or removes the given devices in the <see cref="OrderListSelections"/> and notifies the view about the change.
        /// </summary>
        /// <param name="devices">Collection of <see cref="Device"/>.</param>
        private void UpdateItemsInOrderListSelection(IEnumerable<Device> devices)
        {
            var orderListSelectionChanged = false;
            foreach (var device in devices)
            {
                if (SolutionGraph.Exists(device))
                {
                    // Check if the device shouldd be added.
                    if (device.IsOrder)
                    {
                        var relatedOrderListSelection =
                            OrderListSelections.Where(
                                orderListSelectedDevice => orderListSelectedDevice.Id == device.Id).
                                FirstOrDefault();

                        if (null == relatedOrderListSelection)
                        {
                            OrderListSelections.Add(device);
                            orderListSelectionChanged = true;
                        }
                    }
                        // Check if the device should be removed.
                    else
                    {
                        var relatedOrderListSelection =
                            OrderListSelections.Where(
                                orderListSelectedDevice => orderListSelectedDevice.Id == device.Id).
                                FirstOrDefault();

                        if (null != relatedOrderListSelection)
                        {
                            OrderListSelections.Remove(device);
                            orderListSelectionChanged = true;
                        }
                    }
                }
                else
                {
                    // A device no longer in the graph is removed, and the change is reported even
                    // if the device was not selected.
                    OrderListSelections.Remove(device);
                    orderListSelectionChanged = true;
                }
            }

            if (orderListSelectionChanged)
            {
                SelectionChanged();
            }
        }

        /// <summary>
        /// Examine if a <see cref="Device"/> has to be added, or removed in the orderlist.
        /// </summary>
        /// <param name="sender">Object of updated items.</param>
        private void UpdateOrderListSelection(object sender)
        {
            var senderDevices = GetDevicesFromSender(sender);

            UpdateItemsInOrderListSelection(senderDevices);
        }

        /// <summary>
        /// Event raised when orderdeltas of the order items have changed.
        /// </summary>
        public event Action OrderDeltasChanged;

        /// <summary>
        /// Refresh event for handling the total prize in <see cref="OrderListDataGrid"/>.
        /// </summary>
        public event Action RefreshTotalPrize;


        /// <summary>
        /// Get a [Url] for the loading of specification text document as PDF.
        /// </summary>
        /// <param name="orderItems">The order items.</param>
        /// <param name="currentCulture">The current culture.</param>
        /// <param name="productService">The product service.</param>
        /// <param name="connectionService">The connection service.</param>
        /// <returns>A [Url].</returns>
        public static string GetSpecificationTextUrl(ObservableCollection<OrderItem> orderItems, CultureInfo currentCulture, IProductService productService, IConnectionService connectionService)
        {
            // Order lines without specification text are left out of the payload.
            var devices = GetSpecificationTextDevices(orderItems, currentCulture, productService);

            var specificationText = new SpecificationText()
            {
                LanguageCode = SupportedCultures.GetLanguageIsoCode(currentCulture.TwoLetterISOLanguageName),
                Devices = devices,
            };

            try
            {
                SpecificationTextResponse responseData = null;

                var settings = new WebRequestSettings
                {
                    Timeout = 100000,
                    ContentType = "application/json",
                };

                // The post blocks the calling thread until it completes or times out.
                connectionService.MakePost<SpecificationText>("http://specification-texts.example/tiplv/api/v1/importcart", specificationText, settings)
                    .Then<SpecificationTextResponse>((requestResponse, data) => responseData = data)
                    .RunAsync()
                    .Wait();

                // A response without data leaves responseData null. The resulting exception, like
                // any failure of the post, returns the fallback base URL.
                return responseData.WebsiteUrl;
            }
            catch
            {
                return SpecificationTextFallBackUrl;
            }
        }

        /// <summary>
        /// Get a [Url] for the loading of specification text document as PDF.
        /// </summary>
        /// <returns>A [Url].</returns>
        public string GetSpecificationTextUrl()
        {
            return GetSpecificationTextUrl(
                _orderListItems,
                LocaleAppComponent.CurrentCulture,
                ProductService,
                _connectionService);
        }

        private static IEnumerable<SpecificationTextDevice> GetSpecificationTextDevices(ObservableCollection<OrderItem> orderItems, CultureInfo currentCulture, IProductService productService)
        {
            var devices = new List<SpecificationTextDevice>();

            var isoCode = currentCulture.TwoLetterISOLanguageName;

            foreach (var orderItem in orderItems)
            {
                var specTextProperty = productService.GetArticlePropertyValue(orderItem.ArticleMlfb, "SpecificationText");
                // A missing value produces null or an empty string, and both skip the line.
                var specText = specTextProperty.AsString(null, false);

                // check if we have an empty string
                if (string.IsNullOrEmpty(specText))
                {
                    continue;
                }

                // if our UI language is not german and we find a OrderItem with a tender text for the UI language
                // we drop this device
                if (isoCode != "de" && specText.EndsWith("2"))
                {
                    continue;
                }

                var mlfb = orderItem.ArticleMlfb;

                // if it is a product family with code we need to craeate a real mlfb.
                if (specText.StartsWith("2"))
                {
                    // Only the Mlfb sent to the service is normalized.
                    mlfb = MlfbSearchHelper.NormalizeMlfb(mlfb);
                }


                // The description is still read with the line's own Mlfb, not with the normalized
                // one.
                var description = productService.GetArticleText(orderItem.ArticleMlfb, currentCulture, null);

                // One entry is added per line, so the same Mlfb in two lines yields two entries.
                devices.Add(
                    new SpecificationTextDevice(mlfb, description, orderItem.ExportQuantity));
            }

            return devices;
        }
    }
}
