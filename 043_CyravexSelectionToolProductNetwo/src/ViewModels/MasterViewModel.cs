using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;
using Cyravex.Base.Windows.Prism;
using Cyravex.SelectionTool.Product.NetworkConfigurator.Core;
using Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.AdditionalInformation;
using Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.Configurator;
using Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.DeviceChooser;
using Cyravex.SelectionTool.Product.NetworkConfigurator.Views;
using Cyravex.Windows;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels
{
    /// <summary>
    /// Module of one network configurator (logical, physical or 24 V DC): the device chooser, the
    /// network diagram and the properties of the selected element. All three modules share one
    /// core, so showing a module switches the core to its kind and builds its areas anew.
    /// </summary>
    public class MasterViewModel : ModuleViewModelBase
    {
        #region fields

        private AdditionalInformationViewModel _additionalInformationArea;
        private ChooserMainViewModel _chooserArea;
        private ConfiguratorViewModel _configuratorArea;

        #endregion fields

        #region constructors

        public MasterViewModel(ConfiguratorTypes configuratorType, string moduleNameId) : base(moduleNameId)
        {
            ConfiguratorType = configuratorType;
        }

        #endregion constructors

        #region properties

        public AdditionalInformationViewModel AdditionalInformationArea
        {
            get { return _additionalInformationArea; }
            private set
            {
                _additionalInformationArea = value;
                RaisePropertyChanged(() => AdditionalInformationArea);
            }
        }

        public ChooserMainViewModel ChooserArea
        {
            get { return _chooserArea; }
            private set
            {
                _chooserArea = value;
                RaisePropertyChanged(() => ChooserArea);
            }
        }

        public ConfiguratorViewModel ConfiguratorArea
        {
            get { return _configuratorArea; }
            private set
            {
                _configuratorArea = value;
                RaisePropertyChanged(() => ConfiguratorArea);
            }
        }

        public ConfiguratorTypes ConfiguratorType { get; }

        #endregion properties

        #region methods

        public override void Dispose()
        {
            ReleaseAreas();
            base.Dispose();
        }

        /// <summary>
        /// Renders the current diagram, e.g. for printing; null while the module is not shown.
        /// </summary>
        public object ExportImage(ImageEncoders imageEncoder, ImageExportFormats outputFormat, double resolution)
        {
            if (null == ConfiguratorArea)
            {
                return null;
            }

            var graphicOptions = new GraphicExportOptions
            {
                Encoder = imageEncoder,
                Format = outputFormat,
                Resolution = resolution,
                RenderMode = RenderModes.XamlTree
            };
            return GraphicExportHelper.GetExportImage<NetworkConfigurationView>(ConfiguratorArea, graphicOptions);
        }

        /// <summary>
        /// Switches the shared core to this configurator and builds the areas: the chooser first,
        /// because it selects the projects whose devices the diagram offers.
        /// </summary>
        public override void Refresh()
        {
            ReleaseAreas();

            ConfiguratorCore.GetInstance().CurrentConfiguratorType = ConfiguratorType;

            ChooserArea = new ChooserMainViewModel();
            ConfiguratorArea = new ConfiguratorViewModel();
            AdditionalInformationArea = new AdditionalInformationViewModel();
        }

        /// <summary>
        /// The chooser is released last; it clears the core's selection.
        /// </summary>
        private void ReleaseAreas()
        {
            AdditionalInformationArea?.Dispose();
            AdditionalInformationArea = null;
            ConfiguratorArea?.Dispose();
            ConfiguratorArea = null;
            ChooserArea?.Dispose();
            ChooserArea = null;
        }

        public override void Reset()
        {
            ReleaseAreas();
        }

        #endregion methods
    }
}
