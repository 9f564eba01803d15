using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.WizardFramework.UserSelection.Gen.Model
{
    /// <summary>
    /// One element of the LooseAccessories list; its member is named like the option the element
    /// holds.
    /// </summary>
    public class UserSelectionLooseAccessoriesElement
    {
        public UserSelectionConfiguratorOptionalString LooseAccessoryMlfb { get; set; }
    }
}
