/*
 * Shows the RCoax SSD-to-LP cable-length option only after the AP bushing cable length is visible
 * and answered and the RCoax segment is answered as placed outside.
 */
using System.Collections.Generic;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions;
using Cyravex.Graph;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions.OptionVisible.AccessPointSelector
{
    internal class RCoaxSsdLpCableLengthVisible : IwlanTriggeredActionBase
    {
        public RCoaxSsdLpCableLengthVisible(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) 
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
            UserSelectionConfiguratorOptionalString rCoaxSsdLpCableLength = model.GetRCoaxSsdLpCableLengthOption();

            // Mirrors RCoaxBushingAntennaCableLengthVisible but requires placed-outside to be true
            // instead of false; an unanswered or hidden placed-outside hides both options. When
            // this option shows, RCoaxLpAntennaCableLengthVisible can show the LP antenna length.
            rCoaxSsdLpCableLength.Visible = (rCoaxApBushingCableLength.Visible 
                && rCoaxApBushingCableLength.HasValue)
                && (placedOutside.Visible && placedOutside.HasValue)
                && (placedOutside.Value);
        }
    }
}
