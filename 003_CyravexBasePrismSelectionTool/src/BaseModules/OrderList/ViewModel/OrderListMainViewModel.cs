/*
 * Presents the order list: it builds the export, selector and item-list view models from one
 * shared OrderListModel and exposes a formatted total price. Refresh opens a waiting popup,
 * creates the child view models, subscribes to model and item events, and then asks the model to
 * reload its items. The popup closes when the displayed content first reports a change. Model
 * property changes and article count changes re-raise TotalSumPrize, whose getter recomputes the
 * sum and sets the two price flags as a side effect. Reset removes the subscriptions and tears
 * down the children, and Dispose calls Reset.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.Helper;
using Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.Model;
using Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.ViewModel.Lists;
using Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.ViewModel.Selector;
using Cyravex.Base.SelectionTool.Globalization;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.MailInfo;
using Cyravex.Windows.Prism;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.ViewModel
{
    /// <summary>
    /// ViewModel for the list of order items inside the order list region
    /// </summary>
    internal class OrderListMainViewModel : ViewModelBase, IOrderListPresenter
    {
#pragma warning disable 1591 // Suppress missing xmldoc in ReSharper

        #region Constants & Statics
        #region Constants
        /// <summary>
        /// Title and text keys that Refresh passes, together with the model's LocaleText, to the
        /// waiting popup it starts.
        /// </summary>
        public const string OrderListLoadPopupTitle = "OrderList.Load.PopupTitle";
        public const string OrderListLoadPopupText = "OrderList.Load.PopupText";
        #endregion Constants
        #endregion Constants & Statics

        #region Constructors & Destructors
        public OrderListMainViewModel(OrderListModel orderListModel)
        {
            _orderListModel = orderListModel;
        }
        #endregion Constructors & Destructors

        #region Eventhandling Methods
        /// <summary>
        /// Any property change on the model refreshes the export command state and makes bindings
        /// read TotalSumPrize again, which recomputes the whole sum.
        /// </summary>
        private void OnOrderListModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            ExportCommands?.Refresh();
            RaisePropertyChanged(() => TotalSumPrize);
        }

        /// <summary>
        /// Runs once per Refresh: it closes the popup opened there and unsubscribes itself, so
        /// later content changes leave the popup alone until the next Refresh subscribes again.
        /// </summary>
        private void OnOrderListContentChanged()
        {
            _orderListModel.InfoWaitingPopUpService.StopWaitingPopUp();
            DisplayedOrderItemHelper.OrderListContentChanged -= OnOrderListContentChanged;
        }

        private void OnRefreshTotalPrize()
        {
            RaisePropertyChanged(() => TotalSumPrize);
        }
        #endregion Eventhandling Methods

        #region Events
        /// <summary>
        /// Refresh hands the current handlers of these events to the export command view model;
        /// because delegates are values, that view model does not see handlers added after the
        /// call.
        /// </summary>
        public event System.Action ExportOrderAsPdf;
        public event System.Action<SendMailInfo> SendOrderViaMail;
        #endregion Events

        #region Properties
        public OrderListExportCommandViewModel ExportCommands
        {
            get => _exportCommands;
            private set
            {
                _exportCommands = value;
                RaisePropertyChanged(() => ExportCommands);
            }
        }

        /// <summary>
        /// Set by the TotalSumPrize getter: true when items exist but no total can be computed,
        /// false otherwise.
        /// </summary>
        public bool IsPrizeIncalculable
        {
            get => _isPrizeIncalculable;
            set
            {
                _isPrizeIncalculable = value;
                RaisePropertyChanged(() => IsPrizeIncalculable);
            }
        }

        /// <summary>
        /// Set by the TotalSumPrize getter; true when the first entry of at least one counted
        /// article group has a packaging unit above one.
        /// </summary>
        public bool IsTotalPrizeGenerateBySummary
        {
            get => _isTotalPrizeGenerateBySummary;
            set
            {
                _isTotalPrizeGenerateBySummary = value;
                RaisePropertyChanged(() => IsTotalPrizeGenerateBySummary);
            }
        }

        public OrderListViewModel OrderItemsViewModel
        {
            get => _orderItemsViewModel;
            private set
            {
                _orderItemsViewModel = value;
                RaisePropertyChanged(() => OrderItemsViewModel);
            }
        }

        public OrderListModel OrderListModel => _orderListModel;

        /// <summary>
        /// Gets or sets the ViewModel for the Selector
        /// </summary>
        public OrderListSelectorViewModel OrderListSelector
        {
            get => _orderListSelector;
            private set
            {
                _orderListSelector = value;
                RaisePropertyChanged(() => OrderListSelector);
            }
        }

        /// <summary>
        /// Recomputed on every read. A missing model or an empty list gives null with both flags
        /// false. Otherwise the first item's currency is used to format the sum, and a null sum
        /// gives null and sets IsPrizeIncalculable.
        /// </summary>
        public string TotalSumPrize
        {
            get
            {
                // Cleared first, so an empty list does not keep a value left over from an earlier
                // read.
                IsTotalPrizeGenerateBySummary = false;
                if (_orderListModel != null && _orderListModel.OrderListItems.Any())
                {
                    var currency = _orderListModel.OrderListItems[0].Currency;
                    var totalSumPrize = SumTotalSumPrize(_orderListModel.OrderListItems, out bool withSummary);
                    IsTotalPrizeGenerateBySummary = withSummary;
                    if (totalSumPrize != null)
                    {
                        IsPrizeIncalculable = false;
                        return CurrencyHelper.GetDisplayedPrize(currency, (double)totalSumPrize, false, true);
                    }
                    IsPrizeIncalculable = true;
                    return null;
                }
                IsPrizeIncalculable = false;
                return null;
            }
        }

        /// <summary>
        /// Groups items by ArticleMlfb so that an article spread over several entries is priced
        /// once, on its combined count.
        /// </summary>
        private double? SumTotalSumPrize(IEnumerable<OrderItem> orderListItems, out bool withSummary)
        {
            withSummary = false;
            if (orderListItems == null)
                return null;
            var totalSumOrderItemsPrice = 0.0;
            IEnumerable<IGrouping<string, OrderItem>> gOrderItems = orderListItems.ToList().GroupBy(item => item.ArticleMlfb);
            foreach (var orderItems in gOrderItems)
            {
                var orderItem = orderItems.FirstOrDefault();
                if (orderItem == null)
                    continue;

                // Groups whose combined count is below one are skipped before the price check, so
                // they cannot block the total.
                var allCount = orderItems.Sum(item => item.AllArticleCount);
                if (allCount < 1)
                    continue;

                //if the setprice is not the same, block the calc of the total price
                var checkPrize = orderItem.SinglePrice;
                // One mismatch makes the whole total unknown. For example, two entries of one
                // article priced at 10 and 12 give null, and so does a single price of zero.
                if (!orderItems.All(item => System.Math.Abs(item.SinglePrice - checkPrize) < double.Epsilon) || System.Math.Abs(orderItem.SinglePrice) < double.Epsilon)
                    //set the sum to nullable
                    return null;

                // Only the first entry of each group is checked.
                if (orderItem.PackagingUnit>1)
                    withSummary = true;

                // OrderHelper turns the group's combined count into an export quantity, and the
                // price comes from that quantity rather than from SinglePrice times count. Each
                // group's price is added to the running total.
                var exporQuantity = OrderHelper.CalculateExportQuantity(_orderListModel.ProductService, orderItems.Key, allCount);
                totalSumOrderItemsPrice += orderItem.CommercialData.GetPrice(exporQuantity);
            }
            return totalSumOrderItemsPrice;
        }

        /// <summary>
        /// Gets the order items
        /// </summary>
        public IEnumerable<OrderItem> OrderItems => _orderListModel?.OrderListItems.ToList() ?? new List<OrderItem>();
        /// <summary>
        /// add a property for the hidden product Cax
        /// </summary>
        public bool HideCax { get; set; }
        #endregion Properties

        #region Methods

        #region Public Methods
        /// <summary>
        /// Dispose and Reset share one teardown path.
        /// </summary>
        public override void Dispose()
        {
            Reset();
        }
        public override void Refresh()
        {

            // The popup opens before anything is built; OnOrderListContentChanged, subscribed
            // below, closes it.
            _orderListModel.InfoWaitingPopUpService.StartWaitingPopUp(OrderListLoadPopupTitle, OrderListLoadPopupText, _orderListModel.LocaleText, null);

            // The backing fields are set directly, and the three notifications are raised together
            // afterwards. HideCax is copied at this moment, so later changes to it do not reach
            // the new export view model.
            _exportCommands = new OrderListExportCommandViewModel(ExportOrderAsPdf, SendOrderViaMail, _orderListModel)
            {
                HideCax = HideCax,
            };
            _orderListSelector = new OrderListSelectorViewModel(_orderListModel);
            _orderItemsViewModel = new OrderListViewModel(_orderListModel);

            RaisePropertyChanged(() => ExportCommands);
            RaisePropertyChanged(() => OrderListSelector);
            RaisePropertyChanged(() => OrderItemsViewModel);

            // These handlers are attached before RefreshOrderItems so that the changes caused by
            // the reload reach this view model.
            _orderListModel.PropertyChanged += OnOrderListModelPropertyChanged;
            _orderListModel.RefreshTotalPrize += OnRefreshTotalPrize;

            _orderItemsViewModel.ArticleCountChanged += OnRefreshTotalPrize;

            DisplayedOrderItemHelper.OrderListContentChanged += OnOrderListContentChanged;

            // Called last, once every subscription is in place.
            _orderListModel.RefreshOrderItems();

        }

        public override void Reset()
        {
            // Stops the popup in case the content-change notice never arrived, detaches from the
            // model and clears its items.
            if (_orderListModel != null)
            {
                _orderListModel.InfoWaitingPopUpService.StopWaitingPopUp();
                _orderListModel.PropertyChanged -= OnOrderListModelPropertyChanged;
                _orderListModel.RefreshTotalPrize -= OnRefreshTotalPrize;
                _orderListModel.ResetOrderItems();
            }
            if (_orderItemsViewModel != null)
            {
                // Detached before the item list view model is disposed below.
                _orderItemsViewModel.ArticleCountChanged -= OnRefreshTotalPrize;
            }

            ExportCommands?.Reset();
            OrderListSelector?.Reset();
            OrderItemsViewModel?.Dispose();

            // Going through the setters raises change notifications, so bound views drop the old
            // child view models.
            ExportCommands = null;
            OrderListSelector = null;
            OrderItemsViewModel = null;
        }
        #endregion Public Methods

        #endregion Methods

        #region Fields
        private OrderListExportCommandViewModel _exportCommands;
        private bool _isPrizeIncalculable;
        private bool _isTotalPrizeGenerateBySummary;
        private OrderListViewModel _orderItemsViewModel;
        private readonly OrderListModel _orderListModel;
        private OrderListSelectorViewModel _orderListSelector;
        #endregion Fields

#pragma warning restore 1591 // Suppress missing xmldoc in ReSharper
    }
}
