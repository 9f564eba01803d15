/*
 * Shows the cabinet-bushing cable length option of each antenna composition only when that
 * composition's cabinet bushing option and its is-placed-outside option are both visible, set and
 * true. Triggers lists the option names tied to this action as a lazily yielded sequence. Execute
 * walks every antenna option in the model, moves up to its parent list element and recomputes the
 * flag there. It does this for every composition, not just the ones in changedOptions.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions.AntennaSelector.Visibility
{
    class CableLengthSsdLpVisible : IwlanTriggeredActionBase
    {
        public CableLengthSsdLpVisible(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
            : base(serviceWrapper, modelInitializer)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "CableLengthClientBushing";
                yield return "IsPlacedOutside";
                yield return "Antenna";
                yield return "CabinetBushing";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var antennaCompositionList = IwlanStructureHelper.GetAllAntennaOption(model);
            // A null or empty result returns early and leaves every existing flag untouched.
            if (antennaCompositionList == null || !antennaCompositionList.Any())
            {
                return;
            }

            foreach (var antennaOption in antennaCompositionList)
            {
                if (antennaOption == null)
                {
                    // Null entries are skipped rather than passed to GetParent.
                    continue;
                }

                var antennaComposition = UserSelectionConfiguratorHelper.GetParent(model, antennaOption) as UserSelectionConfiguratorListElement;
                SetClientCabinetBushingLpCableLengthVisible(model, antennaComposition);
            }
        }

        private static void SetClientCabinetBushingLpCableLengthVisible(IGraph model, UserSelectionConfiguratorListElement antennaComposition)
        {
            var isPlacedOutsideOption = IwlanStructureHelper.GetClientCabinetBushingOption(model, antennaComposition);
            var outsideOption = IwlanStructureHelper.GetClientIsPlacedOutsideOption(model, antennaComposition);
            // All six conditions must hold. For example, a placed-outside option that is true
            // still hides the cable length option while the cabinet bushing option is unset or
            // false; the flag is reset on every run.
            IwlanStructureHelper.GetClientCabinetBushingLpCableLengthOption(model, antennaComposition).Visible =
                isPlacedOutsideOption.Visible && isPlacedOutsideOption.HasValue && isPlacedOutsideOption.Value &&
                outsideOption.Visible && outsideOption.HasValue && outsideOption.Value;
        }
    }
}
