/*
 * Shows the client's internal-antenna choice only when the client cable type is visible, set and
 * copper. Placement changes matter only through the cable type's visibility, which
 * CableTypeOptionVisibility derives from placement.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions.OptionVisible.ClientSelector
{
    internal class UseInternalAntennaVisibility : IwlanTriggeredActionBase
    {
        public UseInternalAntennaVisibility(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) : base(serviceWrapper, modelInitializer)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "PlacementOption";
                yield return "CableType";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var cabelType = IwlanStructureHelper.GetClientCableType(model);
            var option = IwlanStructureHelper.GetClientUseInternalAntenna(model);
            // A hidden cable type hides this option even if its stored value is still Cu, so an
            // outdoor-to-indoor change hides both.
            option.Visible = cabelType.Visible && cabelType.HasValue &&
                             cabelType.Value == "IwlanConfigurator.AccessPointSelector.CableType.Cu";
        }
    }
}
