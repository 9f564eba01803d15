/*
 * Controls the RCoax access-point count text. The text is shown only while the segment-length
 * warning is hidden and at least one antenna cable length is visible and answered. Its value is
 * refreshed from the RCoax segment count.
 */
using System;
using System.Collections.Generic;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions;
using Cyravex.Graph;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions.OptionVisible.AccessPointSelector
{
    internal class RCoaxCountApTextVisible : IwlanTriggeredActionBase
    {
        public RCoaxCountApTextVisible(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) 
            : base(serviceWrapper, modelInitializer)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "WarningSegmentLength";
                yield return "RCoaxBushingAntennaCableLength";
                yield return "RCoaxApAntennaCableLength";
                yield return "RCoaxLpAntennaCableLength";
                yield return "RCoaxSegmentCount";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            UserSelectionConfiguratorOptionalString warningSegmentLength = model.GetWarningSegmentLengthOption();
            UserSelectionConfiguratorOptionalString rCoaxBushingLength = model.GetRCoaxBushingAntennaCableLengthOption();
            UserSelectionConfiguratorOptionalString rCoaxApLength = model.GetRCoaxApAntennaCableLengthOption();
            UserSelectionConfiguratorOptionalString rCoaxLpLength = model.GetRCoaxLpAntennaCableLengthOption();
            UserSelectionConfiguratorOptionalString rCoaxCountApText = model.GetRCoaxCountApTextOption();
            UserSelectionConfiguratorOptionalInt rCoaxSegmentCount = model.GetRCoaxSegmentCountOption();

            //output
            UserSelectionConfiguratorOptionalString countAp = rCoaxCountApText;

            // countAp refers to the same option object as rCoaxCountApText, so this Visible and
            // the Value set below act on one option. Any visible warning hides the text regardless
            // of the cable lengths, and each length counts only if it is both visible and set.
            countAp.Visible = (warningSegmentLength.Visible == false
                && ((rCoaxBushingLength.Visible && rCoaxBushingLength.HasValue)
                    || (rCoaxApLength.Visible && rCoaxApLength.HasValue)
                    || (rCoaxLpLength.Visible && rCoaxLpLength.HasValue)));

            // When the segment count is unset, the text keeps whatever value it had.
            if (rCoaxSegmentCount.HasValue)
            {
                // The integer is written in decimal, so a count of 3 becomes "3".
                rCoaxCountApText.Value = Convert.ToString(rCoaxSegmentCount.Value);
            }
        }
    }
}
