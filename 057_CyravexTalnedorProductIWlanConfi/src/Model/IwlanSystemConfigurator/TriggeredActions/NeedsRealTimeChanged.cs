/*
 * Copies the global real-time requirement down to the access-point and client selections when it
 * changes. Execute reads the global NeedRealTime option and the direct-selector option of each
 * selection composition. It fills a per-composition option only while that option is still empty,
 * so a value already set on a selection is never overwritten.
 */
using System.Collections.Generic;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions
{
    internal class NeedsRealTimeChanged : IwlanTriggeredActionBase
    {
        public NeedsRealTimeChanged(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) : base(serviceWrapper, modelInitializer)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get { yield return "NeedRealTime"; }
        }

        public override void Execute(Graph.IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            UserSelectionConfiguratorOptionalBool accessPointOption = IwlanStructureHelper.GetNeedRealTimeOption(model);
            UserSelectionConfiguratorComposition accessPointSelectionComposition = IwlanStructureHelper.GetAccessPointSelectionComposition(model);
            UserSelectionConfiguratorOptionalBool accessPointNeedsRealTimeOption = IwlanStructureHelper.GetNeedRealTimeOptionDirectSelector(model, accessPointSelectionComposition);

            UserSelectionConfiguratorComposition clientSelectionComposition = IwlanStructureHelper.GetClientSelectionComposition(model);
            UserSelectionConfiguratorOptionalBool clientNeedsRealTimeOption = IwlanStructureHelper.GetNeedRealTimeOptionDirectSelector(model, clientSelectionComposition);

            // Without a global value, nothing is propagated.
            if (!accessPointOption.HasValue)
            {
                return;
            }

            // Example: with the global value true, the access point already false and the client
            // empty, the access point stays false and the client becomes true.
            if (!accessPointNeedsRealTimeOption.HasValue)
            {
                accessPointNeedsRealTimeOption.Value = accessPointOption.Value;
            }

            if (!clientNeedsRealTimeOption.HasValue)
            {
                clientNeedsRealTimeOption.Value = accessPointOption.Value;
            }
        }
    }
}
