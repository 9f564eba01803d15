/*
 * Shows the RCoax power-splitter information only when the inject position is set to the Center
 * key and more than one access point is counted.
 */
using System.Collections.Generic;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions;
using Cyravex.Graph;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions.OptionVisible.AccessPointSelector
{
    internal class RCoaxPowerSplitterInformationVisible : IwlanTriggeredActionBase
    {
        public RCoaxPowerSplitterInformationVisible(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) 
            : base(serviceWrapper, modelInitializer)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "RCoaxInjectPosition";
                yield return "InternalCountAp";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            UserSelectionConfiguratorOptionalString rcoaxInjectPosition = model.GetRCoaxInjectPositionOption();
            UserSelectionConfiguratorOptionalInt internalCountAp = model.GetInternalCountApOption();

            //output
            UserSelectionConfiguratorOptionalString powerSplitterInformation = model.GetRCoaxPowerSplitterInformationOption();

            // Inject position must be visible and answered, while the internal AP count is checked
            // only for a value, not for visibility. Example: Center with a count of 1 stays
            // hidden, while a count of 2 shows it. Any other inject position hides it whatever the
            // count.
            powerSplitterInformation.Visible = (rcoaxInjectPosition.Visible 
                && rcoaxInjectPosition.HasValue 
                && rcoaxInjectPosition.Value == "IwlanConfigurator.AccessPointSelector.RCoaxInjectPosition.Center"
                && internalCountAp.HasValue 
                && internalCountAp.Value > 1);
        }
    }
}
