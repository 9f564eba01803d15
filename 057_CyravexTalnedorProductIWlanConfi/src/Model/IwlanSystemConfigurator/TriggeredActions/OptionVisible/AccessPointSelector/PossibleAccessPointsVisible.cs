/*
 * Decides whether the possible-access-point option is shown by reading related options from the
 * graph model and writing only that option's Visible flag, recomputed from the model's current
 * state on each run. Triggers yields a fixed list of option names. When RCoax is needed, a short
 * placement rule decides and returns early. Otherwise one of three placement-specific rules
 * applies, each waiting for its own set of follow-up answers.
 */
using System.Collections.Generic;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions;
using Cyravex.Graph;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions.OptionVisible.AccessPointSelector
{
    internal class PossibleAccessPointsVisible : IwlanTriggeredActionBase
    {
        public PossibleAccessPointsVisible(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) 
            : base(serviceWrapper, modelInitializer)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "AccessPointSelectorComposition";
                yield return "NeedRcoax";
                yield return "RCoaxInjectPosition";
                yield return "Placement";
                yield return "CableType";
                yield return "NeedEec";
                yield return "Redundancy";
                yield return "InternalAntenna";
                yield return "ConformalCoating";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            UserSelectionConfiguratorOptionalString accessPoint = model.GetPossibleAccessPointOption();
            UserSelectionConfiguratorOptionalBool needRcoax = model.GetNeedRcoaxOption();
            UserSelectionConfiguratorOptionalString accessPointPlacement = model.GetAccessPointPlacementOption();
            UserSelectionConfiguratorOptionalString cableType = model.GetCableTypeOption();
            UserSelectionConfiguratorOptionalBool needEec = model.GetNeedEecOption();
            UserSelectionConfiguratorOptionalBool redundancy = model.GetRedundancyOption();
            UserSelectionConfiguratorOptionalBool centralManagementRedundancy = model.GetCentralManagementShouldBeRedundantOption();
            UserSelectionConfiguratorOptionalBool centralManagementForAccessPoints = model.GetNeedCentralManagementForApOption();
            UserSelectionConfiguratorOptionalBool internalAntenna = model.GetInternalAntennaOption();
            UserSelectionConfiguratorOptionalBool conformalCoating = model.GetNeedConformalCoating();

            // True whenever the placement option is visible and answered, whatever the placement;
            // every rule below then compares Value against one placement key.
            bool accessPointFoundIndoor = accessPointPlacement.Visible && accessPointPlacement.HasValue;
            // An unset or false RCoax answer falls through to the general rules below.
            if (needRcoax.HasValue && needRcoax.Value)
            {
                // With RCoax, Cabinet needs no further answer, Outdoor also needs a cable type and
                // Indoor also needs the EEC answer.
                bool cabinetPlacement = accessPointFoundIndoor && accessPointPlacement.Value == "IwlanConfigurator.Placement.Cabinet";
                bool outdoorPlacement = accessPointFoundIndoor && accessPointPlacement.Value == "IwlanConfigurator.Placement.Outdoor" && cableType.HasValue;
                bool indoorPlacement = accessPointFoundIndoor && accessPointPlacement.Value == "IwlanConfigurator.Placement.Indoor" && needEec.HasValue;

                accessPoint.Visible = cabinetPlacement || outdoorPlacement || indoorPlacement;
                // Returning here keeps the general rules from overwriting the RCoax result.
                return;
            }
            
            // Each flag means the option is both visible and answered, so a value held by a hidden
            // option does not count.
            bool eecFoundIndoorCabinet = centralManagementForAccessPoints.Visible && centralManagementForAccessPoints.HasValue;
            bool eecFoundRedundancy = redundancy.Visible && redundancy.HasValue;
            bool eecFoundIndoor = internalAntenna.Visible && internalAntenna.HasValue;
            bool centralManagementSetting = centralManagementRedundancy.Visible && centralManagementRedundancy.HasValue;
            // Cabinet: shown once central-management redundancy is answered, central management
            // for access points is answered true, or the EEC option is visible and answered.
            bool accessPointVisibleCabinet = 
                accessPointFoundIndoor && accessPointPlacement.Value == "IwlanConfigurator.Placement.Cabinet"
                && (centralManagementSetting
                    || (eecFoundIndoorCabinet && centralManagementForAccessPoints.Value)
                    || (needEec.Visible && needEec.HasValue));


            // Indoor: needs the EEC answer, then one of three cases: EEC true with conformal
            // coating answered, EEC false with redundancy answered, or central-management
            // redundancy answered with central management for access points true. Example: Indoor,
            // EEC false, redundancy visible and set gives true.
            bool accessPointVisibleEec = 
                accessPointFoundIndoor && accessPointPlacement.Value == "IwlanConfigurator.Placement.Indoor"
                && needEec.HasValue
                && ((needEec.Value && conformalCoating.HasValue) 
                    || ((!needEec.Value && eecFoundRedundancy) || (centralManagementSetting && centralManagementForAccessPoints.Value)));

            // Outdoor: shown when internal antenna and redundancy are both answered, or when the
            // cable type is the Fo key.
            bool accessPointVisibleOutdoor = 
                accessPointFoundIndoor && accessPointPlacement.Value == "IwlanConfigurator.Placement.Outdoor"
                && ((eecFoundIndoor && eecFoundRedundancy) || (cableType.HasValue && cableType.Value == "IwlanConfigurator.AccessPointSelector.CableType.Fo"));
            
            // The three rules test different placement values, so at most one of them can be true.
            accessPoint.Visible = accessPointVisibleCabinet || accessPointVisibleEec || accessPointVisibleOutdoor;
        }
    }
}
