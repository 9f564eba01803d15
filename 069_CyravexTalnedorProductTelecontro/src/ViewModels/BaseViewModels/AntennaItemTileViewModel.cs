/*
 * Shows one antenna entry as a numeric tile and lets the user swap the antenna through a catalog
 * popup. The image presenter is built lazily from the selected order value. The change command
 * opens a modal catalog, filtered by `FilterCatalog` to the antennas allowed for the parent's
 * component. On OK it writes the chosen item and its accessories to the model inside a single core
 * transaction. The filter reads the parent's "Component" option and looks it up in two constant
 * maps that list the allowed antennas.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.Views.Popups;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Product.TelecontrolConfigurator.Constants;
using Cyravex.Talnedor.Product.TelecontrolConfigurator.Helpers;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.Talnedor.Product.TelecontrolConfigurator.ViewModels.BaseViewModels
{
    public sealed class AntennaItemTileViewModel : TileNumericListElementBaseViewModel
    {
        #region Private fields

        /// <summary>
        /// Catalog key handed to `TelecontrolHelper.CreateCatalogMetaInfos` when the chooser is
        /// opened.
        /// </summary>
        private const string Antenna = "Antennas";
        /// <summary>
        /// Set anew on every change command and only passed to the popup wrapper.
        /// </summary>
        private ICatalogPresenter _catalogPresenter;
        private IGraphicPresenterArea _imagePresenter;
        /// <summary>
        /// Kept after `ShowModal` returns because the popup's selection is read back from its
        /// `CatalogResult`.
        /// </summary>
        private PopupServiceWrapperViewModel _popupWrapper;

        #endregion

        #region Constructors

        public AntennaItemTileViewModel(IUserSelectionConfiguratorCore core,
            UserSelectionConfiguratorListElement listElementModel, ServiceWrapperBase serviceWrapper)
            : base(core, listElementModel, serviceWrapper)
        {
            // The command has no can-execute check, so the chooser can be opened at any time.
            ChangeCommand = new DelegateCommand(OnChangeCommandExecute);
        }

        #endregion

        #region Public properties

        /// <summary>
        /// The attribute binds this override to the model list named "Accessories", which
        /// `SetAntennaAccessories` updates after a popup choice.
        /// </summary>
        [UserSelectionList("Accessories")]
        public override ObservableUserSelectionList Accessories { get; set; }

        [UserSelectionIntegerOption("AntennaFactor")]
        public override NumberOptionViewModel FactorOption { get; set; }

        /// <summary>
        /// Returns null without caching while no value is selected, so a later read tries again.
        /// Once a presenter is created, every later read returns that same instance and this getter
        /// does not rebuild it.
        /// </summary>
        public override object ImagePresenter
        {
            get
            {
                if (_imagePresenter != null)
                    {return _imagePresenter;}

                if (!MlfbsOption.HasValue)
                    {return null;}

                var mlfb = MlfbsOption.SelectedValue;
                if (string.IsNullOrEmpty(mlfb))
                    {return null;}

                // Asks for the crop-and-frame image type, using the product service and logger
                // from the service wrapper.
                var metaInfos = new GraphicMetaInfos(ServiceWrapper.ProductService, ServiceWrapper.Logger, ImageTypes.CropAndFrame);
                _imagePresenter = GraphicPresenterFactory.GetGraphicPresenter(mlfb, metaInfos, null);

                return _imagePresenter;
            }
        }

        /// <summary>
        /// Holds the chosen catalog item's order value; the image presenter and the change command
        /// both read or write it.
        /// </summary>
        [UserSelectionTextOption("AntennaMlfb")]
        public override TextOptionViewModel MlfbsOption { get; set; }

        /// <summary>
        /// Every antenna tile offers removal, whatever its state.
        /// </summary>
        public override bool ShowRemoveButton
        {
            get {return true;}
        }

        #endregion

        #region Private methods

        private void OnChangeCommandExecute()
        {
            var catalogMetaInfos = TelecontrolHelper.CreateCatalogMetaInfos(Antenna, ServiceWrapper, FilterCatalog);
            // A null result means no catalog could be built, so no popup is shown and nothing
            // changes.
            if (catalogMetaInfos == null)
            {return;}

            _catalogPresenter = CatalogPresenterFactory.GetCatalogPresenter(catalogMetaInfos);
            _popupWrapper = new PopupServiceWrapperViewModel("TelecontrolConfigurator.AntennaChooserPopup.Name", _catalogPresenter);

            var result = ServiceWrapper.PopupService.ShowModal<CatalogPopup>(_popupWrapper).ResultState;
            // Any close state other than Ok discards the choice before a transaction is opened.
            if (result != Cyravex.Windows.Prism.Popup.PopupCloseStates.Ok)
            {return;}

            // The transaction groups the value change and the accessory update. The early exit
            // below closes it too, so no path leaves it open.
            Core.OpenTransaction();

            // If the popup ends without a final item, the mlfb is null and the model is left
            // unchanged.
            var mlfb = _popupWrapper.CatalogResult.FinalCatalogItem?.Mlfb;
            if (mlfb == null)
            {
                Core.CloseTransaction();
                return;
            }
            MlfbsOption.SelectedValue = mlfb;

            // Only the order values of the chosen accessories are passed on, in the catalog's
            // order.
            var accessories = _popupWrapper.CatalogResult.Accessories.Select(catalogItem => catalogItem.Mlfb).ToList();
            TelecontrolHelper.SetAntennaAccessories(Core, Core.Model, CompositionModel, accessories);

            Core.CloseTransaction();
        }

        /// <summary>
        /// Receives the whole catalog and keeps only the items whose order value is in the allowed
        /// list. It returns an empty result when there is no parent, no component value or no
        /// mapping. The network-component map wins if a value is in both maps. For example, if a
        /// component maps to {A, B}, items A and B survive and C is dropped. `ToList` evaluates the
        /// filter at once.
        /// </summary>
        private IEnumerable<CatalogItem> FilterCatalog(IEnumerable<CatalogItem> catalogItems)
        {
            IEnumerable<string> antennasList;

            var parent = TelecontrolHelper.GetAntennasParent(Core.Model, CompositionModel);
            if (parent == null)
            {return Enumerable.Empty<CatalogItem>();}

            var option = TelecontrolConfiguratorStructureHelper.GetAntennaItemOption(Core.Model, parent, "Component");
            if (!option.HasValue)
            {return Enumerable.Empty<CatalogItem>();}

            if (Constants.Constants.NetworkComponentToAntenna.TryGetValue(option.Value, out antennasList))
            {
                return catalogItems.Where(catalogItem => antennasList.Contains(catalogItem.Mlfb)).ToList();
            }

            if (Constants.Constants.CommunicationProcessorsToAntenna.TryGetValue(option.Value, out antennasList))
            {
                return catalogItems.Where(catalogItem => antennasList.Contains(catalogItem.Mlfb)).ToList();
            }
            return Enumerable.Empty<CatalogItem>();
        }

        #endregion
    }
}
