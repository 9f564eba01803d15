/*
 * Reads a named text option of the accessory page for an accessory section; ResultCalculator turns
 * such options into accessory selections.
 */
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.Talnedor.Program.TiaPortalOpenness.Core.TriggeredActions.AccessoryDisplayInspectors
{
    /// <summary>
    /// Inspects an accessory chosen from a list of values.
    /// </summary>
    internal class TextOptionInspector : VisibilityInspector
    {
        public TextOptionInspector(ServiceWrapper serviceWrapper) : base(serviceWrapper)
        {
        }

        /// <summary>
        /// Returns the option object itself, not its text.
        /// </summary>
        public override UserSelectionConfiguratorBusinessObject GetOption(IGraph model, string optionName)
        {
            return StructureHelper.GetOptionalString(model, optionName);
        }
    }
}
