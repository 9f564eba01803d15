/*
 * Wraps a configuration option area for the configuration editor popup. Each Refresh builds fresh
 * meta info from the service helper and asks the factory for a new area, which
 * ConfigurationOptionPopup exposes.
 */
using Cyravex.Base.Prism.SelectionTool.BaseModules.ConfigurationOptions;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ConfigurationOptions.ValueObjects;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Popups
{
    public class ConfigurationOptionWrapperViewModel : BasePopupViewModel
    {
        /// <summary>
        /// Null until the first Refresh; each later Refresh replaces it.
        /// </summary>
        private IConfigurationOptionArea _configurationOptionPopup;

        public ConfigurationOptionWrapperViewModel(ConfiguratorCore core) : base(core, PopupTypes.ConfigurationOptionEditor)
        {
        }

        public override void Refresh(object additionalInfos)
        {
            base.Refresh(additionalInfos);

            SetConfigurationOptionArea();
        }

        private void SetConfigurationOptionArea()
        {
            // The area is built in configuration editor mode with CurrentDevice left null, so it
            // gets no device from here.
            var metaInfo = new ConfigurationOptionsMetaInfo(ServiceHelper.LocaleText, ServiceHelper.SolutionGraph,
                                                            ServiceHelper.ChangeTracking, true, ServiceHelper.ProductService)
                           {
                               ConfigurationOptionType = ConfigurationOptionType.ConfigurationEditor,
                               CurrentDevice = null
                           };
            _configurationOptionPopup = ConfigurationOptionFactory.GetConfigurationOptionArea(metaInfo);
        }

        public IConfigurationOptionArea ConfigurationOptionPopup => _configurationOptionPopup;
    }
}
