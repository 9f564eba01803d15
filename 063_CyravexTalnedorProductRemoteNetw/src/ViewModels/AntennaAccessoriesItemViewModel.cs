namespace Cyravex.Talnedor.Product.RemoteNetworksConfigurator.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;
    using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
    using Cyravex.Graph;
    using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
    using Microsoft.Practices.Prism.Commands;
    using Business.SelectionTool.Model;
    using Talnedor.Base.UserSelection.Engine.Attributes;
    using Talnedor.Base.UserSelection.Engine.Core;
    using Helpers;
    using Talnedor.Base.UserSelection.Engine.Model;

    /// <summary>
    /// Tile for one antenna accessory row. The binding attributes tie its properties to "UnitMlfb",
    /// "UnitFactor" and "UnitAccessories", the same keys StructureHelper uses for antenna accessory
    /// rows.
    /// </summary>
    public sealed class AntennaAccessoriesItemViewModel : TileNumericListElementBaseViewModel
    {
        #region Fields

        /// <summary>
        /// Caches the presenter built from the current order number. It stays null until the first
        /// successful build, and is set back to null whenever the selection changes.
        /// </summary>
        object _imagePresenter;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="AntennaAccessoriesItemViewModel" /> class.
        /// </summary>
        /// <param name="core">
        ///     The core.
        /// </param>
        /// <param name="listElementModel">
        ///     The list element model.
        /// </param>
        /// <param name="serviceWrapper">
        ///     The service wrapper.
        /// </param>
        public AntennaAccessoriesItemViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorListElement listElementModel,
            ServiceWrapperBase serviceWrapper)
            : base(core, listElementModel, serviceWrapper)
        {
            ChangeCommand = new DelegateCommand(OnChangeCommandExecute);
        }

        #endregion

        #region Properties

        /// <summary>
        ///     Gets or sets the accessories.
        /// </summary>
        /// <value>
        ///     The accessories.
        /// </value>
        [UserSelectionList("UnitAccessories")]
        public override ObservableUserSelectionList Accessories { get; set; }

        /// <summary>
        ///     Gets or sets the factor option.
        /// </summary>
        /// <value>
        ///     The factor option.
        /// </value>
        [UserSelectionIntegerOption("UnitFactor")]
        public override NumberOptionViewModel FactorOption { get; set; }

        /// <summary>
        ///     Gets the image presenter.
        /// </summary>
        /// <value>
        ///     The image presenter.
        /// </value>
        public override object ImagePresenter
        {
            get
            {
                // Returns the cached presenter so the graphic is built only once per selection.
                if (_imagePresenter != null)
                    return _imagePresenter;

                // With no value or an empty order number, null is returned and nothing is cached,
                // so a later read tries again.
                if (!MlfbsOption.HasValue) return null;
                string mlfb = MlfbsOption.SelectedValue;
                if (string.IsNullOrEmpty(mlfb)) return null;

                var graphicMetaInfos = new GraphicMetaInfos(ServiceWrapper.ProductService, ServiceWrapper.Logger, ImageTypes.Product);
                _imagePresenter = GraphicPresenterFactory.GetGraphicPresenter(mlfb, graphicMetaInfos);
                return _imagePresenter;
            }
        }

        /// <summary>
        ///     Gets or sets the mlfb option.
        /// </summary>
        /// <value>
        ///     The mlfb option.
        /// </value>
        [UserSelectionTextOption("UnitMlfb", OptionStringDisplayTypes.StringValueComboWrapper)]
        public override TextOptionViewModel MlfbsOption { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance can remove view model.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance can remove view model; otherwise, <c>false</c>.
        /// </value>
        public override bool ShowRemoveButton => true;

        #endregion

        #region Methods

        void OnChangeCommandExecute()
        {
            Tuple<string, IEnumerable<string>> chooseGraphic = RemoteNetworksHelper.ChooseAntennaAccessories(ServiceWrapper, FilterCatalog);
            // A null result means nothing was chosen, and the model is left untouched.
            if (chooseGraphic == null) return;

            // The selected value and the child accessories are written inside one transaction, so
            // the model takes them as a single change.
            Core.OpenTransaction();
            MlfbsOption.SelectedValue = chooseGraphic.Item1;
            RemoteNetworksHelper.SetAntennaAccessories(Core, Core.Model, CompositionModel, chooseGraphic.Item2.ToList());
            Core.CloseTransaction();

            // The selection may have changed, so the cache is cleared and bindings are told to
            // read ImagePresenter again, which builds a presenter for the new order number.
            _imagePresenter = null;
            RaisePropertyChanged(() => ImagePresenter);
        }

        IEnumerable<CatalogItem> FilterCatalog(IEnumerable<CatalogItem> catalogItems)
        {
            // Walks two levels up, from this element to its parent and then to the network unit
            // row, which holds the DataTransmission option. If either parent is missing, the
            // catalog is returned unfiltered.
            var parent = GraphExtensions.GetParent<Node>(Core.Model, CompositionModel);
            if (parent == null) return catalogItems;

            var row = GraphExtensions.GetParent<Node>(Core.Model, parent) as UserSelectionConfiguratorListElement;
            if (row == null) return catalogItems;

            UserSelectionConfiguratorOptionalString dataTransmissionOption = StructureHelper.GetDataTransmissionOption(Core.Model, row);
            return RemoteNetworksHelper.GetFilteredAntennas(catalogItems, dataTransmissionOption, ServiceWrapper.ProductService);
        }

        #endregion
    }
}
