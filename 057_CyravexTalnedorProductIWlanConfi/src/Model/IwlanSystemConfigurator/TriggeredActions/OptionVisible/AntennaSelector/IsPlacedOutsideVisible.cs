/*
 * Shows or hides the placed-outside option of antenna compositions touched by a change, and clears
 * it when hidden. Execute lists the changed options once. For access point changes it resolves the
 * affected antennas and the access point placement option; for client changes, the client antennas
 * and the client placement option. Each non-null antenna is evaluated against its group's
 * placement. The rule combines whether that placement is Cabinet with the cabinet bushing option,
 * the montage type and the antenna option.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions.OptionVisible.AntennaSelector
{
    internal class IsPlacedOutsideVisible : IwlanTriggeredActionBase
    {
        public IsPlacedOutsideVisible(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) : base(serviceWrapper, modelInitializer)
        {
        }

        /// <inheritdoc />
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "PlacementOption";
                yield return "Placement";
                yield return "CabinetBushing"; // Kabeldurchführung
                yield return "Antenna";
                yield return "MontageType";
            }
        }

        /// <inheritdoc />
        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var changedList = changedOptions as IList<UserSelectionConfiguratorBusinessObject> ?? changedOptions.ToList();

            if (IwlanStructureHelper.AnyOptionIsAccessPoint(changedList))
            {
                var antennas = IwlanStructureHelper.GetAntennaListElementByVariousOptions(
                        model, changedList, searchForAccessPoint: true);

                // Looked up once per group and shared by every antenna in it.
                var accessPointPlacement = IwlanStructureHelper.GetAccessPointPlacementOption(model);

                foreach (var antenna in antennas)
                {
                    if (null != antenna)
                    {
                        SetIsPlacedOutsideVisible(model, antenna, accessPointPlacement);
                    }
                }
            }

            if (IwlanStructureHelper.AnyOptionIsClient(changedList))
            {
                var antennas = IwlanStructureHelper.GetAntennaListElementByVariousOptions(
                        model, changedList, searchForAccessPoint: false);

                var clientPlacement = IwlanStructureHelper.GetClientPlacementOption(model);

                foreach (var antenna in antennas)
                {
                    if (null != antenna)
                    {
                        SetIsPlacedOutsideVisible(model, antenna, clientPlacement);
                    }
                }
            }
        }

        private static void SetIsPlacedOutsideVisible(IGraph model, UserSelectionConfiguratorListElement antennaComposition, UserSelectionConfiguratorOptionalString placement)
        {
            var cabinetBushingOption = IwlanStructureHelper.GetClientCabinetBushingOption(model, antennaComposition);

            var isPlacedOutsideOption = IwlanStructureHelper.GetClientIsPlacedOutsideOption(model, antennaComposition);

            // False when the placement has no value, so an unset placement takes the non-cabinet
            // branch below.
            var clientIsPlacedInCabinet = placement.HasValue && placement.Value == "IwlanConfigurator.Placement.Cabinet";

            var antennaOption = IwlanStructureHelper.GetAntennaOption(model, antennaComposition);

            var antennaMontageTypeOption = IwlanStructureHelper.GetAntennaMontageTypeOption(model, antennaComposition);

            // Requires the montage type to be visible as well as set to Remote; a hidden Remote
            // value counts as not remote.
            var clientAntennaIsRemote = antennaMontageTypeOption.Visible && antennaMontageTypeOption.HasValue && antennaMontageTypeOption.Value == 
                "IwlanConfigurator.AntennaSelector.MontageType.Remote";

            // With && binding tighter than ||, this is (in cabinet and bushing visible and set) or
            // (not in cabinet and bushing set and remote and antenna visible and set). For
            // example, Cabinet placement with a visible, chosen bushing shows the option whatever
            // the antenna. Outside a cabinet, a set bushing still needs a visible Remote montage
            // and a visible, chosen antenna.
            isPlacedOutsideOption.Visible = clientIsPlacedInCabinet && cabinetBushingOption.Visible && cabinetBushingOption.HasValue
                                            || (!clientIsPlacedInCabinet && cabinetBushingOption.HasValue)
                                            && clientAntennaIsRemote
                                            && antennaOption.Visible
                                            && antennaOption.HasValue;

            // Setting Value to false whenever the option is hidden ensures
            // CableLengthSsdLpVisible, which requires this value to be true, no longer shows its
            // length.
            if (!isPlacedOutsideOption.Visible)
            {
                isPlacedOutsideOption.Value = false;
            }
        }
    }
}
