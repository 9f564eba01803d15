using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;

namespace Cyravex.Talnedor.Product.TelecontrolConfigurator.ViewModels
{
    /// <summary>
    /// Page of the network components.
    /// </summary>
    public class NetworkComponentsPageViewModel : PageViewModel
    {
        #region Constructors

        public NetworkComponentsPageViewModel(IUserSelectionConfiguratorCore core)
            : base(core, core.GetPage("NetworkComponents"), TelecontrolConfiguratorViewModel.ApplicationModuleName, null)
        {
        }

        #endregion
    }
}
