/*
 * View model for the configurator's single page, exposing two text options and three lists, each
 * tied by its attribute to the key that attribute names.
 */
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;

namespace Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator.ViewModels
{
    public class MainPageViewModel : PageViewModel
    {
        [UserSelectionList("AllSoftware")]
        public ObservableUserSelectionList AllSoftwareOption { get; set; }

        [UserSelectionTextOption("Connection", OptionStringDisplayTypes.Reference)]
        public TextOptionViewModel ConnectionOption { get; set; }

        [UserSelectionTextOption("ExistingIpc", OptionStringDisplayTypes.Default)]
        public TextOptionViewModel ExistingCpIpcOption { get; set; }
        

        [UserSelectionList("ExistingProcessors")]
        public ObservableUserSelectionList ExistingProcessors { get; set; }

        [UserSelectionList("Software")]
        public ObservableUserSelectionList SoftwareOption { get; set; }

        /// <summary>
        /// The page model is looked up in the core under the name MainPage. The module name
        /// constant ties the page to the same name the module registers with the navigation
        /// manager.
        /// </summary>
        public MainPageViewModel(IUserSelectionConfiguratorCore core)
            :base(core, core.GetPage("MainPage"), SimaticNetSoftwareConfiguratorViewModel.ApplicationModuleName)
        {

        }
    }
}
