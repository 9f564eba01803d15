/*
 * Shows or hides the cabinet bushing LP cable length option of antenna compositions touched by a
 * change. As in CableLengthLpAntennaVisible, Execute lists the changed options once. It then runs
 * the access point search and the client search independently, depending on which kinds of option
 * changed, and passes every non-null antenna list element to one setter. The setter requires the
 * bushing cable length to be visible, and the placed-outside option to be visible, set and true.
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
    internal class CableLengthSsdLpVisible : IwlanTriggeredActionBase
    {
        public CableLengthSsdLpVisible(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) : base(serviceWrapper, modelInitializer)
        {
        }

        /// <inheritdoc />
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "Device";
                yield return "CabinetBushing"; // Kabeldurchführung
                yield return "IsPlacedOutside";
                yield return "ConformalCoating";
            }
        }

        /// <inheritdoc />
        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // Materialised once because up to four helper calls inspect it.
            var changedList = changedOptions as IList<UserSelectionConfiguratorBusinessObject> ?? changedOptions.ToList();

            if (IwlanStructureHelper.AnyOptionIsAccessPoint(changedList))
            {
                var antennas = IwlanStructureHelper.GetAntennaListElementByVariousOptions(
                        model, changedList, searchForAccessPoint: true);

                foreach (var antenna in antennas)
                {
                    if (null != antenna)
                    {
                        SetClientCabinetBushingLpCableLengthVisible(model, antenna);
                    }
                }
            }

            // Not an else: a change set holding both access point and client options updates both
            // groups.
            if (IwlanStructureHelper.AnyOptionIsClient(changedList))
            {
                var antennas = IwlanStructureHelper.GetAntennaListElementByVariousOptions(
                        model, changedList, searchForAccessPoint: false);

                foreach (var antenna in antennas)
                {
                    if (null != antenna)
                    {
                        SetClientCabinetBushingLpCableLengthVisible(model, antenna);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the placed-outside option whose Value IsPlacedOutsideVisible sets to false
        /// whenever it hides that option.
        /// </summary>
        private static void SetClientCabinetBushingLpCableLengthVisible(IGraph model, 
            UserSelectionConfiguratorListElement antennaComposition)
        {
            var cabinetBushingCableLengthOption = IwlanStructureHelper.GetClientBushingCableLengthOption(model, antennaComposition);
            var placedOutsideOption = IwlanStructureHelper.GetClientIsPlacedOutsideOption(model, antennaComposition);

            var cabinetBushingLpCableLengthOption =
                IwlanStructureHelper.GetClientCabinetBushingLpCableLengthOption(model, antennaComposition);

            // All four conditions must hold. For example, a visible bushing length with
            // placed-outside visible but unset (HasValue false) hides the LP length. A hidden
            // placed-outside option hides it regardless of its stored value.
            cabinetBushingLpCableLengthOption.Visible = cabinetBushingCableLengthOption.Visible 
                                                        && placedOutsideOption.Visible 
                                                        && placedOutsideOption.HasValue
                                                        && placedOutsideOption.Value;
        }
    }
}
