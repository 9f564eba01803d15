namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels
{
   using System;
   using System.Collections.Generic;
   using System.Collections.ObjectModel;
   using System.Linq;
   using System.Linq.Expressions;
   using Cyravex.Base.Locale;
   using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.Helper;
   using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ValueObjects;
   using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels.Details;
   using Cyravex.Base.Prism.SelectionTool.BaseModules.Recommendation.Views;
   using Cyravex.Base.Prism.SelectionTool.BaseModules.Recommendation.ViewModels;
   using Cyravex.Base.Services;
   using Cyravex.Business.SelectionTool.Model;
   using Cyravex.Business.SelectionTool.Services;
   using Cyravex.Collections;
   using Cyravex.Collections.Generic;
   using Cyravex.DesignPatterns;
   using Cyravex.Logging;
   using Cyravex.Messaging;
   using Cyravex.ServiceLocation;
   using Cyravex.Windows.Prism;
   using Cyravex.Windows.Prism.Popup;
   using Microsoft.Practices.Prism.Commands;

   /// <summary>
   ///   Presenter for the indepth-view for catalogitems with multiple lists and navigation items to select the different
   ///   catalogitems in the view.
   /// </summary>
   internal class MasterViewModel : ViewModelBase, ICatalogPresenter, IRefreshable, IResetable
   {
      #region fields

      private ILocaleAppComponent       _localeAppComponent;
      private ILogger                   _logger;
      private IMessenger                _messenger;
      private CatalogMetaInfos          _metaInfos;
      private IPopupService             _popupService;
      private IProductService           _productService;
      private IRecommendationService    _recommendationService;
      private CatalogItemViewModel      _selectedCatalogItem;
      private IStatisticsService        _statisticsService;

      #endregion

      /// <summary>Initializes a new instance of the <see cref="MasterViewModel" /> class.</summary>
      /// <param name="metaInfos">Initial input-data for presenter.</param>
      public MasterViewModel(CatalogMetaInfos metaInfos)
      {
         _metaInfos = metaInfos;
         RegistCommands();
         DefineServices();

         Init();
      }

      public event Action CatalogCanceled;

      public event Action<CatalogResult> CatalogFinished;

      public CatalogConstants.NavigationBars NavigationBar
      {
         // With no meta infos, tabs are used as the navigation bar.
         get { return _metaInfos?.NavigationBar ?? CatalogConstants.NavigationBars.Tabs; }
      }

      public ObservableCollection<CatalogItem> NavigationLevels
      {
         get
         {
            // An empty collection, never null, is returned when nothing is selected, so bindings
            // always get a list.
            if (null == SelectedCatalogItem)
            {
               return new ObservableCollection<CatalogItem>();
            }

            return new ObservableCollection<CatalogItem>(CatalogHelper.GetNavigationTree(SelectedCatalogItem.CatalogItem));
         }
      }

      /// <summary>
      ///   Command to open popup with recommendations.
      /// </summary>
      public DelegateCommand OpenRecommendationsPopup { get; private set; }

      /// <summary>
      /// Set once in Init; the command's can-execute is not re-raised when this changes.
      /// </summary>
      public int RecommendationCount { get; set; }

      /// <summary>Currently selected CatalogItem, which will be shown in Detail-Region.</summary>
      public CatalogItemViewModel SelectedCatalogItem
      {
         get { return _selectedCatalogItem; }
         set
         {
            // The new value is resolved first because RefreshCatalogItem reads the current
            // _selectedCatalogItem to tell whether up-down buttons triggered it; it may also raise
            // CatalogFinished and return null.
            var newSelectedCatalogItem = RefreshCatalogItem(value);

            // The previous view model is disposed only after the replacement is computed, so the
            // check above still sees it.
            if (null != _selectedCatalogItem)
            {
               _selectedCatalogItem.Dispose();
               _selectedCatalogItem = null;
            }

            _selectedCatalogItem = newSelectedCatalogItem;
            RaisePropertyChanged(() => SelectedCatalogItem);
            // The navigation tree is derived from the selection, so it must be announced whenever
            // the selection changes.
            RaisePropertyChanged(() => NavigationLevels);

            RefreshCommands();
         }
      }

      /// <summary>
      ///   Command to navigate to a new level when clicking on an item in the navigation bar.
      /// </summary>
      public DelegateCommand<CatalogItem> SelectNavigationCommand { get; private set; }

      public bool ShowRecommendationButton
      {
         // The button is hidden for breadcrumb navigation even when recommendations exist.
         get { return (RecommendationCount > 0) && (_metaInfos?.NavigationBar != CatalogConstants.NavigationBars.BreadCrumb); }
      }

      private void DefineServices()
      {
         var serviceLocator = ServiceLocator.Current;
         // Without a service locator no services or subscriptions are set up, and later calls that
         // use them will fail.
         if (null == serviceLocator)
         {
            return;
         }

         _messenger          = serviceLocator.GetInstance<IMessenger>();
         // Subscriptions are shared across all presenters; handlers filter on the message token to
         // find their own messages.
         _messenger.Subscribe<SelectCatalogItemsMessage>(OnSelectCatalogItemsMessage);
         _messenger.Subscribe<CreationByFilterMessage>(OnCreationByFilterMessage);
         _productService     = serviceLocator.GetInstance<IProductService>();
         _localeAppComponent = serviceLocator.GetInstance<ILocaleAppComponent>();
         _logger             = serviceLocator.GetInstance<ILogger>();
         _popupService       = serviceLocator.GetInstance<IPopupService>();
         _statisticsService  = serviceLocator.GetInstance<IStatisticsService>();
         _recommendationService = serviceLocator.GetInstance<IRecommendationService>();
      }

      /// <summary>Disposes all resources in this instance.</summary>
      public override void Dispose()
      {
         base.Dispose();

         UnregistCommands();
         // Unsubscribing here stops a disposed presenter from reacting to messages meant for other
         // instances.
         _messenger.Unsubscribe<SelectCatalogItemsMessage>(OnSelectCatalogItemsMessage);
         _messenger.Unsubscribe<CreationByFilterMessage>(OnCreationByFilterMessage);
         _metaInfos = null;

         // Setting null afterwards goes through the setter, which returns null for a null value
         // and skips the finish logic.
         SelectedCatalogItem?.Dispose();
         SelectedCatalogItem = null;
      }

      /// <summary>
      ///   Initialize this presenter.
      /// </summary>
      private void Init()
      {
         // Setting the root may already finish the catalog if the root itself is end-selectable.
         SelectedCatalogItem = ViewModelFactory.GetInstance(_metaInfos.RootItem, _metaInfos);
         PreSelectCatalogItem(_metaInfos.RootItem, _metaInfos.PreSelectItem);
         // The count is read only at construction; later solution-graph changes are not reflected.
         RecommendationCount = _recommendationService.GetRecommendationsCount(ServiceLocator.Current.GetInstance<ISolutionGraph>());
      }

      /// <summary>
      ///   Handles the CreationByFilter message sent for this presenter and finishes the catalog with it.
      /// </summary>
      /// <param name="message">message from catalog</param>
      /// <exception cref="ArgumentNullException">Is raised when at least one param is not set (null)</exception>
      private void OnCreationByFilterMessage(CreationByFilterMessage message)
      {
         if (null == message)
         {
            throw new ArgumentNullException(nameof(message));
         }

         // The meta infos object identifies the owning presenter; messages from other presenters
         // are ignored by reference comparison.
         if (message.Token != _metaInfos)
         {
            // not a message dispatched for this instance.
            return;
         }

         // Only messages sent by a catalog item view model can finish the catalog this way.
         var catalogItemViewModel = message.Sender as CatalogItemViewModel;
         if (null == catalogItemViewModel)
         {
            // should not raised out off catalogitem.
            return;
         }

         var creationByFilterResult = new CatalogResult
                                      {
                                         FinalCatalogItem = catalogItemViewModel.CatalogItem,
                                         CreationByFilter  = message.CreationByFilterFunc
                                      };

         CatalogFinished?.Invoke(creationByFilterResult);
      }

      /// <summary>
      ///   Opens popup with all recommendations for the current solutiongraph.
      /// </summary>
      private void OnOpenRecommendationsPopupExecute()
      {
         var popup = new RecommendationViewModel(_localeAppComponent,_recommendationService,_messenger,_metaInfos);
         // ShowModal blocks until the popup closes, so the statistics event is recorded after
         // closing and the view model is then disposed.
         _popupService.ShowModal<RecommendationPopup>(popup);
         _statisticsService.RecordAsync(Business.GlobalConstants.StatisticsEventIds.OpenRecommendationPopup);
         popup.Dispose();
      }

      /// <summary>
      ///   This event is raised, when a recommendation item is selected in the popup window and this CatalogItem should be
      ///   selected.
      ///   <br />
      ///   This is the only way to select a CatalogItem from another presenter-control.
      /// </summary>
      /// <param name="message">message from recommendation popup</param>
      /// <exception cref="ArgumentNullException">is raised when at least one given parameter is not set (null).</exception>
      private void OnSelectCatalogItemsMessage(SelectCatalogItemsMessage message)
      {
         if (message == null)
         {
            throw new ArgumentNullException("message");
         }

         var rootItem = (message.Token as CatalogMetaInfos)?.RootItem;
         // Presenters are matched by root item reference, not by token identity as in the filter
         // message handler.
         var isSameRot = rootItem == _metaInfos?.RootItem;
         if (!isSameRot)
         {
            // its a different presenter-own-message.
            return;
         }

         if (null == message.CatalogItem)
         {
            throw new CatalogPresenterException($"value of property '{nameof(message.CatalogItem)}' is not set.");
         }

         SelectedCatalogItem?.Dispose();
         SelectedCatalogItem = ViewModelFactory.GetInstance(message.CatalogItem, _metaInfos);
      }

      /// <summary>
      ///   Is executed, when clicking on a bread crumb element to navigate to a new level.
      /// </summary>
      /// <param name="catalogItem">Catalogitem-Object which will become the new <see cref="SelectedCatalogItem" />.</param>
      private void OnSelectNavigationCommandExecute(CatalogItem catalogItem)
      {
         if (null == catalogItem)
         {
            return; // do nothing.
         }

         // Re-selecting the current level is ignored so its view model is not disposed and
         // rebuilt.
         if ((null != SelectedCatalogItem) && (SelectedCatalogItem.CatalogItem == catalogItem))
         {
            // do nothing ( same as)
            return;
         }

         SelectedCatalogItem?.Dispose();
         SelectedCatalogItem = ViewModelFactory.GetInstance(catalogItem, _metaInfos);
      }

      /// <summary>
      ///   Pre-Select a given catalogitem after init catalog(sub-)system.<br />
      ///   This process parses the given <paramref name="preSelectItem" /> and prepares the tree (catalog) to the final
      ///   viewmodels.
      /// </summary>
      /// <param name="rootItem">Root-Item of given ViewModel-Tree.</param>
      /// <param name="preSelectItem">Id of item to be preselected.</param>
      /// <exception cref="ArgumentNullException">is raised when at least one parameter is not set (missing).</exception>
      private void PreSelectCatalogItem(CatalogItem rootItem, string preSelectItem)
      {
         if (null == rootItem)
         {
            throw new ArgumentNullException(nameof(rootItem));
         }

         // A null or empty id means no pre-selection, leaving the root selected.
         if (string.IsNullOrEmpty(preSelectItem))
         {
            return;
         }

         var catalogItem = _productService.TryFindCatalogItem(preSelectItem, null, rootItem);
         if (null == catalogItem)
         {
            // A missing item is only logged; the catalog stays on the root rather than failing.
            var text = $"catalog item could not found.(Pre-SelectItem: {preSelectItem}, Catalog-Root: {rootItem.Id}|{rootItem.Position}|{rootItem.Source})";
            _logger.Warning(text, this);
            return;
         }

         CatalogConstants.EditModes shownMode = _metaInfos.EditMode;
         switch (shownMode)
         {
            case CatalogConstants.EditModes.None:
               // do nothing.
               break;
            case CatalogConstants.EditModes.CatalogItem:
            case CatalogConstants.EditModes.CatalogItemPreSelected:
            {
               var usedCatalogItem = catalogItem.ParentCatalogItem;
               // Grouping levels are skipped upward so the view shows the nearest real parent;
               // this assumes a parent exists at each step.
               while (usedCatalogItem.CatalogItemType == "Grouping")
               {
                  usedCatalogItem = usedCatalogItem.ParentCatalogItem;
               }

               SelectedCatalogItem = ViewModelFactory.GetInstance(usedCatalogItem, _metaInfos);

               //-- select a special catalogitem on left side in specified view
               var catalogItemViewModel = SelectedCatalogItem.Children.DepthFlatten(item => item.Children)
                                                                    .FirstOrDefault(item => item.CatalogItem == catalogItem);
               catalogItemViewModel?.HighlightSelection();
            }
               break;
            case CatalogConstants.EditModes.Accessories:
               // The parent link is cut so the accessory view treats the item as its own root,
               // which changes the shared catalog item.
               catalogItem.ParentCatalogItem = null;
               SelectedCatalogItem           = ViewModelFactory.GetInstance(catalogItem, _metaInfos);
               break;
         }
      }

      internal void RaiseCatalogCanceled()
      {
         CatalogCanceled?.Invoke();
      }

      private void RaiseCatalogFinished(CatalogItem catalogItem, IEnumerable<CatalogItem> accessories, Multiplier multiplier = null, IEnumerable<KeyValuePair<string,IScalarTypeDictionary<string,Object>>> accessoriesGraphPathValues = null)
      {
         if (null == catalogItem)
         {
            throw new ArgumentNullException(nameof(catalogItem));
         }

         // A missing multiplier defaults to a fresh Multiplier, which must then pass the
         // at-least-one check below.
         if (null == multiplier)
         {
            multiplier = new Multiplier();
         }

         // Quantities below 1 are rejected, e.g. 0.5 throws while 1 or 2 pass.
         if (multiplier.Value.AsDouble() < 1)
         {
            throw new CatalogPresenterException($"parameter '{nameof(multiplier)}' is less than '1' (Value: {multiplier})");
         }

         var result = new CatalogResult
                      {
                         FinalCatalogItem = catalogItem,
                         Accessories = accessories,
                         Multiplier = multiplier,
                         AccessoriesGraphPathValues = accessoriesGraphPathValues ?? new List<KeyValuePair<string, IScalarTypeDictionary<string, object>>>()
                      };
         CatalogFinished?.Invoke(result);
      }

      /// <summary>
      ///   The next step for Composition-Catalog-Item-Settings for Accessories and Configurations (up-down-Button).
      /// </summary>
      /// <param name="catalogItem">Item to fill up.</param>
      /// <returns>The filled up catalog-item-view-model.</returns>
      private CatalogItemViewModel RefreshCatalogItem(CatalogItemViewModel catalogItem)
      {
         if (null == catalogItem)
         {
            return null;
         }

         //-- can only work for a single loadable (sub-)item
         catalogItem.LoadSubCatalog();

         var plantConfigurationFolderItem = catalogItem as DeviceFamilyViewModel;
         // The plant configuration folder is recognised only by this id on a
         // DeviceFamilyViewModel.
         var isPlantConfigurationFolder   = plantConfigurationFolderItem?.CatalogItem.Id == "PlantConfigurations";
         if (isPlantConfigurationFolder)
         {
            // An empty folder stays selected instead of finishing.
            var firstChild = plantConfigurationFolderItem?.Children?.FirstOrDefault();
            if (null == firstChild)
            {
               return catalogItem;
            }

            //-- this is not an end-selectable item ( first selection has to by an item of type Device or later)
            RaiseCatalogFinished(firstChild.CatalogItem, new List<CatalogItem>());
            return null;
         }

         var articleViewModel             = catalogItem as ArticleViewModel;
         // Articles get the accessory step only when the meta infos ask for accessories; otherwise
         // they fall through to the end-selectable check.
         var isArticleWithAccessories     = (null            != articleViewModel) && _metaInfos.WithAccessories;
         if (isArticleWithAccessories)
         {
            // article has been selected-item is an article (with or without accessories)
            // selected-item is already an AccessoriesViewModel -> refresh method is call by up-down-buttons.
            if (_selectedCatalogItem is AccessoriesViewModel)
            {
               var accessoriesViewModel = (AccessoriesViewModel)_selectedCatalogItem;

               //-- finish is set by up-down-navigation logic
               RaiseCatalogFinished(accessoriesViewModel.CatalogItem, accessoriesViewModel.Accessories, accessoriesViewModel.CurrentMultiplier,accessoriesViewModel.AccessoriesGraphPathValues);
               return null;
            }

            //-- refresh method is call by direct-selection-navigation-logic.
            var viewModel = new AccessoriesViewModel(catalogItem.CatalogItem, _metaInfos);
            // An auto-selected accessory set finishes straight away without showing the accessory
            // view.
            if (viewModel.IsAutoSelected)
            {
               RaiseCatalogFinished(viewModel.CatalogItem, viewModel.Accessories, viewModel.CurrentMultiplier, viewModel.AccessoriesGraphPathValues);
               return null;
            }

            return viewModel;
         }

         //-- finish for selected device.
         var isEndSelectable = (catalogItem.Children.FirstOrDefault(child => child.IsDirectSelectable) == null);
         if (isEndSelectable)
         {
            RaiseCatalogFinished(catalogItem.CatalogItem, new List<CatalogItem>());
            return null;
         }

         return catalogItem;
      }

      private void RefreshCommands()
      {
         SelectNavigationCommand?.RaiseCanExecuteChanged();
      }

      /// <summary>
      ///   Register commands used in this presenter class.
      /// </summary>
      private void RegistCommands()
      {
         // Always executable; the handler itself ignores null or the current item.
         SelectNavigationCommand = new DelegateCommand<CatalogItem>(OnSelectNavigationCommandExecute, catalogItem => true);

         OpenRecommendationsPopup = new DelegateCommand(OnOpenRecommendationsPopupExecute, () => ShowRecommendationButton);
      }

      /// <summary>
      ///   Shows the CatlogPresenter-ViewModel wrapped in an <see cref="PopupServiceWrapperViewModel" /> with given popup
      ///   title.
      /// </summary>
      /// <param name="popupTitleId">Popup title</param>
      /// <param name="catalogPopupViewType">The view type of the popup window.</param>
      /// <returns>CatalogResult for the catalog process or null if popup was canceled.</returns>
      public CatalogResult ShowPopup(string popupTitleId = null, Type catalogPopupViewType = null)
      {
         // Used when no title id is given, including an empty string.
         const string usdDefaultPopupTitle = "HardwareCatalog";
         if (string.IsNullOrEmpty(popupTitleId))
         {
            popupTitleId = usdDefaultPopupTitle;
         }

         if ((null == catalogPopupViewType))
         {
            catalogPopupViewType = typeof(Views.Popups.CatalogPopup);
         }

         var vm = new PopupServiceWrapperViewModel(popupTitleId, this);
         var popupResult = _popupService.ShowModal(vm, catalogPopupViewType);
         // Cancel and failure both yield null; the failure is additionally logged with the popup's
         // result info.
         switch (popupResult.ResultState)
         {
            case PopupCloseStates.AbortTask:
            case PopupCloseStates.Cancel:
               return null;
            case PopupCloseStates.NoProperEndCondition:
            case PopupCloseStates.Exception:
               var info = new CatalogPresenterException($"show catalog in popup failed. Look at inner exception: {popupResult.ResultInfos}");
               _logger.Error(info, this);
               return null;
         }

         // Any other close state returns the payload, or null if it is not a CatalogResult.
         return popupResult.ResultInfos as CatalogResult;
      }

      /// <summary>
      ///   Ungist all commands used in this presenter class.
      /// </summary>
      private void UnregistCommands()
      {
         // Only the navigation command is cleared; OpenRecommendationsPopup stays assigned.
         SelectNavigationCommand = null;
      }
   }
}
