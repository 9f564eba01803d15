/*
 * Presents one order-list row for an OrderItem: it builds the row's texts (article, device,
 * project, prices, quantities) and turns count and order-flag edits into business commands such as
 * CreateOrderDeltaCommand, ChangeOrderCountCommand and RemoveArticlesCommand. Setting
 * AllArticleCount stores the requested total in _allArticleCount; the row then either asks whether
 * to remove a zero-count single article or creates or updates the item's order delta. The delta is
 * the difference between that total and the articles' proposed quantities. The constructor
 * subscribes to the item's OrderDeltaChanged and PriceChanged events and Dispose unsubscribes.
 * Refresh re-raises change notifications for the derived properties and command states.
 */
namespace Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.ViewModel.Lists
{
    using System;
    using System.Diagnostics;
    using System.Linq;
    using System.Windows;
    using Business.SelectionTool.Model;
    using static Business.SelectionTool.Model.ArticleProperties.Values;
    using Commands.Business;
    using Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.Helper;
    using Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.Model;
    using Cyravex.Base.Prism.SelectionTool.BaseModules.RulesViewer;
    using Cyravex.Base.Prism.SelectionTool.BaseModules.RulesViewer.ValueObjects;
    using Cyravex.Base.SelectionTool.Globalization;
    using Cyravex.Business.SelectionTool.Model.ValueObjects;
    using Cyravex.Business.Services;
    using Cyravex.Collections.Generic;
    using Cyravex.Windows.Controls.Icons;
    using Cyravex.Windows.Prism;
    using Microsoft.Practices.Prism.Commands;
    using OrderItem = Cyravex.Business.SelectionTool.Model.ValueObjects.OrderItem;

    [DebuggerDisplay("ArticleMlfb={ArticleMlfb}, ArticleText={ArticleText}, AllArticleCount={AllArticleCount}, DeviceName={DeviceName}")]
    internal class ListItemViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Holds the last total written through the AllArticleCount setter or reset by the dialog.
        /// CalculateNewOrderDeltaNumber and CreateOrderDelta read it, while the AllArticleCount
        /// getter reads the order item instead.
        /// </summary>
        private int _allArticleCount;
        /// <summary>
        /// Cached from the order item for the price properties; OnPriceChanged replaces it when the
        /// item's prices change.
        /// </summary>
        private CommercialData _commercialData;
        private string _deviceName;
        /// <summary>
        /// Check state of the device, fetched once in the constructor; it stays null for rows
        /// without a device and drives RuleTypeToolTip.
        /// </summary>
        private string _deviceRuleType;
        private bool _isNoDeviceSpecific;
        private OrderItem _orderItem;
        private OrderListModel _orderListModel;
        private string _projectName;
        /// <summary>
        /// Created lazily by the RulesPresenter getter and then reused.
        /// </summary>
        private IRulesPresenter _rulesPresenter;

        #endregion

        public ListItemViewModel(OrderListModel orderListModel, OrderItem orderItem)
        {
            _orderListModel = orderListModel;
            // OrderItem must be assigned first, because the lines below read it both through the
            // property and through _orderItem.
            OrderItem = orderItem;
            _commercialData = orderItem.CommercialData;
            // These handlers keep the row in sync with the item; Dispose removes them so the item
            // no longer holds this view model.
            OrderItem.OrderDeltaChanged += OnOrderDeltaChanged;
            OrderItem.PriceChanged += OnPriceChanged;

            if (null != _orderItem.Project)
            {
                ProjectName = _orderItem.Project.Name;
            }

            if (null != _orderItem.Device)
            {
                DeviceName = _orderItem.Device.Name;
            }

            // Container rows are not device-specific, and the localized container text overwrites
            // any names set above. For example, ContainerType "OrderCountChanges" looks up
            // "Order_Count_Changes", and every other container type looks up
            // "Single_Network_Articles".
            if (null != OrderItem.ArticleContainer)
            {
                IsNoDeviceSpecific = true;
                string containerText = OrderItem.ArticleContainer.ContainerType == "OrderCountChanges"
                    ? "Order_Count_Changes"
                    : "Single_Network_Articles";

                string disabledTitleText = orderListModel.ProductService.GetIdText(containerText, _orderListModel.LocaleAppComponent.CurrentCulture);
                DeviceName = disabledTitleText;
                ProjectName = disabledTitleText;
            }

            IsForeignProduct = orderItem.IsForeignProduct;
            if (IsForeignProduct)
            {
                // Only foreign products get a link, read from the article property
                // "ForeignProductUrl".
                NavigateUri = orderListModel.ProductService.GetArticlePropertyValue(orderItem.ArticleMlfb, "ForeignProductUrl").AsString();
            }

            if (null == NavigateUri)
            {
                // An empty string keeps OnNavigateCanExecute, and so ShowNavigateUri, false when
                // no link exists.
                NavigateUri = string.Empty;
            }

            var languageIsoCode = orderListModel.LocaleAppComponent.CurrentCulture.TwoLetterISOLanguageName;
            SiosNavigateUri = orderListModel.CommercialService.GetServiceSupportUrl(orderItem.ArticleMlfb, languageIsoCode);

            // Commands are created after both URIs are set, since their CanExecute checks read
            // them.
            CreateCommands();
            // Rows without a device skip the rule lookup, leaving _deviceRuleType null.
            if (null != Device)
            {
                _deviceRuleType = _orderListModel.ViolationReceiver.GetIdentifiableCheckState(Device);
            }
        }

        #region properties

        /// <summary>
        /// The getter reports the item's current total, not the value last written; it returns 0
        /// after Dispose clears the item.
        /// </summary>
        public int AllArticleCount
        {
            get { return _orderItem?.AllArticleCount ?? 0; }
            set
            {
                if (_orderItem == null)
                {
                    return;
                }

                // The value is stored before branching because both handlers below read
                // _allArticleCount.
                _allArticleCount = value;
                // A total of zero on a "SingleArticles" container asks the user to remove the
                // articles instead of changing the delta.
                if (_allArticleCount == 0 && null != _orderItem.ArticleContainer && _orderItem.ArticleContainer.ContainerType == "SingleArticles")
                {
                    HandleZeroCountSingleArticles();
                    return;
                }

                HandleOrderDeltaChanges();
            }
        }

        /// <summary>
        /// Returns 0 for items in "SingleArticles" or "OptimizedArticles" containers and the item's
        /// own count otherwise, including items without a container.
        /// </summary>
        public int ArticleCount
        {
            get
            {
                if (_orderItem == null)
                {
                    return 0;
                }

                if (null == _orderItem.ArticleContainer)
                {
                    return _orderItem.ArticleCount;
                }

                if (_orderItem.ArticleContainer.ContainerType == "SingleArticles" ||
                    _orderItem.ArticleContainer.ContainerType == "OptimizedArticles")
                {
                    return 0;
                }

                return _orderItem.ArticleCount;
            }
        }

        public string ArticleMlfb => _orderItem?.ArticleMlfb;

        public string ArticleText
        {
            get
            {
                if (_orderItem == null)
                {
                    return null;
                }

                string articleText;
                var culture = _orderListModel.LocaleAppComponent.CurrentCulture;
                var mlfb = _orderItem.ArticleMlfb;

                // Container items look the text up without a device type; device items use their
                // device's DeviceTypeId, so they need a Device.
                if (null != _orderItem.ArticleContainer)
                {
                    articleText = _orderListModel.ProductService.GetArticleText(mlfb, culture, null);
                }
                else
                {
                    articleText = _orderListModel.ProductService.GetArticleText(mlfb, culture, _orderItem.Device.DeviceTypeId);
                }

                articleText = AppendArticleText(articleText, _orderItem);

                // The id-text fallback applies only when the lookup gave null and
                // AppendArticleText added no rows. If rows were added, the result starts with a
                // newline even though the lookup text was null.
                return articleText ?? _orderListModel.ProductService.GetIdText(mlfb, _orderListModel.LocaleAppComponent.CurrentCulture);
            }
        }

        /// <summary>
        /// For example, an AllArticleCount of 5 and an ArticleCount of 3 give "5 (3)".
        /// </summary>
        public string CombinedArticleCount => string.Format("{0} ({1})", AllArticleCount, ArticleCount);

        public DelegateCommand DecreasArticleCountCommand { get; private set; }

        public Device Device => _orderItem?.Device;

        public string DeviceName
        {
            get { return _deviceName; }
            set
            {
                _deviceName = value;
                RaisePropertyChanged(() => DeviceName);
            }
        }

        public string DeviceRuleType => _deviceRuleType;

        public int ExportQuantity => _orderItem?.ExportQuantity ?? 0;

        public string ExportQuantityText =>
            OrderQuantityHelper.CreateExportQuantityText(_orderListModel.ProductService, _orderListModel.LocaleText, ArticleMlfb, ExportQuantity);

        /// <summary>
        /// For device items this returns the first line of the article text, or the raw mlfb when
        /// there is no text. Container items get the plain lookup text, which may be null.
        /// </summary>
        public string GroupedArticleText
        {
            get
            {
                if (_orderItem == null)
                {
                    return null;
                }

                var culture = _orderListModel.LocaleAppComponent.CurrentCulture;
                var mlfb = _orderItem.ArticleMlfb;
                if (null == _orderItem.ArticleContainer)
                {
                    var articleText = _orderListModel.ProductService.GetArticleText(mlfb, culture, _orderItem.Device.DeviceTypeId);
                    if (articleText == null)
                    {
                        return mlfb;
                    }

                    if (articleText.Contains(Environment.NewLine))
                    {
                        // Split treats each newline character separately, so with "\r\n" the first
                        // element is the text before '\r'; "Module\r\nDetails" gives "Module".
                        return articleText.Split(Environment.NewLine.ToCharArray()).FirstOrDefault();
                    }
                }

                if (null != _orderItem.ArticleContainer)
                {
                    return _orderListModel.ProductService.GetArticleText(mlfb, culture, null);
                }

                // Reached only for device items whose text has no newline, so the full single-line
                // text is returned.
                return _orderListModel.ProductService.GetArticleText(mlfb, culture, _orderItem.Device.DeviceTypeId);
            }
        }

        public DelegateCommand IncreaseArcticleCountCommand { get; private set; }

        public bool IsForeignProduct { get; set; }

        public bool IsNoDeviceSpecific
        {
            get { return _isNoDeviceSpecific; }
            set
            {
                _isNoDeviceSpecific = value;
                RaisePropertyChanged(() => IsNoDeviceSpecific);
            }
        }

        /// <summary>
        /// The getter is true whenever the total is non-zero. The setter changes the order delta so
        /// that the flag and the number stay consistent, then refreshes.
        /// </summary>
        public bool IsOrder
        {
            get { return AllArticleCount != 0; }
            set
            {
                if (_orderItem == null)
                {
                    return;
                }

                if (null == OrderItem.OrderDelta)
                {
                    // With no delta yet, turning the flag on at a total of 0 creates a delta of
                    // MinProposedOrderQuantity. Otherwise the delta is plus or minus the current
                    // total; for example, a total of 4 switched off gives CreateOrderDelta(-4,
                    // false).
                    if (value && AllArticleCount == 0)
                    {
                        CreateOrderDelta(_orderItem.MinProposedOrderQuantity, true);
                        return;
                    }

                    CreateOrderDelta(value ? AllArticleCount : -AllArticleCount, value);
                    return;
                }

                // An unchanged flag returns early, so Number is not adjusted twice.
                if (_orderItem.OrderDelta.IsOrder == value)
                {
                    return;
                }

                if (value)
                {
                    if (AllArticleCount == 0 && !_orderItem.OrderDelta.IsOrder)
                    {
                        // A minimum of 0 is treated as 1. For example, a minimum of 5 with an
                        // ArticleOrderQuantity of 2 sets Number to 3, and a minimum of 0 with 0
                        // ordered sets it to 1.
                        _orderItem.OrderDelta.Number = (_orderItem.MinProposedOrderQuantity == 0 ? 1 : _orderItem.MinProposedOrderQuantity) - _orderItem.ArticleOrderQuantity;
                    }
                }
                else
                {
                    // Switching off removes the current total from the delta; for example, Number
                    // 2 with a total of 5 becomes -3.
                    _orderItem.OrderDelta.Number -= AllArticleCount;
                }

                _orderItem.OrderDelta.IsOrder = value;
                Refresh();
            }
        }

        public string MinProposedOrderQuantityText
        {
            get
            {
                if (_orderItem == null)
                {
                    return null;
                }

                // Quantities of 0 or 1 show no hint; larger ones fill {0} of the localized format
                // text.
                if (_orderItem.MinProposedOrderQuantity <= 1)
                {
                    return null;
                }

                return string.Format(_orderListModel.LocaleText.GetText("OrderList.MinProposedOrderQuantity.Text"), _orderItem.MinProposedOrderQuantity);
            }
        }

        public DelegateCommand NavigateCommand { get; private set; }

        public string NavigateUri { get; private set; }

        public OrderItem OrderItem
        {
            get { return _orderItem; }
            set { _orderItem = value; }
        }

        public int? Pieces => _orderItem?.Pieces;

        public string ProjectName
        {
            get { return _projectName; }
            set
            {
                _projectName = value;
                RaisePropertyChanged(() => ProjectName);
            }
        }

        /// <summary>
        /// The presenter is built on first access for the Device current at that time and cached.
        /// Later device changes on the item are not reflected.
        /// </summary>
        public IRulesPresenter RulesPresenter
        {
            get
            {
                if (_rulesPresenter != null)
                {
                    return _rulesPresenter;
                }

                var metaInfos = new RulesMetaInfos
                {
                    Source = Device,
                    Mode = VisualizationMode.IconWithText,
                    IconSize = IconSizes.Mini16,
                    Margin = "0",
                    ShowDeviceName = true
                };

                _rulesPresenter = RulesPresenterFactory.GetPresenter(metaInfos);
                return _rulesPresenter;
            }
        }

        public string RuleTypeToolTip
        {
            get
            {
                if (_orderItem == null)
                {
                    return null;
                }

                // Container rows have no rule tooltip. The values returned are resource keys, not
                // displayed texts.
                if (null != _orderItem.ArticleContainer)
                {
                    return null;
                }

                if (string.IsNullOrEmpty(_deviceRuleType))
                {
                    return "DeviceOverview.NoRulesViolations";
                }

                // "Info" and "Warning" both return the InfoRulesViolations key; any other state
                // gives null.
                switch (_deviceRuleType)
                {
                    case "Info":
                        return "DeviceOverview.InfoRulesViolations";

                    case "Warning":
                        return "DeviceOverview.InfoRulesViolations";
                }

                return null;
            }
        }

        public bool ShowNavigateUri => OnNavigateCanExecute();

        public string SingleArticlePrize
        {
            get
            {
                if (_orderListModel == null)
                {
                    return null;
                }

                // A missing price record or a unit price within double.Epsilon of zero shows the
                // localized "price on request" text instead of a number.
                if (_commercialData == null || Math.Abs(_commercialData.GetPrice(1)) < double.Epsilon)
                {
                    return _orderListModel.LocaleText.GetText("Order.MasterView.PrizeOnRequest");
                }

                return CurrencyHelper.GetDisplayedPrize(_commercialData.Currency, _commercialData.GetPrice(1));
            }
        }

        public DelegateCommand SiosNavigateCommand { get; private set; }

        public string SiosNavigateUri { get; private set; }

        public string SumPrize
        {
            get
            {
                if (_orderListModel == null)
                {
                    return null;
                }

                // The zero check uses the unit price, while the displayed sum below is priced for
                // ExportQuantity.
                if (_commercialData == null || Math.Abs(_commercialData.GetPrice(1)) < double.Epsilon)
                {
                    return _orderListModel.LocaleText.GetText("Order.MasterView.PrizeOnRequest");
                }

                var sumPrize = CurrencyHelper.GetDisplayedPrize(_commercialData.Currency, _commercialData.GetPrice(ExportQuantity));
                return sumPrize;
            }
        }

        public string ToolTip
        {
            get
            {
                // Own products show their mlfb; foreign products show a localized notice instead.
                if (!IsForeignProduct)
                {
                    return ArticleMlfb;
                }

                return _orderListModel.LocaleText.GetText("PDF.EXP.ForeignText");
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Appends the first article's EC rows on new lines; for example, text "Module" with rows
        /// "A\r\nB" becomes "Module\r\nA\r\nB". The text is returned unchanged when the item is
        /// null, has no articles, or the rows are empty.
        /// </summary>
        private string AppendArticleText(string articleText, OrderItem orderItem)
        {
            if (orderItem == null)
            {
                return articleText;
            }

            var article = orderItem.Articles.FirstOrDefault();
            if (null == article)
            {
                return articleText;
            }

            var articleRows = ArticleHelper.GetEcRowsAsRawText(article, Environment.NewLine, false, RowTypes.Undefine);
            if (!string.IsNullOrEmpty(articleRows))
            {
                articleText = string.Format("{0}{1}{2}", articleText, Environment.NewLine, articleRows);
            }

            return articleText;
        }

        /// <summary>
        /// The requested total minus the sum of ProposedOrderQuantity over all articles. For
        /// example, _allArticleCount 7 with proposals of 3 and 2 gives 2.
        /// </summary>
        private int CalculateNewOrderDeltaNumber()
        {
            var numberOfOtherArticles = _orderItem.Articles.Sum(article => article.ProposedOrderQuantity);
            return _allArticleCount - numberOfOtherArticles;
        }

        private void CreateCommands()
        {
            IncreaseArcticleCountCommand = new DelegateCommand(OnIncreaseArticleCountExecute, OnIncreaseArticleCountCanExecute);
            DecreasArticleCountCommand = new DelegateCommand(OnDecreaseArticleCountExecute, OnDecreaseArticleCountCanExecute);
            NavigateCommand = new DelegateCommand(OnNavigateExecute, OnNavigateCanExecute);
            SiosNavigateCommand = new DelegateCommand(OnSiosNavigateExecute, OnSiosNavigateCanExecute);
        }

        /// <summary>
        /// The command targets the container when there is one and the device otherwise. It reads
        /// Articles[0], so the item needs at least one article. A null isorder falls back to
        /// whether _allArticleCount is positive.
        /// </summary>
        private void CreateOrderDelta(int? number, bool? isorder)
        {
            var newCommand = new CreateOrderDeltaCommand();
            if (null != _orderItem.ArticleContainer)
            {
                newCommand.Target = _orderItem.ArticleContainer;
            }
            else
            {
                newCommand.Target = _orderItem.Device;
            }

            newCommand.Properties = _orderItem.Articles[0];
            newCommand.Mlfb = _orderItem.ArticleMlfb;
            newCommand.Number = number;
            newCommand.IsOrder = isorder ?? _allArticleCount > 0;
            newCommand.Execute(null);
        }

        /// <summary>
        /// Unsubscribes first, then clears references. Afterwards most getters return null or 0,
        /// and Refresh skips the nulled commands through its null-conditional calls.
        /// </summary>
        public override void Dispose()
        {
            if (OrderItem != null)
            {
                OrderItem.PriceChanged -= OnPriceChanged;
                OrderItem.OrderDeltaChanged -= OnOrderDeltaChanged;
            }

            IncreaseArcticleCountCommand = null;
            DecreasArticleCountCommand = null;
            NavigateCommand = null;
            SiosNavigateCommand = null;
            OrderItem = null;
            _deviceRuleType = null;
            _projectName = null;
            _deviceName = null;
            _orderListModel = null;
        }

        /// <summary>
        /// Creates a delta from the computed difference when the item has none; otherwise the
        /// existing delta is overwritten.
        /// </summary>
        private void HandleOrderDeltaChanges()
        {
            if (null == OrderItem.OrderDelta)
            {
                CreateOrderDelta(CalculateNewOrderDeltaNumber(), null);
                return;
            }

            UpdateOrderDelta();
        }

        /// <summary>
        /// Shows a modal Yes/No box. Yes removes every article of the item through
        /// RemoveArticlesCommand. No resets the total to 1 and applies it as if the user had
        /// entered 1.
        /// </summary>
        private void HandleZeroCountSingleArticles()
        {
            var result = _orderListModel.DialogService.ShowMessageBox(
                null,
                _orderListModel.LocaleText.GetText("Orderlist.ZeroCountSingleArticle.MessageBoxText"),
                _orderListModel.LocaleText.GetText("Orderlist.ZeroCountSingleArticle.MessageBoxTitle"),
                MessageBoxButton.YesNo,
                MessageBoxImage.Question);
            if (result == MessageBoxResult.Yes)
            {
                //Remove if (0 given and Yes in MessageBox
                var command = new RemoveArticlesCommand();
                command.Articles.AddRange(_orderItem.Articles);
                command.Execute(null);
            }
            else
            {
                _allArticleCount = 1;
                HandleOrderDeltaChanges();
            }
        }

        /// <summary>
        /// Decreasing is offered only while the total is positive; increasing stops at int.MaxValue
        /// so the +1 below cannot overflow.
        /// </summary>
        private bool OnDecreaseArticleCountCanExecute() => AllArticleCount > 0;

        private void OnDecreaseArticleCountExecute()
        {
            // The last piece in a container other than "NetworkArticle" first lowers any existing
            // delta by one, then asks about removal. Answering No restores a total of 1 through
            // HandleOrderDeltaChanges.
            if (_orderItem.AllArticleCount == 1 && null != _orderItem.ArticleContainer && _orderItem.ArticleContainer.ContainerType != "NetworkArticle")
            {
                if (null != _orderItem.OrderDelta)
                {
                    _orderItem.OrderDelta.Number -= 1;
                }

                HandleZeroCountSingleArticles();
                return;
            }

            // With no delta, a -1 delta is created whose order flag stays true only if pieces
            // remain; for example, a total of 3 gives IsOrder true.
            if (null == OrderItem.OrderDelta)
            {
                CreateOrderDelta(-1, AllArticleCount - 1 > 0);
                return;
            }

            // With a delta, the absolute new total is sent. The device is preferred as parent, and
            // the container is used only when there is no device.
            var newArticleCount = AllArticleCount - 1;
            var command = new ChangeOrderCountCommand
            {
                Mlfb = OrderItem.ArticleMlfb,
                NewOrderCount = newArticleCount
            };

            if (null != OrderItem.Device)
            {
                command.Parent = OrderItem.Device;
            }
            else if (null != OrderItem.ArticleContainer)
            {
                command.Parent = OrderItem.ArticleContainer;
            }

            command.Execute(null);

            // Listeners get the old total (new + 1) and the new total before the row refreshes.
            OrderListActionManager.RaiseArticleCountChanged(this, newArticleCount + 1, newArticleCount);

            Refresh();
        }

        private bool OnIncreaseArticleCountCanExecute() => AllArticleCount < int.MaxValue;

        private void OnIncreaseArticleCountExecute()
        {
            // With no delta yet, a +1 delta marked as an order is created, and the following
            // OrderDeltaChanged event refreshes the row.
            if (null == OrderItem.OrderDelta)
            {
                CreateOrderDelta(1, true);
                return;
            }

            var newArticleCount = AllArticleCount + 1;
            var command = new ChangeOrderCountCommand
            {
                Mlfb = OrderItem.ArticleMlfb,
                NewOrderCount = newArticleCount
            };

            if (null != OrderItem.Device)
            {
                command.Parent = OrderItem.Device;
            }
            else if (null != OrderItem.ArticleContainer)
            {
                command.Parent = OrderItem.ArticleContainer;
            }

            command.Execute(null);

            OrderListActionManager.RaiseArticleCountChanged(this, newArticleCount - 1, newArticleCount);

            Refresh();
        }

        private bool OnNavigateCanExecute()
        {
            return !string.IsNullOrEmpty(NavigateUri);
        }

        /// <summary>
        /// Opens the link with Process.Start; a failure is logged as a warning with the mlfb rather
        /// than propagated.
        /// </summary>
        private void OnNavigateExecute()
        {
            if (!OnNavigateCanExecute())
            {
                return;
            }

            try
            {
                Process.Start(NavigateUri);
            }
            catch (System.Exception e)
            {
                _orderListModel.Logger.Warning(e, ArticleMlfb);
            }
        }

        private void OnOrderDeltaChanged()
        {
            Refresh();
        }

        private void OnPriceChanged()
        {
            // Re-reads the commercial data before notifying, because the price getters use the
            // cached field.
            _commercialData = OrderItem.CommercialData;
            RaisePropertyChanged(() => SingleArticlePrize);
            RaisePropertyChanged(() => SumPrize);
        }

        private bool OnSiosNavigateCanExecute()
        {
            return !string.IsNullOrEmpty(SiosNavigateUri);
        }

        private void OnSiosNavigateExecute()
        {
            if (!OnSiosNavigateCanExecute())
            {
                return;
            }

            try
            {
                Process.Start(SiosNavigateUri);
            }
            catch (System.Exception e)
            {
                _orderListModel.Logger.Warning(e, ArticleMlfb);
            }
        }

        /// <summary>
        /// Notifies the count, price, quantity and order properties and re-evaluates both count
        /// commands. Article texts and names are not re-raised.
        /// </summary>
        public override void Refresh()
        {
            RaisePropertyChanged(() => AllArticleCount);
            RaisePropertyChanged(() => SumPrize);
            RaisePropertyChanged(() => OrderItem);
            RaisePropertyChanged(() => IsOrder);
            RaisePropertyChanged(() => MinProposedOrderQuantityText);
            RaisePropertyChanged(() => SingleArticlePrize);
            RaisePropertyChanged(() => ExportQuantity);
            RaisePropertyChanged(() => ExportQuantityText);
            RaisePropertyChanged(() => Pieces);

            IncreaseArcticleCountCommand?.RaiseCanExecuteChanged();
            DecreasArticleCountCommand?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Overwrites the delta with the recomputed difference and sets the order flag from the
        /// requested total. Listeners get the old and new delta numbers, not article totals; for
        /// example, Number 1 becoming 2 reports (1, 2).
        /// </summary>
        private void UpdateOrderDelta()
        {
            var oldValue = _orderItem.OrderDelta.Number;
            var numberOfOtherArticles = CalculateNewOrderDeltaNumber();
            _orderItem.OrderDelta.Number = numberOfOtherArticles;
            _orderItem.OrderDelta.IsOrder = _allArticleCount > 0;

            OrderListActionManager.RaiseArticleCountChanged(this, oldValue, numberOfOtherArticles);
            Refresh();
        }

        #endregion

        #region Nested types

        public enum OrderArticleOperation
        {
            None,
            DecreaseArticleCount,
            IncreaseArticleCount,
            IsOrderTrue,
            IsOrderFalse,
            ChangedNumbersOfOrderDelta
        }

        #endregion
    }
}
