/*
 * A page whose only option is the conflict-repair text option, which is shown with the
 * ConflictRepair display type. Like the other pages, it passes the shared resource name and icon
 * path to the base page and turns on its description.
 */
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;

namespace Cyravex.Talnedor.Program.TiaPortalOpenness.ImportConfigurator.ViewModels
{
    public sealed class ConflictPageViewModel : PageViewModel
    {
        public ConflictPageViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition compositionModel)
            : base(core, compositionModel, "TiaPortal.ImportConfigurator", "/Program.TiaPortalOpenness;component/Views/Icons/")
        {
            ShowDescription = true;
        }

        /// <summary>
        /// The key and the display type come from the attribute. This class never assigns the
        /// property itself.
        /// </summary>
        [UserSelectionTextOption("ConflictRepairOption", OptionStringDisplayTypes.ConflictRepair)]
        public TextOptionViewModel ConflictRepairOption { get; set; }

        public override bool DisableIfInvisible => false;
    }
}
