/*
 * Composes the master catalog screen from four area view models: top and bottom command areas,
 * information and hardware catalog. All four are created in the constructor around the same
 * configurator core. Dispose first runs the base disposal, then disposes every non-null area and
 * sets it to null.
 */
namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Catalog
{
    using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core;

    public class MasterCatalogViewModel : MdcBaseViewModel
    {
        /// <summary>
        /// Shared with every area and used only to construct them.
        /// </summary>
        private readonly ConfiguratorCore _core;

        private BottonCommandAreaViewModel _bottonActionArea;

        private InformationViewModel _informationArea;

        private HardwareCatalogViewModel _hardwareCatalogArea;

        private TopCommandAreaViewModel _topActionArea;

        #region Constructors

        public MasterCatalogViewModel(ConfiguratorCore core)
        {
            _core = core;

            DefineCatalogAreas();
        }

        #endregion // Constructors

        #region Properties

        public BottonCommandAreaViewModel BottonActionArea
        {
            get
            {
                return _bottonActionArea;
            }
            set
            {
                _bottonActionArea = value;
                RaisePropertyChanged(() => BottonActionArea);
            }
        }

        public InformationViewModel InformationArea
        {
            get
            {
                return _informationArea;
            }
            set
            {
                _informationArea = value;
                RaisePropertyChanged(() => InformationArea);
            }
        }

        public HardwareCatalogViewModel HardwareCatalogArea
        {
            get
            {
                return _hardwareCatalogArea;
            }
            set
            {
                _hardwareCatalogArea = value;
                RaisePropertyChanged(() => HardwareCatalogArea);
            }
        }

        public TopCommandAreaViewModel TopActionArea
        {
            get
            {
                return _topActionArea;
            }
            set
            {
                _topActionArea = value;
                RaisePropertyChanged(() => TopActionArea);
            }
        }

        #endregion // Properties

        #region Methods

        /// <summary>
        /// Assigning through the setters rather than the fields raises a property change for each
        /// area as it is created.
        /// </summary>
        private void DefineCatalogAreas()
        {
            TopActionArea = new TopCommandAreaViewModel(_core);
            BottonActionArea = new BottonCommandAreaViewModel(_core);
            InformationArea = new InformationViewModel(_core);
            HardwareCatalogArea = new HardwareCatalogViewModel(_core);
        }

        #endregion // Methods

        #region Dispose

        public override void Dispose()
        {
            base.Dispose();

            DisposeAreas();
        }

        /// <summary>
        /// Areas are released in a fixed order: hardware catalog, information, top, then bottom.
        /// Each is set to null through its setter, so a repeated call finds nulls and disposes
        /// nothing again.
        /// </summary>
        private void DisposeAreas()
        {
            if (HardwareCatalogArea != null)
            { HardwareCatalogArea.Dispose(); }

            HardwareCatalogArea = null;

            if (InformationArea != null)
            { InformationArea.Dispose(); }

            InformationArea = null;

            if (TopActionArea != null)
            { TopActionArea.Dispose(); }

            TopActionArea = null;

            if (BottonActionArea != null)
            { BottonActionArea.Dispose(); }

            BottonActionArea = null;
        }

        #endregion Dispose

    }

}
