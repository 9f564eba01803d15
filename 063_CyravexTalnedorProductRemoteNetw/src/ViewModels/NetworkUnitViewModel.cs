namespace Cyravex.Talnedor.Product.RemoteNetworksConfigurator.ViewModels
{
    using System;
    using System.Collections.Generic;
    using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
    using Microsoft.Practices.Prism.Commands;
    using Business.SelectionTool.Model;
    using Core;
    using Talnedor.Base.UserSelection.Engine.Attributes;
    using Talnedor.Base.UserSelection.Engine.Core;
    using Helpers;
    using Talnedor.Base.UserSelection.Engine.Model;

    /// <summary>
    /// One network unit row. Its options bind to the child nodes of the row, the same nodes
    /// StructureHelper resolves.
    /// </summary>
    public class NetworkUnitViewModel : ListElementViewModel
    {
        #region Fields

        readonly ServiceWrapper _serviceWrapper;

        const string LinkText = "RemoteNetworksConfigurator.Unit.LinkText";
        
        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="NetworkUnitViewModel" /> class.
        /// </summary>
        /// <param name="core">
        ///     The core.
        /// </param>
        /// <param name="listElementModel">
        ///     The list element model.
        /// </param>
        public NetworkUnitViewModel(
            IUserSelectionConfiguratorCore core, UserSelectionConfiguratorListElement listElementModel, ServiceWrapper serviceWrapper)
            : base(core, listElementModel)
        {
            _serviceWrapper = serviceWrapper;

            CreateAntennaAccessories = new DelegateCommand(OnCreateAntennaAccessoriesExecute);
        }

        #endregion

        #region Properties

        /// <summary>
        ///     Gets or sets a list of accessories.
        /// </summary>
        [UserSelectionList("Accessories")]
        public ObservableUserSelectionList Accessories { get; set; }

        /// <summary>
        ///     List of antennas
        /// </summary>
        [UserSelectionList("AntennaAccessories")]
        public ObservableUserSelectionList AntennaAccessoriesOption { get; set; }

        /// <summary>
        ///     Gets or sets the connection option.
        /// </summary>
        /// <value>
        ///     The connection option.
        /// </value>
        [UserSelectionTextOption("Connection", OptionStringDisplayTypes.LocalizedStringWrapper)]
        public TextOptionViewModel ConnectionOption { get; set; }

        /// <summary>
        ///     Gets the country authorization links.
        /// </summary>
        /// <value>
        ///     The country authorization links.
        /// </value>
        public IEnumerable<Tuple<string, string>> CountryAuthorizationLinks
        {
            get
            {
                string link = CreateLink();
                string linkText = _serviceWrapper.GetProgramText(LinkText);

                // Always returns exactly one link: the localized text paired with a fixed address.
                return new List<Tuple<string, string>> { new Tuple<string, string>(linkText, link) };
            }
        }

        /// <summary>
        ///     Gets or sets data transmission option
        /// </summary>
        /// <value>
        ///     The data transmission option.
        /// </value>
        [UserSelectionTextOption("DataTransmission", OptionStringDisplayTypes.LocalizedStringWrapper)]
        public TextOptionViewModel DataTransmissionOption { get; set; }

        public DelegateCommand CreateAntennaAccessories { get; set; }

        /// <summary>
        ///     Gets or sets the device option.
        /// </summary>
        /// <value>
        ///     The device option.
        /// </value>
        [UserSelectionTextOption("Device", OptionStringDisplayTypes.StringValueComboWrapper)]
        public TextOptionViewModel DeviceOption { get; set; }

        /// <summary>
        ///     Gets or sets Sinema Platform option.
        /// </summary>
        [UserSelectionBoolOption("NeedSinemaPlatform")]
        public YesNoOptionViewModel NeedSinemaPlatformOption { get; set; }

        /// <summary>
        ///     Gets or sets the factor option.
        /// </summary>
        [UserSelectionIntegerOption("UnitFactor")]
        public NumberOptionViewModel UnitFactorOption { get; set; }

        /// <summary>
        ///     Gets or sets the name option.
        /// </summary>
        [UserSelectionTextOption("UnitName", OptionStringDisplayTypes.LocalizedLabel)]
        public TextOptionViewModel UnitNameOption { get; set; }

        #endregion

        #region Methods

        static string CreateLink() => "http://www.vendor.example/mobilfunkzulassungen";
 

        IEnumerable<CatalogItem> FilterCatalog(IEnumerable<CatalogItem> catalogItems)
        {
            // The DataTransmission option is read from this unit's own row. If the composition is
            // not a list element, the catalog is returned unfiltered.
            var row = CompositionModel as UserSelectionConfiguratorListElement;
            if (row == null) return catalogItems;

            UserSelectionConfiguratorOptionalString dataTransmissionOption = StructureHelper.GetDataTransmissionOption(Core.Model, row);
            return RemoteNetworksHelper.GetFilteredAntennas(catalogItems, dataTransmissionOption, _serviceWrapper.ProductService);
        }

        public void OnCreateAntennaAccessoriesExecute()
        {
            Tuple<string, IEnumerable<string>> chooseGraphic = RemoteNetworksHelper.ChooseAntennaAccessories(_serviceWrapper, FilterCatalog);
            // A null result means nothing was chosen, so no element is added.
            if (chooseGraphic == null) return;
            
            // The new antenna element and its values are created inside one transaction. The
            // element is created first so that SetNewAntennaAccessoriesChild has a child to fill.
            Core.OpenTransaction();
            AntennaAccessoriesOption.CreateNewElement();
            RemoteNetworksHelper.SetNewAntennaAccessoriesChild(Core, Core.Model, CompositionModel, chooseGraphic);
            Core.CloseTransaction();
        }

        #endregion
    }
}
