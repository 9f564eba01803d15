/*
 * Base view model of one catalog entry, forming a tree that loads lazily. LoadSubCatalog asks the
 * product service for the entry's children and narrows them with the meta infos' business filter,
 * if one is set. It then wraps each child in a view model that shares the same meta infos. The
 * constructor fetches the services from the service locator and creates the select command through
 * virtual calls. Selecting an entry publishes a message through the messenger instead of acting
 * locally. Dispose tears the tree down from this node through every loaded child.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.Text;
using Cyravex.ServiceLocation;
using Cyravex.Windows.Prism;
using Cyravex.Windows.Prism.Popup;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels.Details
{
    /// <summary>
    /// Base of every catalog entry: wraps one catalog item, loads its sub-catalog on request and
    /// selects entries by publishing a <see cref="SelectCatalogItemsMessage"/>.
    /// </summary>
    public abstract class CatalogItemViewModel : ViewModelBase
    {
        /// <summary>
        /// Filled only by LoadSubCatalog and emptied by Dispose. It is exposed read-only, so
        /// bindings keep the same collection instance.
        /// </summary>
        private readonly ObservableCollection<CatalogItemViewModel> _children = new ObservableCollection<CatalogItemViewModel>();
        private bool _isPreSelect;

        protected CatalogItemViewModel(CatalogItem catalogItem, CatalogMetaInfos metaInfos)
        {
            CatalogItem = catalogItem;
            MetaInfos = metaInfos;
            // Every entry starts as directly selectable; derived entries can clear this through
            // the protected setter.
            IsDirectSelectable = true;

            // Overrides of these virtual calls run before the derived constructor body, so they
            // must not rely on state that body sets.
            DefineServices();
            RegistCommands();
        }

        public CatalogItem CatalogItem { get; private set; }

        public CatalogMetaInfos MetaInfos { get; private set; }

        public ObservableCollection<CatalogItemViewModel> Children
        {
            get { return _children; }
        }

        /// <summary>
        /// Optional performance ratings shown with the entry; a filter fills them.
        /// </summary>
        public ObservableCollection<PerformanceViewModel> Performances { get; } = new ObservableCollection<PerformanceViewModel>();

        public virtual string Text
        {
            get { return CatalogItem.Text; }
        }

        /// <summary>
        /// Entries without an image of their own have no presenter.
        /// </summary>
        public virtual IGraphicPresenterArea ImagePresenter
        {
            get { return null; }
        }

        public bool IsDirectSelectable { get; protected set; }

        /// <summary>
        /// Marks the entry that the view selects when it is shown.
        /// </summary>
        public virtual bool IsPreSelect
        {
            get { return _isPreSelect; }
            // Raises PropertyChanged on every set, even when the value does not change.
            protected set
            {
                _isPreSelect = value;
                RaisePropertyChanged(() => IsPreSelect);
            }
        }

        public DelegateCommand<CatalogItemViewModel> SelectItemCommand { get; private set; }

        public bool SubCatalogLoaded { get; private set; }

        protected IProductService ProductService { get; private set; }

        protected ILogger Logger { get; private set; }

        protected IPopupService PopupService { get; private set; }

        protected IMessenger Messenger { get; private set; }

        protected ITextProvider<string> TextProvider { get; private set; }

        /// <summary>
        /// Only ever sets the flag; nothing in this class clears it again.
        /// </summary>
        public void HighlightSelection()
        {
            IsPreSelect = true;
        }

        /// <summary>
        /// Loads the children once; nothing is loaded when the meta infos ignore sub-catalogs.
        /// </summary>
        public void LoadSubCatalog()
        {
            // Once the children are loaded, further calls return at once. Entries whose meta infos
            // ignore sub-catalogs never get children.
            if (SubCatalogLoaded || MetaInfos.IgnoreSubCatalog)
            {
                return;
            }

            // The flag is set before fetching, so a re-entrant call during loading returns at
            // once. If GetCatalog throws, the entry stays marked as loaded and is not fetched
            // again.
            SubCatalogLoaded = true;

            var catalogItems = ProductService.GetCatalog(CatalogItem.Source, CatalogItem);
            if (MetaInfos.BusinessFilter != null)
            {
                // The filter replaces the whole sequence, so it decides which items become
                // children and in what order.
                catalogItems = MetaInfos.BusinessFilter(catalogItems);
            }

            // ToList evaluates the possibly deferred filtered sequence once, before any child is
            // added.
            foreach (var catalogItem in catalogItems.ToList())
            {
                Children.Add(ViewModelFactory.GetInstance(catalogItem, MetaInfos));
            }
        }

        protected virtual void DefineServices()
        {
            var serviceLocator = ServiceLocator.Current;
            // Without a current locator, every service property stays null.
            if (serviceLocator == null) return;

            ProductService = serviceLocator.GetInstance<IProductService>();
            Logger = serviceLocator.GetInstance<ILogger>();
            PopupService = serviceLocator.GetInstance<IPopupService>();
            Messenger = serviceLocator.GetInstance<IMessenger>();
            TextProvider = serviceLocator.GetInstance<ITextProvider<string>>();
        }

        public override void Dispose()
        {
            base.Dispose();

            // Commands are dropped after the base dispose. Each child is then disposed through its
            // own Dispose, which recurses into its children, before the list is cleared.
            UnregistCommands();

            foreach (var child in Children)
            {
                child.Dispose();
            }

            Children.Clear();
        }

        internal virtual void RefreshCommands()
        {
            // The null-conditional call is needed because the command is null after
            // UnregistCommands.
            SelectItemCommand?.RaiseCanExecuteChanged();
        }

        internal virtual void RegistCommands()
        {
            // The parameter is the entry to select, which may be a child rather than this entry.
            // The command can run only when that entry and its catalog item are not null.
            SelectItemCommand = new DelegateCommand<CatalogItemViewModel>(OnSelectItemCommandExecute, item => item?.CatalogItem != null);
        }

        internal virtual void UnregistCommands()
        {
            SelectItemCommand = null;
        }

        private void OnSelectItemCommandExecute(CatalogItemViewModel item)
        {
            // The message carries this entry and its meta infos, while the catalog item comes from
            // the parameter.
            Messenger.Publish(new SelectCatalogItemsMessage(this, MetaInfos, item.CatalogItem));
        }
    }
}
