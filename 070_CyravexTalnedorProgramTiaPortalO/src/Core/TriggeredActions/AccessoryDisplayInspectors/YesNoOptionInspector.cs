/*
 * Reads a named yes/no option of the accessory page; ConnectionFactory uses it for the base-units
 * flag of "ET200_SP".
 */
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.Talnedor.Program.TiaPortalOpenness.Core.TriggeredActions.AccessoryDisplayInspectors
{
    /// <summary>
    /// Inspects an accessory that is switched on or off.
    /// </summary>
    internal class YesNoOptionInspector : VisibilityInspector
    {
        public YesNoOptionInspector(ServiceWrapper serviceWrapper) : base(serviceWrapper)
        {
        }

        /// <summary>
        /// ResultCalculator's OfType filter drops this object, so it never becomes a selection.
        /// </summary>
        public override UserSelectionConfiguratorBusinessObject GetOption(IGraph model, string optionName)
        {
            return StructureHelper.GetOptionalBool(model, optionName);
        }
    }
}
