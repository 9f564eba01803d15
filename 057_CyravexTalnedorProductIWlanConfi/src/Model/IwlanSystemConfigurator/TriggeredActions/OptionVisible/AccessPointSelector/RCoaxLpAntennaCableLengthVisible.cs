/*
 * Shows the RCoax LP antenna cable-length option when either of the two LP cable lengths, the
 * SSD-to-LP one or the AP-to-LP one, is visible and answered.
 */
using System.Collections.Generic;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions;
using Cyravex.Graph;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions.OptionVisible.AccessPointSelector
{
    internal class RCoaxLpAntennaCableLengthVisible : IwlanTriggeredActionBase
    {
        public RCoaxLpAntennaCableLengthVisible(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) 
            : base(serviceWrapper, modelInitializer)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "RCoaxSsdLpCableLength";
                yield return "RCoaxApLpCableLength";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            UserSelectionConfiguratorOptionalString rCoaxSsdLpCableLength = model.GetRCoaxSsdLpCableLengthOption();
            UserSelectionConfiguratorOptionalString rCoaxApLpCableLength = model.GetRCoaxApLpCableLengthOption();

            //output
            UserSelectionConfiguratorOptionalString lpCableLength = model.GetRCoaxLpAntennaCableLengthOption();
            
            // Both source options are shown by their own actions only when placed-outside is true:
            // one follows an answered AP bushing cable length and the other requires no cabinet
            // bushing. This condition therefore covers either outside layout.
            lpCableLength.Visible = (rCoaxSsdLpCableLength.Visible && rCoaxSsdLpCableLength.HasValue)
                || (rCoaxApLpCableLength.Visible && rCoaxApLpCableLength.HasValue);
        }
    }
}
