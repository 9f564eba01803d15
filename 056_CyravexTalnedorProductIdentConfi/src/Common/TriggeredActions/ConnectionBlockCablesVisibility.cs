/*
 * Shows or hides the communication, hybrid and power cable groups of the model, depending on the
 * value chosen in the connection block order number option. Execute reads that option once, then
 * asks the service wrapper separately for each cable kind whether the chosen value offers cables
 * of that kind.
 */
using System.Collections.Generic;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Graph;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;

namespace Cyravex.Talnedor.Product.IdentConfigurator.Common.TriggeredActions
{
    /// <summary>
    /// Updated die Sichtbarkeit der Kabel Gruppen 
    /// abhängig von der CEM MLFB.
    /// </summary>
    internal class ConnectionBlockCablesVisibility : IdentTriggeredActionBase
    {
        /// <summary>
        /// Ctor. Initializes an instance of <see cref="ConnectionBlockCablesVisibility"/>.
        /// </summary>
        /// <param name="serviceWrapper">Die ServiceWrapper.</param>
        /// <param name="modelInitializer">Der Modell Initializer.</param>
        public ConnectionBlockCablesVisibility(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) : base(serviceWrapper, modelInitializer)
        {
        }

        /// <inheritdoc />
        public override IEnumerable<string> Triggers
        {
            // Names the one option whose change this action reacts to.
            get { yield return "ConnectionBlockMlfb"; }
        }

        /// <inheritdoc />
        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var connectionBlockOption = CommonStructureHelper.GetConnectionBlockMlfbOption(model);
            // A hidden or empty option hides all three groups, and the short-circuit && then skips
            // the service lookups below.
            var isVisible = connectionBlockOption.Visible && connectionBlockOption.HasValue;

            // Each group is set on its own, so any mix of the three can end up visible.
            CommonStructureHelper.GetCommunicationCableGroup(model).Visible = isVisible && ServiceWrapper.HasCommunicationCableSelection(connectionBlockOption.Value);
            CommonStructureHelper.GetHybridCableGroup(model).Visible = isVisible && ServiceWrapper.HasHybridCableSelection(connectionBlockOption.Value);
            CommonStructureHelper.GetPowerCableGroup(model).Visible = isVisible &&  ServiceWrapper.HasPowerCableSelection(connectionBlockOption.Value);
        }
    }
}
