using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.WizardFramework.UserSelection.Gen.Model
{
    /// <summary>
    /// One element of the Slots list; its members are named like the options the element holds.
    /// </summary>
    public class UserSelectionSlotElement
    {
        public UserSelectionConfiguratorOptionalString GraphPathValues { get; set; }

        public UserSelectionConfiguratorOptionalString PluggedMlfb { get; set; }

        public UserSelectionConfiguratorOptionalDouble SlotHeight { get; set; }

        public UserSelectionConfiguratorOptionalString SlotLine { get; set; }

        public UserSelectionConfiguratorOptionalString SlotName { get; set; }

        public UserSelectionConfiguratorOptionalDouble SlotWidth { get; set; }

        public UserSelectionConfiguratorOptionalDouble SlotX { get; set; }

        public UserSelectionConfiguratorOptionalDouble SlotY { get; set; }
    }
}
