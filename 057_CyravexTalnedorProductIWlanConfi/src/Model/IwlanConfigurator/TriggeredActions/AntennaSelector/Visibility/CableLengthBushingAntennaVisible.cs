/*
 * Recomputes, for every antenna in the model, whether the bushing-to-antenna cable length option
 * is shown. It does not look at which options changed. Each antenna option from
 * GetAllAntennaOption leads to its parent list element, and SetBushingAntennaCableLengthVisible
 * reads that element's cabinet bushing and placed-outside flags.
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
    internal class CableLengthBushingAntennaVisible : IwlanTriggeredActionBase
    {
        public CableLengthBushingAntennaVisible(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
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
            // A null or empty result ends the action with nothing changed; null entries inside the
            // list are skipped one by one.
            var antennaOptions = IwlanStructureHelper.GetAllAntennaOption(model);

            if (antennaOptions == null || !antennaOptions.Any())
            {
                return;
            }

            foreach (var option in antennaOptions)
            {
                if (option == null)
                {
                    continue;
                }

                // The parent list element is what the per-antenna helpers below use to find the
                // sibling options of this antenna.
                var antennaComposition = UserSelectionConfiguratorHelper.GetParent(model, option) as UserSelectionConfiguratorListElement;

                SetBushingAntennaCableLengthVisible(model, antennaComposition);
            }
        }

        private static void SetBushingAntennaCableLengthVisible(IGraph model, UserSelectionConfiguratorListElement antennaComposition)
        {
            var clientBushingOption = IwlanStructureHelper.GetClientCabinetBushingOption(model, antennaComposition);
            var clientPlacedOutsideOption = IwlanStructureHelper.GetClientIsPlacedOutsideOption(model, antennaComposition);
            var clientBushingCableLengthOption = IwlanStructureHelper.GetClientBushingAntennaCableLengthOption(model, antennaComposition);

            // Shown only when the bushing flag is visible and set true and the placed-outside flag
            // is visible and set false. For example, bushing true with outside false shows it,
            // while an unset or hidden flag hides it. The device is not consulted here.
            clientBushingCableLengthOption.Visible = clientBushingOption.Visible && clientBushingOption.HasValue && clientBushingOption.Value
                                                     && clientPlacedOutsideOption.Visible && clientPlacedOutsideOption.HasValue && !clientPlacedOutsideOption.Value;
        }
    }
}
