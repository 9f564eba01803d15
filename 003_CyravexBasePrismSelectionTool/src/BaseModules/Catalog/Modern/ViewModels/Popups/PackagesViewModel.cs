using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels.Details;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Information.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.ServiceLocation;
using Cyravex.Text;
using Cyravex.Windows.Prism.Popup;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels.Popups
{
    /// <summary>
    /// The view model of the packages view
    /// </summary>
    internal class PackagesViewModel : BasePopupViewModel
    {
        #region Fields
        /// <summary>
        /// Holds catalog meta infos containing information about the current catalog state.
        /// </summary>
        private readonly CatalogMetaInfos _metaInfos;

        /// <summary>
        /// The id of the packages all item
        /// </summary>
        private const string PackagesAll = "Catalog.Packages.All";

        /// <summary>
        /// Holds the packages.
        /// </summary>
        private ObservableCollection<CatalogItemViewModel> _packages;

        /// <summary>
        /// Holds a reference to the text provider.
        /// </summary>
        private ITextProvider<string> _textProvider;
        #endregion Fields

        #region Constructors
        /// <summary>
        /// Creates a new instance of PackagesViewModel
        /// </summary>
        /// <param name="packages">Specifies the package variants</param>
        /// <param name="metaInfos">Specifies the catalog meta infos</param>
        public PackagesViewModel(IEnumerable<CatalogItemViewModel> packages, CatalogMetaInfos metaInfos)
        {
            _metaInfos = metaInfos;
            DefineServices();
            DefinePackages(packages);
        }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// Gets the packages
        /// </summary>
        public ObservableCollection<CatalogItemViewModel> Packages
        {
            get
            {
                return _packages ?? (_packages = new ObservableCollection<CatalogItemViewModel>());
            }
        }
        public DelegateCommand<CatalogItemViewModel> SelectItemCommand { get; private set; }

        public DelegateCommand<CatalogItemViewModel> ShowInfoCommand { get; private set; }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Defines the list of catalog items
        /// </summary>
        private void DefinePackages(IEnumerable<CatalogItemViewModel> packageVariants)
        {
            // The input is materialized once because it is enumerated several times and a dummy
            // item is inserted below.
            var packages = packageVariants.ToList();
            if (!packages.Any())
            {
                return;
            }

            //prefetch the children
            packages.ForEach(package => package.LoadSubCatalog());

            // A single package is shown on its own; with two or more, a folder listing the
            // children of all packages goes first, e.g. three packages give four entries.
            if (packages.Count == 1)
            {
                Packages.AddRange(packages);
            }
            else
            {
                var title = _textProvider.GetText(PackagesAll);
                // The folder has no id and takes its title from the text provider.
                var folderViewModel = new FolderViewModel(new CatalogItem(null, title, null, "Folder", null), _metaInfos);
                folderViewModel.Children.AddRange(packages.SelectMany(package => package.Children));
                packages.Insert(0, folderViewModel);

                Packages.AddRange(packages);
            }
        }

        /// <summary>
        /// Defines the services
        /// </summary>
        private void DefineServices()
        {
            var serviceLocator = ServiceLocator.Current;
            if (serviceLocator == null) return;
            _textProvider = serviceLocator.GetInstance<ITextProvider<string>>();
        }

        private void OnSelectItemCommandExecute(CatalogItemViewModel catalogItem)
        {
            // Null items and disabled items are ignored, so the popup stays open.
            if (catalogItem?.CatalogItem == null)
            {
                return;
            }

            if (!catalogItem.CatalogItem.IsEnabled)
            {
                return;
            }

            ClosePopup(PopupCloseStates.CompleteSuccess, catalogItem);
        }
        /// <summary>
        /// Event raised, when the info command executed
        /// </summary>
        private void OnShowInfoCommandExecute(CatalogItemViewModel catalogItem)
        {
            // If the information popup reports a selection, the item is selected as well, which
            // closes this popup.
            if (InformationHelper.ShowCatalogItemPopupWithSelection(catalogItem.CatalogItem))
            {
                SelectItemCommand?.Execute(catalogItem).Wait();
            }
        }

        protected override void RefreshCommands()
        {
            base.RefreshCommands();
            ShowInfoCommand?.RaiseCanExecuteChanged();
            SelectItemCommand?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Registers the view commands.
        /// </summary>
        protected override void RegistCommands()
        {
            base.RegistCommands();
            ShowInfoCommand =
                new DelegateCommand<CatalogItemViewModel>(OnShowInfoCommandExecute, catalogItem => true);
            SelectItemCommand =
                new DelegateCommand<CatalogItemViewModel>(OnSelectItemCommandExecute, catalogItem => true);
        }

        /// <summary>
        /// Unregisters the view commands.
        /// </summary>
        protected override void UnregistCommands()
        {
            base.UnregistCommands();
            ShowInfoCommand = null;
            SelectItemCommand = null;
        }
        #endregion Methods
    }
}
