/*
 * Page view model for the network components, found by page name in the core, with one list of
 * antenna items and two text options bound to the model by name.
 */
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;

namespace Cyravex.Talnedor.Product.TelecontrolConfigurator.ViewModels
{
    /// <summary>
    /// Page of the network components: the TIM module, the antenna items of the network components
    /// and the teleservice component.
    /// </summary>
    public class NetworkComponentsPageViewModel : PageViewModel
    {
        #region Constructors

        /// <summary>
        /// The page is looked up by the name "NetworkComponents", so that name must exist in the
        /// core's model; the last argument is null.
        /// </summary>
        public NetworkComponentsPageViewModel(IUserSelectionConfiguratorCore core)
            : base(core, core.GetPage("NetworkComponents"), TelecontrolConfiguratorViewModel.ApplicationModuleName, null)
        {
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Binds to the model list named NetworkComponentAntennaItems; its elements are list
        /// element view models.
        /// </summary>
        [UserSelectionList("NetworkComponentAntennaItems")]
        public ObservableUserSelectionList NetworkComponentAntennaItemsOption { get; set; }

        [UserSelectionTextOption("Teleservice")]
        public TextOptionViewModel TeleserviceOption { get; set; }

        [UserSelectionTextOption("Tim")]
        public TextOptionViewModel TimOption { get; set; }

        #endregion
    }
}
