/*
 * Configures the network page: a base IP address text option shown as an IP address editor, a base
 * Profibus address up-down integer option and a yes/no option for creating a logical network. It
 * uses the plant configurator module name and icon path.
 */
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ViewModels
{
    public class NetworkPageViewModel : PageViewModel
    {
        public NetworkPageViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition compositionModel)
            : base(core, compositionModel, PlantConfiguratorMainViewModel.ApplikationModuleName, "/Product.PlantConfigurator;component/Views/Icons/")
        {
        }

        #region Properties

        [UserSelectionTextOption("BaseIpAddress", OptionStringDisplayTypes.IpAddress, false)]
        public TextOptionViewModel BaseIpAddressOption { get; set; }

        [UserSelectionIntegerOption("BaseProfibusAddress", NumberOptionDisplayTypes.UpDown)]
        public NumberOptionViewModel BaseProfibusAddressOption { get; set; }

        [UserSelectionBoolOption("CreateLogicalNetwork")]
        public YesNoOptionViewModel CreateLogicalNetworkOption { get; set; }

        /// <summary>
        /// Always false for this page, whatever the base class would otherwise return.
        /// </summary>
        public override bool DisableIfInvisible
        {
            get { return false; }
        }
        #endregion Properties
    }
}
