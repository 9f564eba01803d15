/*
 * Shows the client cable length option of each antenna composition only while that composition's
 * is-placed-outside option is visible, set and true, and hides it otherwise. Triggers lists the
 * option names tied to this action as a lazily yielded sequence. Execute walks every antenna
 * option in the model, moves up to its parent list element and recomputes the flag there. Each run
 * recomputes every composition and ignores which options are in changedOptions.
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
    class CableLengthLpAntennaVisible : IwlanTriggeredActionBase
    {
        public CableLengthLpAntennaVisible(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
            : base(serviceWrapper, modelInitializer)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "CableLengthSsdLp";
                yield return "CableLengthClientLp";
                yield return "IwlanConfigurator";
                yield return "Antenna";
                yield return "CabinetBushing";
                yield return "IsPlacedOutside";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var antennaCompositionList = IwlanStructureHelper.GetAllAntennaOption(model);
            // A null or empty result returns early, so the existing visibility flags stay as they
            // are.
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
                SetClientLpAntennaCableLengthVisible(model, antennaComposition);
            }


        }
        private static void SetClientLpAntennaCableLengthVisible(IGraph model, UserSelectionConfiguratorListElement antennaComposition)
        {
            var isPlacedOutsideOption = IwlanStructureHelper.GetClientIsPlacedOutsideOption(model, antennaComposition);

            // The flag is assigned in both directions, so a cleared, false or hidden outside
            // option hides the cable length option again.
            IwlanStructureHelper.GetClientLpAntennaCableLengthOption(model, antennaComposition).Visible =
                isPlacedOutsideOption.Visible && isPlacedOutsideOption.HasValue && isPlacedOutsideOption.Value;
        }
    }
}
