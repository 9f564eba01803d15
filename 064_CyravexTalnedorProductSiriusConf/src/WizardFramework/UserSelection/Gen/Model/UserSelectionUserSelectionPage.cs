using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.WizardFramework.UserSelection.Gen.Model
{
    /// <summary>
    /// The main page of the SIRIUS user selection; its members are named like the lists the page
    /// holds.
    /// </summary>
    public class UserSelectionUserSelectionPage
    {
        public UserSelectionConfiguratorList LooseAccessories { get; set; }

        public UserSelectionConfiguratorList Slots { get; set; }
    }
}
