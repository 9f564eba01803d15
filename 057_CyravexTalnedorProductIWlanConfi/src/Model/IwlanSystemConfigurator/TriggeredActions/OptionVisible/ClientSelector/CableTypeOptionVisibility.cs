/*
 * Shows the client cable-type option only for an outdoor client placement. It also keeps an info
 * text on the client selection composition in step with that visibility. The info text is added
 * when the option becomes visible and removed otherwise, so repeated runs converge on the same
 * state.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions.OptionVisible.ClientSelector
{
    internal class CableTypeOptionVisibility : IwlanTriggeredActionBase
    {
        /// <summary>
        /// Text id passed to both AddInfoText and RemoveInfoText, so the same id is added and later
        /// removed.
        /// </summary>
        private const string OnlyAccessPointsAllowedTextid =
            "IwlanSystemConfigurator.InfoText.OnlyAccessPointsAllowed";

        public CableTypeOptionVisibility(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) : base(
            serviceWrapper, modelInitializer)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "PlacementOption";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var placementOption = IwlanStructureHelper.GetClientPlacementOption(model);
            var option = IwlanStructureHelper.GetClientCableType(model);
            // A hidden or unset placement hides the cable type, even if the stored value is
            // Outdoor.
            option.Visible = placementOption.Visible && placementOption.HasValue &&
                             placementOption.Value == "IwlanConfigurator.Placement.Outdoor";
            // Branches on the visibility just computed, so the info text always matches the
            // cable-type option after this runs.
            if (option.Visible)
            {
                IwlanStructureHelper.AddInfoText(model, IwlanStructureHelper.GetClientSelectionComposition(model),
                    ServiceWrapper, OnlyAccessPointsAllowedTextid);
            }
            else
            {
                IwlanStructureHelper.RemoveInfoText(model, IwlanStructureHelper.GetClientSelectionComposition(model), ServiceWrapper,
                    OnlyAccessPointsAllowedTextid);
            }
        }
    }
}
