using System;
using System.Linq;

using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels.Popups;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.Views.Popups;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ServiceLocation;
using Cyravex.Windows.Prism;
using Cyravex.Windows.Prism.Popup;

using Microsoft.Practices.Prism.Commands;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels.Details
{
    /// <summary>
    /// Stellt ein Artikel in seinen "Detail" dar, wobei der Vollzustand ein Artikel mit allen Unterkategorien sind kann.
    /// </summary>
    public class ArticleViewModel : CatalogItemViewModel
    {
        /// <inheritdoc />
        public ArticleViewModel(CatalogItem catalogItem, CatalogMetaInfos metaInfos) :
            base(catalogItem, metaInfos)
        {
            // The children must be loaded before RefreshCommands, because the package command
            // checks Children.
            LoadSubCatalog();

            RefreshCommands();
        }

        public override IGraphicPresenterArea ImagePresenter {
            get {
                // The presenter is created once on first access and released in Dispose.
                if (_imagePresenter != null) return _imagePresenter;
                // When normal images are requested, only the default image type is used; otherwise
                // all image types are.
                var graphicMetaInfos = new GraphicMetaInfos(ProductService, Logger, MetaInfos.UseNormalImages ? ImageTypes.UseDefaultImage : ImageTypes.All);
                _imagePresenter = GraphicPresenterFactory.GetGraphicPresenter(CatalogItem.Id, graphicMetaInfos);
                return _imagePresenter;
            }
        }

        /// <summary>
        /// Ob es sich bei diesem Artikel um einen Failsafe-Artikel handelt.
        /// </summary>
        public bool IsFailSafe
        {
            get {
                var groupNames = _groupService.GetGroupNames(CatalogItem.Mlfb).ToList();
                // An article is fail-safe only if it is in the Failsafe group and not also in the
                // Standard group; this is looked up on every read.
                return groupNames.Contains("Failsafe") && !groupNames.Contains("Standard");
            }
        }

        /// <summary>
        /// Öffnet eine Auswahl der verfügbaren Packages.
        /// </summary>
        public DelegateCommand OpenPackageCommand { get; private set; }

        /// <inheritdoc />
        protected override void DefineServices()
        {
            base.DefineServices();

            var serviceLocator = ServiceLocator.Current;

            if (serviceLocator == null) return;

            _groupService = serviceLocator.GetInstance<IGroupService>();
        }

        /// <summary>
        /// Gibt den Speicher explizit frei.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            _imagePresenter?.Dispose();
            _imagePresenter = null;
        }

        /// <returns>
        /// Ob der <see cref="OpenPackageCommand"/> ausgeführt werden kann.
        /// </returns>
        private bool OnOpenPackageCommandCanExecute()
        {
            // Packages can be opened only when at least one starter kit or Siplus child exists.
            return Children.Any(child => child is StarterKitsViewModel || child is SiplusViewModel);
        }

        /// <summary>
        /// Oeffnet eine Auswahl der verfuegbaren Packages
        /// </summary>
        private void OnOpenPackageCommandExecute()
        {
            var packagesViewModel = new PackagesViewModel(Children.Where(child => child is StarterKitsViewModel || child is SiplusViewModel), MetaInfos);
            PopupResult popupResult = PopupService.ShowModal<PackagesView>(packagesViewModel);
            // The popup view model is disposed as soon as the modal dialog closes, whatever the
            // result.
            packagesViewModel.Dispose();
            // Cancelling the dialog, or returning a result that is not a catalog item view model,
            // selects nothing.
            if (popupResult.ResultState != PopupCloseStates.Ok && popupResult.ResultState != PopupCloseStates.CompleteSuccess) return;
            var selectedItem = popupResult.ResultInfos as CatalogItemViewModel;
            if (selectedItem == null) return;
            // Wait blocks until the selection has finished.
            SelectItemCommand?.Execute(selectedItem).Wait();
        }

        /// <inheritdoc />
        internal override void RefreshCommands()
        {
            base.RefreshCommands();
            // The null check covers a refresh that runs before RegistCommands or after
            // UnregistCommands.
            OpenPackageCommand?.RaiseCanExecuteChanged();
        }

        /// <inheritdoc />
        /// <remarks>
        /// Definiert den zustanden für alle Commands für <c>this</c>.
        /// </remarks>
        internal override void RegistCommands()
        {
            base.RegistCommands();
            OpenPackageCommand = new DelegateCommand(OnOpenPackageCommandExecute, OnOpenPackageCommandCanExecute);
        }

        /// <inheritdoc />
        /// <remarks>
        /// Löscht den Zustanden für alle Commands für <c>this</c>.
        /// </remarks>
        internal override void UnregistCommands()
        {
            base.UnregistCommands();
            OpenPackageCommand = null;
        }
        #region fields

        private IGroupService _groupService;
        private IGraphicPresenterArea _imagePresenter;

        #endregion
    }
}
