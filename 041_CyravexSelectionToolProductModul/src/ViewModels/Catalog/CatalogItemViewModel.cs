/*
 * Builds one node of the product catalog tree and, through the constructor, its whole subtree.
 * Each node asks the product service for the filtered items under its catalog entry, using the
 * core's current device and first selected slot, and wraps each one in a child node that points
 * back to it. The node exposes the entry's text, status, localized descriptions and hardware type
 * for binding, and serves drag-and-drop data. Selection, a compare check box and the
 * technical-compare popup are kept in step through three setters that call one another. Three
 * commands forward compare, place and support requests to the context-menu helper, and Dispose
 * tears down the subtree from this node downward.
 */
namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Catalog
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core;
    using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core.ValueObjects;
    using Cyravex.Windows.DragAndDrop;
    using Microsoft.Practices.Prism.Commands;
    using DragAndDropContainer = Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core.ValueObjects.DragAndDropContainer;

    #endregion // Using Directives

    public class CatalogItemViewModel : MdcBaseViewModel, IDataSender
    {
        /// <summary>
        /// Context-menu id returned by PlacingCatalogContextId for every item that is not an
        /// accessory, including when CatalogItem is null.
        /// </summary>
        private const string ConextMenuContextPlaceId = "MDC.Catalog.Master.ContextPlace";

        /// <summary>
        /// Context-menu id returned by PlacingCatalogContextId only when the article type is
        /// "Accessory".
        /// </summary>
        private const string ConextMenuAddToDevice = "MDC.Catalog.Master.AddToDevice";

        /// <summary>
        /// Created on the first read of Children. Dispose sets it back to null, so a later read
        /// yields a fresh empty collection.
        /// </summary>
        private ObservableCollection<CatalogItemViewModel> _children;

        /// <summary>
        /// Shared configurator core. While it is null, no children are loaded, and Data and
        /// Description return null. Dispose clears it.
        /// </summary>
        private ConfiguratorCore _core;

        private string _infoToolTip;

        private bool _isCompareBoxChecked;

        private bool _isExpanded;

        private bool _isSelected;

        /// <summary>
        /// Null for a root node. IsExpanded uses it to open every ancestor.
        /// </summary>
        private CatalogItemViewModel _parentCatalogItem;

        /// <summary>
        /// Only articles can change this flag. While it is false, the compare check state simply
        /// mirrors IsSelected.
        /// </summary>
        private bool _showCompareBox;

        /// <summary>
        /// Commands are registered first, and then the whole subtree is built synchronously,
        /// because each child's constructor loads its own children in turn.
        /// </summary>
        public CatalogItemViewModel(ConfiguratorCore core, CatalogItem catalogItem, CatalogItemViewModel parentCatalogItem)
        {
            _core = core;

            CatalogItem = catalogItem;
            _parentCatalogItem = parentCatalogItem;

            RegistCommands();
            // The recursion stops at items for which the product service returns no filtered
            // sub-items. It stops at once when the core or its current device is missing.
            GetSubCatalogItemsNoAsync(CatalogItem);
        }

        public CatalogItem CatalogItem { get; private set; }

        public string CatalogItemText
        {
            get
            {
                return CatalogItem?.Text;
            }
        }

        public ObservableCollection<CatalogItemViewModel> Children
        {
            get
            {
                return _children
                ?? (_children = new ObservableCollection<CatalogItemViewModel>());
            }
        }

        public string ColorStatus
        {
            get
            {
                return CatalogItem?.ColorStatus ?? string.Empty;
            }
        }

        public string ColorStatusToolTip
        {
            get
            {
                return CatalogItem?.ColorStatusToolTip;
            }
        }

        public DelegateCommand CompareCatalogItemCommand { get; private set; }

        /// <summary>
        /// Reading this has side effects. Each read creates a new container holding just this item,
        /// asks the core to activate drop targets, and highlights the item's Mlfb in the search
        /// popup. The getter does not check HasData.
        /// </summary>
        public object Data
        {
            get
            {
                if (_core == null)
                {
                    return null;
                }

                var dragAndDropContainer = new DragAndDropContainer(DragAndDropSource.Catalog)
                {
                    CatalogItems = new List<CatalogItem>() { CatalogItem }
                };

                _core.RaiseActivatedDropTargetAsync(dragAndDropContainer);

                ConfiguratorLayoutHelper.TryHighlightSearchItem(PopupTypes.Search, new SearchResultViewModel() { Mlfb = CatalogItem.Mlfb });

                return dragAndDropContainer;
            }
        }

        public string Description
        {
            get
            {
                if (_core == null
                || null == CatalogItem)
                {
                    return null;
                }

                // Both lookups run before either is checked. A result equal to the item's Id
                // counts as no description. For example, Id "A1" with a specific result of "A1"
                // and a general result of "Text" yields "Text"; if both results equal "A1", the
                // getter returns null.
                var specificDescriptionId = ServiceHelper.ProductService.GetDescription(CatalogItem.Id, ServiceHelper.CultureService.CurrentCulture, "DescriptionSpecific");
                var descriptionId = ServiceHelper.ProductService.GetDescription(CatalogItem.Id, ServiceHelper.CultureService.CurrentCulture, "Description");

                // prefer region specific descriptions
                if (specificDescriptionId != null
                    && specificDescriptionId != CatalogItem.Id)
                {
                    return specificDescriptionId;
                }

                if (descriptionId != null
                    && descriptionId != CatalogItem.Id)
                {
                    return descriptionId;
                }

                return null;
            }
        }

        /// <summary>
        /// A null item reports Folder. An item flagged as both article and command is classified as
        /// an article, and an item that is neither is a Folder. Reading this throws
        /// ModularDeviceConfiguratorException when an article or command has no mapping.
        /// </summary>
        public HardwareCatalogItemTypes HardwareCatalogItemType
        {
            get
            {
                if (null == CatalogItem)
                {
                    return HardwareCatalogItemTypes.Folder;
                }

                return IsArticle ? GetCatalogItemTypeForArticle() : IsCommand ? GetCatalogItemTypeForCommand() : HardwareCatalogItemTypes.Folder;
            }
        }

        /// <summary>
        /// False for folders, commands, disabled articles and a null item.
        /// </summary>
        public bool HasData
        {
            get
            {
                return null != CatalogItem
                    && CatalogItem.IsArticle
                    && CatalogItem.IsEnabled;
            }
        }

        public string InfoToolTip
        {
            get
            {
                return _infoToolTip;
            }
            set
            {
                _infoToolTip = value;
                RaisePropertyChanged(() => InfoToolTip);
            }
        }

        public bool IsArticle
        {
            get
            {
                return null != CatalogItem
                    && CatalogItem.IsArticle;
            }
        }

        public bool IsCommand
        {
            get
            {
                return null != CatalogItem
                    && CatalogItem.IsCommand;
            }
        }

        /// <summary>
        /// The field and the change notification always update. The technical-compare popup is
        /// touched only for an article whose compare box is shown: checking adds the item and
        /// unchecking removes it.
        /// </summary>
        public bool IsCompareBoxChecked
        {
            get
            {
                return _isCompareBoxChecked;
            }
            set
            {
                _isCompareBoxChecked = value;
                if (null == CatalogItem
                    || !CatalogItem.IsArticle || !ShowCompareBox)
                {
                    RaisePropertyChanged(() => IsCompareBoxChecked);
                    return;
                }

                if (_isCompareBoxChecked)
                {
                    ConfiguratorLayoutHelper.AddItem(PopupTypes.TechnicalCompare, CatalogItem);
                }
                else
                {
                    ConfiguratorLayoutHelper.RemoveItem(PopupTypes.TechnicalCompare, CatalogItem);
                }

                RaisePropertyChanged(() => IsCompareBoxChecked);
            }
        }

        public bool IsEnabled
        {
            get
            {
                return null != CatalogItem && CatalogItem.IsEnabled;
            }
        }

        /// <summary>
        /// Null when the item is missing or its text id is null or empty. Otherwise the text id is
        /// resolved for the current culture.
        /// </summary>
        public string IsEnabledText
        {
            get
            {
                return string.IsNullOrEmpty(CatalogItem?.IsEnabledTextId)
                    ? null
                    : ServiceHelper.ProductService.GetIdText(CatalogItem.IsEnabledTextId, ServiceHelper.CultureService.CurrentCulture, false);
            }
        }

        /// <summary>
        /// Expanding bubbles up the parent chain, so setting this on a deep node opens every
        /// ancestor up to the root. Collapsing affects only this node.
        /// </summary>
        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }
            set
            {
                _isExpanded = value;
                RaisePropertyChanged(() => IsExpanded);

                if (_isExpanded && _parentCatalogItem != null)
                {
                    _parentCatalogItem.IsExpanded = true;
                }
            }
        }

        public bool IsFolder
        {
            get
            {
                return null != CatalogItem && CatalogItem.IsFolder;
            }
        }

        /// <summary>
        /// While the compare box is hidden, selecting or deselecting also sets IsCompareBoxChecked
        /// to the same value. That setter then skips the popup because ShowCompareBox is false.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;

                if (!ShowCompareBox)
                {
                    IsCompareBoxChecked = _isSelected;
                }

                RaisePropertyChanged(() => IsSelected);
            }
        }

        public DelegateCommand PlaceCatalogItemCommand { get; set; }

        /// <summary>
        /// Picks the context menu: "Accessory" articles get the add-to-device menu, and everything
        /// else gets the place menu.
        /// </summary>
        public string PlacingCatalogContextId
        {
            get
            {
                if (null == CatalogItem)
                { return ConextMenuContextPlaceId; }

                string articleType = CatalogItem.ArticleType;
                if ("Accessory" == articleType)
                { return ConextMenuAddToDevice; }

                return ConextMenuContextPlaceId;
            }
        }

        /// <summary>
        /// The setter does nothing for null items and non-articles, so the flag stays false for
        /// them. Hiding the box resets the check state to match IsSelected, and showing it leaves
        /// the check state as it was.
        /// </summary>
        public bool ShowCompareBox
        {
            get
            {
                return _showCompareBox;
            }
            set
            {
                if (null == CatalogItem || !CatalogItem.IsArticle)
                {
                    return;
                }

                _showCompareBox = value;
                // _showCompareBox is assigned before this point. As a result, the nested
                // IsCompareBoxChecked setter sees the box as hidden and leaves the popup alone.
                if (IsSelected && !_showCompareBox)
                {
                    IsCompareBoxChecked = true;
                }
                else if (!IsSelected && !_showCompareBox)
                {
                    IsCompareBoxChecked = false;
                }

                RaisePropertyChanged(() => ShowCompareBox);
            }
        }

        public DelegateCommand SupportCatalogItemCommand { get; set; }

        #region Dispose

        /// <summary>
        /// Disposes the children depth-first, then clears this node's own fields. Afterwards
        /// CatalogItem is null, so IsArticle, HasData and IsEnabled return false and
        /// HardwareCatalogItemType reports Folder.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            foreach (CatalogItemViewModel child in Children)
            {
                child.Dispose();
            }

            _children = null;
            _parentCatalogItem = null;
            CatalogItem = null;
            _core = null;
            _showCompareBox = false;
            _isCompareBoxChecked = false;
            _isExpanded = false;
            _isSelected = false;
            _infoToolTip = null;
        }

        #endregion Dispose

        #region Method
        /// <summary>
        /// Checks run in a fixed order. Membership in the foreign-product group wins first. Next,
        /// an article in the "Failsafe" group but not also in "Standard" counts as failsafe, and
        /// only then is the article type mapped. For example, groups {"Failsafe", "Standard"} with
        /// type "Module" give Module. Any other article type throws.
        /// </summary>
        private HardwareCatalogItemTypes GetCatalogItemTypeForArticle()
        {
            if (ServiceHelper.ProductService.IsMemberOfArticleGroup(CatalogItem.Mlfb, "ForeignProduct"))
            { return HardwareCatalogItemTypes.ForeignProduct; }

            List<string> groupIds = ServiceHelper.GroupService.GetGroupNames(CatalogItem.Mlfb).ToList();
            if (groupIds.Contains("Failsafe") && !groupIds.Contains("Standard"))
            { return HardwareCatalogItemTypes.FailsafeModule; }
            if ("Rack" == CatalogItem.ArticleType)
            { return HardwareCatalogItemTypes.Rack; }
            if ("Module" == CatalogItem.ArticleType)
            { return HardwareCatalogItemTypes.Module; }
            if ("Accessory" == CatalogItem.ArticleType)
            { return HardwareCatalogItemTypes.Accessory; }
            throw new ModularDeviceConfiguratorException(string.Format("Could not define HardwareCatalogItemType for Article {0}", CatalogItem.Mlfb));
        }

        /// <summary>
        /// Maps the three known command ids to their types by exact string match. Any other id
        /// throws.
        /// </summary>
        private HardwareCatalogItemTypes GetCatalogItemTypeForCommand()
        {
            if ("OpenSmartFilterCommand" == CatalogItem.Id)
            { return HardwareCatalogItemTypes.SmartFilter; }
            if ("GoToDc24VoltCommand" == CatalogItem.Id)
            { return HardwareCatalogItemTypes.GotoDc24Volt; }
            if (CatalogItem.Id == "NewEngineeringSoftwareCommand")
            { return HardwareCatalogItemTypes.SoftwareForHardware; }
            throw new ModularDeviceConfiguratorException(string.Format("Could not define HardwareCatalogItemType for Command {0}", CatalogItem.Id));
        }

        /// <summary>
        /// Returns an empty sequence when the core, its current device or the base item is missing.
        /// Filtering uses the core's first selected slot, or null when no slot is selected. The
        /// result is lazy, so each enumeration creates new child view models with this node as
        /// parent.
        /// </summary>
        private IEnumerable<CatalogItemViewModel> GetSubCatalogItems(CatalogItem basisCatalogItem)
        {
            if (_core?.CurrentDevice == null)
            {
                return new List<CatalogItemViewModel>();
            }

            if (null == basisCatalogItem)
            {
                return new List<CatalogItemViewModel>();
            }

            var slot = _core.SelectedSlots?.FirstOrDefault();

            try
            {
                return ServiceHelper.ProductService.GetFilteredItems(slot, _core.CurrentDevice, ServiceHelper.SolutionGraph, basisCatalogItem)
                    .Select(catalogItem => new CatalogItemViewModel(_core, catalogItem, this));
            }
            catch (Exception e)
            {
                // If the GetFilteredItems call itself throws, the error is logged and no children
                // are produced, and construction of the tree carries on.
                ServiceHelper.Logger.Error(e, this);
                return Enumerable.Empty<CatalogItemViewModel>();
            }
        }

        /// <summary>
        /// Runs on the calling thread during construction. It enumerates the lazy sequence once, so
        /// each child is created once and appended in service order.
        /// </summary>
        private void GetSubCatalogItemsNoAsync(CatalogItem basisCatalogItem)
        {
            if (_core == null)
            {
                return;
            }

            foreach (var subCatalogItem in GetSubCatalogItems(basisCatalogItem))
            {
                Children.Add(subCatalogItem);
            }
        }

        /// <summary>
        /// Compare and place are offered only for articles, and only while the compare box is
        /// hidden.
        /// </summary>
        private bool OnCompareCatalogItemCommandCanExecute()
        {
            if (null == CatalogItem)
            {
                return false;
            }

            return CatalogItem.IsArticle && !ShowCompareBox;
        }

        /// <summary>
        /// The article check is repeated here because Execute can be called directly without
        /// consulting CanExecute. The action is raised with the catalog as its source and no
        /// payload.
        /// </summary>
        private void OnCompareCatalogItemCommandExecute()
        {
            if (null == CatalogItem || !CatalogItem.IsArticle)
            {
                return;
            }

            ContextMenuHelper.RaiseExecuteContextAction(ContextMenuAction.CompareElements, ActionSource.Catalog, null);
        }


        private bool OnPlaceCatalogItemCommandCanExecute()
        {
            if (null == CatalogItem)
            {
                return false;
            }

            return CatalogItem.IsArticle && !ShowCompareBox;
        }

        /// <summary>
        /// IsPlaceByCatalog is true only while the place action is raised, so handlers that run
        /// during the raise see it set. The reset is skipped if the core has been cleared in the
        /// meantime.
        /// </summary>
        private void OnPlaceCatalogItemCommandExecute()
        {
            if (null == CatalogItem || !CatalogItem.IsArticle)
            {
                return;
            }
            _core.IsPlaceByCatalog = true;
            ContextMenuHelper.RaiseExecuteContextAction(ContextMenuAction.PlaceElements, ActionSource.Catalog, null);
            if (_core != null)
            { _core.IsPlaceByCatalog = false; }
        }

        /// <summary>
        /// Support is available for any article, whatever the compare box state.
        /// </summary>
        private bool OnSupportCatalogItemCommandCanExecute()
        {
            if (null == CatalogItem)
            {
                return false;
            }

            return CatalogItem.IsArticle;
        }

        private void OnSupportCatalogItemCommandExecute()
        {
            if (null == CatalogItem || !CatalogItem.IsArticle)
            {
                return;
            }

            ContextMenuHelper.RaiseExecuteContextAction(ContextMenuAction.OpenOnlineSupport, ActionSource.Catalog, null);
        }

        #endregion

        /// <summary>
        /// All three CanExecute predicates depend on CatalogItem and ShowCompareBox, so this must
        /// be called after either changes for bound controls to re-query them. The null-conditional
        /// calls tolerate commands that have been unregistered.
        /// </summary>
        internal override void RefreshCommand()
        {
            base.RefreshCommand();
            CompareCatalogItemCommand?.RaiseCanExecuteChanged();
            SupportCatalogItemCommand?.RaiseCanExecuteChanged();
            PlaceCatalogItemCommand?.RaiseCanExecuteChanged();
        }

        #region Commands

        /// <summary>
        /// Sealed, so derived classes cannot change what the constructor calls here. Each call
        /// replaces the three commands with new instances.
        /// </summary>
        internal sealed override void RegistCommands()
        {
            base.RegistCommands();
            CompareCatalogItemCommand = new DelegateCommand(OnCompareCatalogItemCommandExecute, OnCompareCatalogItemCommandCanExecute);
            SupportCatalogItemCommand = new DelegateCommand(OnSupportCatalogItemCommandExecute, OnSupportCatalogItemCommandCanExecute);
            PlaceCatalogItemCommand = new DelegateCommand(OnPlaceCatalogItemCommandExecute, OnPlaceCatalogItemCommandCanExecute);
        }

        /// <summary>
        /// After this, RefreshCommand skips the commands and bindings see null commands.
        /// </summary>
        internal override void UnregistCommands()
        {
            base.UnregistCommands();
            CompareCatalogItemCommand = null;
            SupportCatalogItemCommand = null;
            PlaceCatalogItemCommand = null;
        }

        #endregion
    }
}
