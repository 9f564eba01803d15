/*
 * Presents the model's order items to a view either as a plain list or, when Arrangement is
 * "SummarizedGrouping", as rows grouped by each item's SummaryValue. A master list of per-item
 * view models (_orderItems) follows the model's collection changes, and
 * DefineOrderItemsByArrangement refreshes those items and rebuilds the displayed collection for
 * the active arrangement. Model property changes, order-delta changes and the static article-count
 * event all lead into that rebuild. Grouping, column sorting and sort direction are written back
 * to AppSettings. Reset detaches the model, commercial-service and article-count handlers and
 * disposes the item view models, and Dispose calls it.
 */
using Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.Helper;
using Cyravex.Base.Prism.SelectionTool.Commands.Applications;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Services.Commercial;
using Cyravex.Collections;
using Cyravex.ServiceLocation;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Commands;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.ViewModel.Lists
{
   internal class OrderListViewModel : ViewModelBase
   {
      #region Constructor

      public OrderListViewModel(Model.OrderListModel orderListModel)
      {
         _orderListModel = orderListModel;
         _orderListModel.PropertyChanged += OnOrderListModelChanged;
         _orderListModel.OrderDeltasChanged += OnOrderDeltasChanged;
         _orderListModel.OrderListItems.CollectionChanged += OnOrderListItemsChanged;
         _orderListModel.CommercialService.MallConnectionChanged += OnMallConnectionChanged;
         _orderListModel.CommercialService.ProgessChanged += OnProgressChanged;

         _columnSorting = _orderListModel.AppSettings.OrderListSorting;
         _sortDirection = _orderListModel.AppSettings.OrderListSortDirection;
         IsMallConnectedChanged = _orderListModel.CommercialService.IsConnected();

         // Lets DisplayedOrderItemHelper ask for the items area that the view registered for the
         // current arrangement.
         DisplayedOrderItemHelper.OrderListContent += GetOrderListContent;
         _orderListModel.RefreshTotalPrize += OnRefreshTotalPrize;

         // If the model has no arrangement yet, the stored OrderListGrouping is assigned through
         // the setter, which runs the first rebuild only when that stored value is non-empty.
         // Otherwise the model's arrangement is kept and the rebuild runs directly.
         if (String.IsNullOrEmpty(Arrangement))
         {
            Arrangement = _orderListModel.AppSettings.OrderListGrouping;
         }
         else
         {
            DefineOrderItemsByArrangement();
         }

         RegistEvents();
         RegistCommands();
      }

      #endregion Constructor

      #region Properties

      public string Arrangement
      {
         // Reads null once Reset has dropped the model.
         get { return _orderListModel?.OrderItemArrangement; }
         set
         {
            if (_orderListModel == null)
            {
               return;
            }

            // The value goes to both the model and AppSettings so it becomes the stored default.
            // An empty value is stored but causes no rebuild, and the change is raised either way.
            _orderListModel.OrderItemArrangement = value;
            _orderListModel.AppSettings.OrderListGrouping = value;

            if (!String.IsNullOrEmpty(_orderListModel.OrderItemArrangement))
            {
               DefineOrderItemsByArrangement();
            }

            RaisePropertyChanged(() => Arrangement);
         }
      }

      public string ColumnSorting
      {
         get { return _columnSorting; }
         set
         {
            // Null, empty and unchanged values are ignored, so AppSettings only receives real
            // changes.
            if (value == _columnSorting || String.IsNullOrEmpty(value))
            {
               return;
            }

            _columnSorting = value;
            _orderListModel.AppSettings.OrderListSorting = value;
            RaisePropertyChanged(() => ColumnSorting);
         }
      }

      public string FileExportPath
      {
         get { return _orderListModel.FileExportPath; }
         set { _orderListModel.FileExportPath = value; }
      }

      public DelegateCommand<IEnumerable<object>> GoToConfiguratorCommand { get; set; }

      public bool IsItemStatusChanged
      {
         get { return _isItemStatusChanged; }
         set
         {
            _isItemStatusChanged = value;
            RaisePropertyChanged(() => IsItemStatusChanged);
         }
      }

      /// <summary>
      /// Holds the current mall connection state reported by the commercial service, re-read on
      /// every MallConnectionChanged.
      /// </summary>
      public bool IsMallConnectedChanged
      {
         get { return _isMallConnectedChanged; }
         set
         {
            _isMallConnectedChanged = value;
            RaisePropertyChanged(() => IsMallConnectedChanged);
         }
      }

      public bool IsMember
      {
         // Resolved from the service locator on each read. It is re-raised after every model
         // property change, so bindings query it again.
         get { return ServiceLocator.Current.GetInstance<ICommercialService>().IsMember(); }
      }

      public bool IsShowSummarizedItem
      {
         // True whenever no summarized collection exists: in the plain arrangement, and after
         // ClearSummarizedOrderItems until a new one is assigned.
         get { return SummarizedOrderItems == null; }
      }

      /// <summary>
      /// The getter hands out a fresh object each time. Only the value the view sets matters, and
      /// GetOrderListContent returns it in the plain arrangement.
      /// </summary>
      public object ItemsArea
      {
         get { return new object(); }
         set { _itemsAreaPlain = value; }
      }

      /// <summary>
      /// Same pattern as ItemsArea; the stored value is returned by GetOrderListContent in the
      /// summarized arrangement.
      /// </summary>
      public object ItemsArea2
      {
         get { return new object(); }
         set { _itemsAreaSummarized = value; }
      }

      public ObservableCollection<ListItemViewModel> SimpleOrderItems
      {
         get { return _simpleOrderItems; }
         set
         {
            _simpleOrderItems = value;
            RaisePropertyChanged(() => SimpleOrderItems);
         }
      }

      public string SortDirection
      {
         get { return _sortDirection; }
         set
         {
            if (value == _sortDirection || String.IsNullOrEmpty(value) || _orderListModel == null)
            {
               return;
            }

            _sortDirection = value;
            _orderListModel.AppSettings.OrderListSortDirection = value;
            RaisePropertyChanged(() => SortDirection);
         }
      }

      public ObservableCollection<SummarizedListItemViewModel> SummarizedOrderItems
      {
         get { return _summarizedOrderItems; }
         set
         {
            _summarizedOrderItems = value;
            RaisePropertyChanged(() => SummarizedOrderItems);
         }
      }

      #endregion Properties

      #region Methods

      /// <summary>
      /// With false, only the summarized rows are disposed, and the master list and its view models
      /// survive.
      /// </summary>
      private void ClearAllOrderItemLists(bool withOrderItems)
      {
         if (withOrderItems)
            ClearOrderListItems();

         ClearSummarizedOrderItems();
      }

      private void ClearOrderListItems()
      {
         if (_orderItems == null || !_orderItems.Any())
         {
            return;
         }

         foreach (var item in _orderItems)
         {
            item.Dispose();
         }

         // Nulling rather than emptying has consequences. DefineOrderItems(items, …) then skips
         // additions, and DefineOrderItemsByArrangement returns early. This lasts until the
         // parameterless DefineOrderItems builds a new list. An already empty list returns above
         // and stays non-null.
         _orderItems = null;
      }

      private void ClearSummarizedOrderItems()
      {
         if (SummarizedOrderItems == null || !SummarizedOrderItems.Any())
         {
            return;
         }

         foreach (var item in SummarizedOrderItems)
         {
            item.Dispose();
         }

         // Only the backing field is cleared, so no change is raised here. The next assignment in
         // DefineSummarizedOrderItems raises it.
         _summarizedOrderItems = null;
      }

      private void DefineOrderItems()
      {
         if (_orderListModel == null)
         {
            ClearOrderListItems();
            return;
         }

         // New view models are built before the old ones are disposed, because ClearOrderListItems
         // nulls the field. Every model item gets a fresh view model, including unchanged ones.
         var orderItemsToKeep = _orderListModel.OrderListItems.Select(orderItem => new ListItemViewModel(_orderListModel, orderItem)).ToList();

         ClearOrderListItems();
         _orderItems = orderItemsToKeep;
      }

      private void DefineOrderItems(IEnumerable<OrderItem> orderItems, bool isRemoveAction)
      {
         if (_orderListModel == null)
         {
            return;
         }

         foreach (var orderItem in orderItems)
         {
            // Looks up the existing view model for this model item. It is null when the master
            // list itself is null.
            var orderItemViewModel = _orderItems == null ? null : _orderItems.FirstOrDefault(item => item.OrderItem == orderItem);

            if (isRemoveAction && orderItemViewModel == null)
            {
               continue;
            }

            // A removal disposes and drops the matched view model. An addition appends only when
            // none exists yet, so a repeated add creates no duplicate. Neither path updates
            // SimpleOrderItems or SummarizedOrderItems.
            if (isRemoveAction)
            {
               orderItemViewModel.Dispose();
               _orderItems.Remove(orderItemViewModel);
            }

            if (orderItemViewModel == null && _orderItems != null)
            {
               _orderItems.Add(new ListItemViewModel(_orderListModel, orderItem));
            }
         }
      }

      private void DefineOrderItemsByArrangement(params ListItemViewModel[] items)
      {
         ClearAllOrderItemLists(false);

         if (_orderItems == null)
         {
            return;
         }

         // Without arguments every item is refreshed. With arguments, only those present in
         // _orderItems are refreshed and unknown ones are ignored. The display collection is
         // rebuilt in both cases.
         if (items == null || !items.Any())
         {
            _orderItems.ForEach(item =>
            {
               item.Refresh();
            });
         }
         else
         {
            foreach (var item in items)
            {
               var orderItemObject = _orderItems.FirstOrDefault(listItem => listItem == item);

               if (orderItemObject != null)
               {
                  orderItemObject.Refresh();
               }
            }
         }

         // Any value other than "SummarizedGrouping", including null, falls back to the plain
         // list.
         switch (Arrangement)
         {
            case "SummarizedGrouping":
               DefineSummarizedOrderItems();
               break;
            default:
               DefineSimpleOrderItems();
               break;
         }

         RaisePropertyChanged(() => IsShowSummarizedItem);
      }

      private void DefineSimpleOrderItems()
      {
         if (SimpleOrderItems == null)
         {
            // The first build copies the master list, so later changes to _orderItems do not show
            // until the next rebuild.
            SimpleOrderItems = new ObservableCollection<ListItemViewModel>(_orderItems);
            return;
         }

         // Both sides are snapshotted first because Except is lazy and SimpleOrderItems changes
         // while it runs. For example, old [A, B] and new [B, C] append C and remove A, giving [B,
         // C]. Kept items keep their position and new ones go to the end.
         var newList = _orderItems.ToList();
         var oldList = new List<ListItemViewModel>(SimpleOrderItems.ToList());

         var toAdd = newList.Except(oldList);
         var toRemove = oldList.Except(newList);

         foreach (var add in toAdd)
         {
            SimpleOrderItems.Add(add);
         }

         foreach (var remove in toRemove)
         {
            SimpleOrderItems.Remove(remove);
         }
      }

      private void DefineSummarizedOrderItems()
      {
         if (_orderListModel.OrderListItems == null)
         {
            return;
         }

         var summarizedList = new ObservableCollection<SummarizedListItemViewModel>();

         // Groups come from the model's items, not from the master list. Items with SummaryValue
         // X, X, Y give two rows, the first covering two items and represented by its first item.
         foreach (var result in _orderListModel.OrderListItems.GroupBy(item => item.SummaryValue))
         {
            var orderItem = result.FirstOrDefault();
            if (orderItem == null)
            {
               continue;
            }

            var summarizedItem = SummarizedListItemForOrderItem(result, orderItem);
            summarizedList.Add(summarizedItem);
         }

         // Arrangement is raised before the new collection is assigned, and a new collection
         // replaces the old one on every call.
         RaisePropertyChanged(() => Arrangement);
         SummarizedOrderItems = summarizedList;
      }

      public override void Dispose()
      {
         Reset();
      }

      private object GetOrderListContent()
      {
         // Returns whichever area the view set through ItemsArea or ItemsArea2 for the active
         // arrangement.
         return Arrangement == "SummarizedGrouping"
                   ? _itemsAreaSummarized
                   : _itemsAreaPlain;
      }

      private void OnArticleCountChanged(object articleObject, int oldCount, int newCount)
      {
         // Only a ListItemViewModel sender is refreshed. The arrangement is rebuilt for it even if
         // it belongs to another list, and the event is then forwarded.
         if (articleObject is ListItemViewModel)
         {
            DefineOrderItemsByArrangement(articleObject as ListItemViewModel);
         }

         if (ArticleCountChanged != null)
         {
            ArticleCountChanged();
         }
      }

      private void OnFileExportPathChangedInModel()
      {
         RaisePropertyChanged(() => FileExportPath);
      }

      private static bool OnGoToConfiguratorCommandCanExecute(IEnumerable<object> value)
      {
         // Counts distinct Device objects among the selected values. [A, A, "x"] gives 1 and
         // enables the command, while [A, B] or no device disables it.
         return value != null && value
                                .OfType<Device>()
                                .Distinct()
                                .Count() == 1;
      }

      private static void OnGoToConfiguratorCommandExecute(IEnumerable<object> value)
      {
         if (value == null)
         {
            return;
         }

         var devices = value
                           .OfType<Device>()
                           .Distinct()
                           .ToList();
         // Repeats the can-execute test because Execute can be invoked without it.
         if (devices.Count != 1)
         {
            return;
         }

         var command = new ConfigureDeviceCommand
         {
            Device = devices.First()
         };
         // The command receives its device through the property, so the parameter is null.
         command.Execute(null);
      }

      private void OnMallConnectionChanged()
      {
         IsMallConnectedChanged = _orderListModel.CommercialService.IsConnected();
      }

      private void OnOrderDeltasChanged()
      {
         // Only the grouped rows depend on order deltas, so the plain arrangement is left alone.
         if ("SummarizedGrouping" == Arrangement)
         {
            DefineOrderItemsByArrangement();
         }
      }

      private void OnOrderListItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
      {
         // A reset clears everything and sets the master list to null.
         if (e.Action == NotifyCollectionChangedAction.Reset)
         {
            ClearAllOrderItemLists(true);
            return;
         }

         var handlings = new List<OrderItem>();

         // Replace and Move leave the list empty, so DefineOrderItems changes nothing for them.
         switch (e.Action)
         {
            case NotifyCollectionChangedAction.Add:
               handlings = e.NewItems.OfType<OrderItem>().ToList();
               break;

            case NotifyCollectionChangedAction.Remove:
               handlings = e.OldItems.OfType<OrderItem>().ToList();
               break;
         }

         DefineOrderItems(handlings, e.Action == NotifyCollectionChangedAction.Remove);
      }

      private void OnOrderListModelChanged(object sender, PropertyChangedEventArgs e)
      {
         switch (e.PropertyName)
         {
            case "LocaleAppComponentChanged":
            case "OrderListItemsChanged":
            case "OrderItemChanged":
            case "RemoveOrderDeltaInOrderItemChanged":
            case "CreateOrderDeltaInOrderItemChanged":
               DefineOrderItemsByArrangement();
               break;

            case "OrderListSelectionChanged":
               // A selection change rebuilds the master list before the display lists are derived
               // from it.
               DefineOrderItems();
               DefineOrderItemsByArrangement();
               break;

            case "FileExportPathChanged":
               OnFileExportPathChangedInModel();
               break;
         }

         RaisePropertyChanged(() => IsMember);
      }

      private void OnProgressChanged(CommercialChangedEventArgs args)
      {
         // Only finished progress reports count; null and unfinished reports are ignored.
         if (args == null || !args.IsFinshed)
         {
            return;
         }

         // Used as a pulse: each finished operation flips the flag, so listeners always see a new
         // value.
         IsItemStatusChanged = !IsItemStatusChanged;
      }

      private void OnRefreshTotalPrize()
      {
         IsItemStatusChanged = !IsItemStatusChanged;
      }

      private void RegistCommands()
      {
         GoToConfiguratorCommand = new DelegateCommand<IEnumerable<object>>(OnGoToConfiguratorCommandExecute, OnGoToConfiguratorCommandCanExecute);
      }

      private void RegistEvents()
      {
         OrderListActionManager.ArticleCountChanged += OnArticleCountChanged;
      }

      public override void Reset()
      {
         // Runs first, while the model is still attached.
         DisplayedOrderItemHelper.CleanProperties();

         if (_orderListModel != null)
         {
            _orderListModel.PropertyChanged -= OnOrderListModelChanged;
            _orderListModel.OrderDeltasChanged -= OnOrderDeltasChanged;
            _orderListModel.OrderListItems.CollectionChanged -= OnOrderListItemsChanged;
            _orderListModel.CommercialService.MallConnectionChanged -= OnMallConnectionChanged;
            _orderListModel.CommercialService.ProgessChanged -= OnProgressChanged;
            _orderListModel.RefreshTotalPrize -= OnRefreshTotalPrize;
         }
         UnregistEvents();
         // Dropped only after unsubscribing, since the handlers above need the reference.
         // Afterwards Arrangement reads null and the Arrangement and SortDirection setters do
         // nothing.
         _orderListModel = null;

         ClearAllOrderItemLists(true);
      }

      private SummarizedListItemViewModel SummarizedListItemForOrderItem(IEnumerable<OrderItem> orderItems, OrderItem orderItem)
      {
         string article = null;
         // The master list is non-null here because DefineOrderItemsByArrangement returns before
         // grouping when it is null. The article stays null if the representative item has no view
         // model.
         var orderItemObject = _orderItems.FirstOrDefault(item => item.OrderItem == orderItem);
         if (orderItemObject != null)
         {
            article = orderItemObject.ArticleText;
         }

         var summarizedItemViewModel = new SummarizedListItemViewModel(_orderListModel, orderItems, orderItem, article);
         // Refreshed once on creation, because grouped rows are replaced rather than refreshed on
         // later rebuilds.
         summarizedItemViewModel.Refresh();

         return summarizedItemViewModel;
      }

      private void UnregistEvents()
      {
         OrderListActionManager.ArticleCountChanged -= OnArticleCountChanged;
      }

      #endregion Methods

      #region Fields

      /// <summary>
      /// Master list shared by both arrangements. It starts empty, becomes null after a full clear,
      /// and view models in it are disposed when removed.
      /// </summary>
      private IList<ListItemViewModel> _orderItems = new List<ListItemViewModel>();
      private string _columnSorting;
      private bool _isItemStatusChanged;
      private bool _isMallConnectedChanged;
      private Model.OrderListModel _orderListModel;
      private string _sortDirection;

      #endregion Fields

      #region Events

      /// <summary>
      /// Raised after every article-count change from OrderListActionManager, once the arrangement
      /// has been rebuilt.
      /// </summary>
      public event Action ArticleCountChanged;

      #endregion Events

      #region Field for Properties

      /// <summary>
      /// Set only through ItemsArea and ItemsArea2, and read only by GetOrderListContent.
      /// </summary>
      private object _itemsAreaPlain;
      private object _itemsAreaSummarized;
      private ObservableCollection<ListItemViewModel> _simpleOrderItems;
      private ObservableCollection<SummarizedListItemViewModel> _summarizedOrderItems;

      #endregion Field for Properties
   }
}
