/*
 * Decides whether the client device option is shown, from the client placement option, the
 * cable-type option and the internal-antenna option. Any non-outdoor placement shows it directly.
 * An outdoor placement additionally needs a visible, set cable type plus, for copper, a visible
 * and set internal-antenna choice.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions.OptionVisible.ClientSelector
{
    internal class ClientDeviceOptionVisible : IwlanTriggeredActionBase
    {
        public ClientDeviceOptionVisible(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) : base(serviceWrapper, modelInitializer)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "PlacementOption";
                yield return "InternalAntenna";
                yield return "CableType";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var placementOption = IwlanStructureHelper.GetClientPlacementOption(model);
            var option = IwlanStructureHelper.GetClientDeviceOption(model);
            var drahtlosOption = IwlanStructureHelper.GetClientUseInternalAntenna(model);
            var cableTypeOption = IwlanStructureHelper.GetClientCableType(model);
            // && binds tighter than ||, so the inner test reads (Cu && antenna visible && antenna
            // set) || Fo. For example, Outdoor with Fo gives visible, while Outdoor with Cu and an
            // unset antenna choice gives hidden. Only HasValue is checked on the antenna option,
            // so either answer counts. The placement option must itself be visible and set for any
            // case to show the device.
            option.Visible = placementOption.Visible && placementOption.HasValue &&
                             (placementOption.Value != "IwlanConfigurator.Placement.Outdoor" ||
                             placementOption.Value == "IwlanConfigurator.Placement.Outdoor" && cableTypeOption.Visible &&
                             cableTypeOption.HasValue &&
                             (cableTypeOption.Value == "IwlanConfigurator.AccessPointSelector.CableType.Cu"
                             && drahtlosOption.Visible && drahtlosOption.HasValue ||
                             cableTypeOption.Value ==
                             "IwlanConfigurator.AccessPointSelector.CableType.Fo"));
        }
    }
}
