/*
 * Decides whether the conformal-coating option is shown, from the EEC option and the access-point
 * placement option. Execute reads all three options fresh from the model and ignores
 * changedOptions, so either trigger produces the same result for the same model state.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions.OptionVisible.AccessPointSelector
{
    internal class NeedConformalCoating : IwlanTriggeredActionBase
    {
        public NeedConformalCoating(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) : base(serviceWrapper, modelInitializer)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "NeedEec";
                yield return "Placement";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var option = IwlanStructureHelper.GetNeedConformalCoating(model);
            var eecOption = IwlanStructureHelper.GetNeedEecOption(model);
            var placementOption = IwlanStructureHelper.GetAccessPointPlacementOption(model);
            // Shown only when the EEC option is visible, has a value and that value is true, and
            // the placement option is visible, has a value and is not the cabinet placement. For
            // example, EEC true with Cabinet placement gives hidden, and an unset placement also
            // gives hidden. The three helper results are used without null checks, so each option
            // must exist in the model.
            option.Visible = eecOption.Visible && eecOption.HasValue && eecOption.Value &&
                             placementOption.Visible && placementOption.HasValue && placementOption.Value != "IwlanConfigurator.Placement.Cabinet";
        }
    }
}
