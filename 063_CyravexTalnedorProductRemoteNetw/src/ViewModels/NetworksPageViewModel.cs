/*
 * Presents the configurator's "Networks" page, which it takes from the core by name. The
 * attributed properties bind that page's "NetworksUnits" list and "VpnExceeded" flag, the same
 * names StructureHelper reads through GetNetworkUnitsList and GetVpnExceededOption. Its command
 * adds one new unit to the list.
 */
namespace Cyravex.Talnedor.Product.RemoteNetworksConfigurator.ViewModels
{
    using Talnedor.Base.UserSelection.Engine.ViewModels;
    using Microsoft.Practices.Prism.Commands;
    using Talnedor.Base.UserSelection.Engine.Attributes;
    using Talnedor.Base.UserSelection.Engine.Core;

    public class NetworksPageViewModel : PageViewModel
    {
        public NetworksPageViewModel(IUserSelectionConfiguratorCore core)
            : base(core, core.GetPage("Networks"), RemoteNetworksViewModel.ApplicationModuleName, null)
        {
            CreateNewNetworkUnitCommand = new DelegateCommand(OnCreateNewNetworkUnitCommandExecute);
        }

        public DelegateCommand CreateNewNetworkUnitCommand { get; private set; }

        public override bool DisableIfInvisible => false;

        /// <summary>
        ///     Gets or sets the network units.
        /// </summary>
        /// <value>
        ///     The network units.
        /// </value>
        [UserSelectionList("NetworksUnits")]
        public ObservableUserSelectionList NetworkUnits { get; set; }
        [UserSelectionBoolOption("VpnExceeded")]
        public YesNoOptionViewModel VpnExceededOption { get; set; }

        void OnCreateNewNetworkUnitCommandExecute()
        {
            // Relies on NetworkUnits having been set through its list binding before the command
            // runs; a null list would throw here.
            NetworkUnits.CreateNewElement();
        }
    }
}
