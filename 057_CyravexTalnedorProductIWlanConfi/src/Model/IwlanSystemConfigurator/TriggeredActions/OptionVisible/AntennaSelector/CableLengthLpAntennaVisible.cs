/*
 * Shows or hides the LP antenna cable length option of antenna compositions touched by a change.
 * Execute materialises the changed options once. If any of them belongs to an access point, it
 * resolves the affected antenna list elements with searchForAccessPoint true; if any belongs to a
 * client, it does the same with false. Both searches may run in one call. Each non-null element
 * goes to the same setter, which shows the length when either the cabinet bushing LP length or the
 * placed-outside LP length is visible.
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
    internal class CableLengthLpAntennaVisible : IwlanTriggeredActionBase
    {
        public CableLengthLpAntennaVisible(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) : base(serviceWrapper, modelInitializer)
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
            // Reuses the sequence when it is already a list; otherwise copies it, so the several
            // helper calls below do not enumerate it again.
            var changedList = changedOptions as IList<UserSelectionConfiguratorBusinessObject> ?? changedOptions.ToList();

            if (IwlanStructureHelper.AnyOptionIsAccessPoint(changedList))
            {
                var antennas = IwlanStructureHelper.GetAntennaListElementByVariousOptions(
                        model, changedList, searchForAccessPoint: true);

                foreach (var antenna in antennas)
                {
                    // Null entries from the helper are skipped rather than dereferenced.
                    if (null != antenna)
                    {
                        SetClientLpAntennaCableLengthVisible(model, antenna);
                    }
                }
            }

            if (IwlanStructureHelper.AnyOptionIsClient(changedList))
            {
                var antennas = IwlanStructureHelper.GetAntennaListElementByVariousOptions(
                        model, changedList, searchForAccessPoint: false);

                foreach (var antenna in antennas)
                {
                    if (null != antenna)
                    {
                        SetClientLpAntennaCableLengthVisible(model, antenna);
                    }
                }
            }
        }

        /// <summary>
        /// It is called for access point antennas as well as client ones.
        /// </summary>
        private static void SetClientLpAntennaCableLengthVisible(IGraph model, UserSelectionConfiguratorListElement antennaComposition)
        {
            var cabinetBushingLpOption = IwlanStructureHelper.GetClientCabinetBushingLpCableLengthOption(model, antennaComposition);

            var placedOutsideLpOption = IwlanStructureHelper.GetClientLpCableLengthOption(model, antennaComposition);

            var lpAntennaCableLength = IwlanStructureHelper.GetClientLpAntennaCableLengthOption(model, antennaComposition);

            // The cabinet bushing LP option read here is the one CableLengthSsdLpVisible sets, so
            // this result follows that option's current Visible flag. For example, with bushing LP
            // hidden and placed-outside LP visible, the length is still shown.
            lpAntennaCableLength.Visible = cabinetBushingLpOption.Visible || placedOutsideLpOption.Visible;
        }
    }
}
