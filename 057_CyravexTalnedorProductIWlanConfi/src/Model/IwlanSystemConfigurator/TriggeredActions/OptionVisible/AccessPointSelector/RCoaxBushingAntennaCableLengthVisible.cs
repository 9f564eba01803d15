/*
 * Shows the RCoax bushing antenna cable-length option only after the AP bushing cable length has
 * been shown and answered and the RCoax segment is answered as not placed outside.
 */
using System.Collections.Generic;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions;
using Cyravex.Graph;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions.OptionVisible.AccessPointSelector
{
    internal class RCoaxBushingAntennaCableLengthVisible : IwlanTriggeredActionBase
    {
        public RCoaxBushingAntennaCableLengthVisible(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) 
            : base(serviceWrapper, modelInitializer)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "RCoaxApBushingCableLength";
                yield return "RCoaxIsPlacedOutside";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            UserSelectionConfiguratorOptionalString rCoaxApBushingCableLength = model.GetRCoaxApBushingCableLengthOption();
            UserSelectionConfiguratorOptionalBool placedOutside = model.GetRCoaxIsPlacedOutsideOption();
            
            //output
            UserSelectionConfiguratorOptionalString rCoaxBushingCableLength = model.GetRCoaxBushingAntennaCableLengthOption();
            
            // Both inputs must be visible and answered; an unanswered or hidden placed-outside
            // hides the option. RCoaxSsdLpCableLengthVisible uses the same test with
            // placed-outside true, so once both inputs are set exactly one of the two options is
            // shown.
            rCoaxBushingCableLength.Visible = (rCoaxApBushingCableLength.Visible && rCoaxApBushingCableLength.HasValue)
                && (placedOutside.Visible && placedOutside.HasValue)
                && placedOutside.Value == false;
        }
    }
}
