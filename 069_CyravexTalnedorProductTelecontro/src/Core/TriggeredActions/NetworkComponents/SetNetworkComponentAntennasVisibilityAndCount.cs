/*
 * Decides, for each antenna item row, whether its antennas are shown. Whenever a Component option
 * changes, Execute runs through the rows of the antenna item list in order. If a row's component
 * is unset, its antennas are hidden and, if it still has any, their count is cut to zero. If the
 * component is set, the antennas are shown only when it is a key in NetworkComponentToAntenna or
 * CommunicationProcessorsToAntenna. In that case the antenna count is left as it is.
 */
namespace Cyravex.Talnedor.Product.TelecontrolConfigurator.Core.TriggeredActions.NetworkComponents
{
    using Cyravex.Graph;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
    using Cyravex.Talnedor.Product.TelecontrolConfigurator.Constants;
    using Cyravex.Talnedor.Product.TelecontrolConfigurator.Helpers;
    using global::System.Collections.Generic;
    using global::System.Linq;

    internal class SetNetworkComponentAntennasVisibilityAndCount : TelecontrolConfiguratorTriggeredAction
    {
        /// <summary>
        /// Handed to UpdateCount when a row's antennas list is emptied.
        /// </summary>
        private readonly TelecontrolConfiguratorFactory _telecontrolConfiguratorFactory;

        public SetNetworkComponentAntennasVisibilityAndCount(ServiceWrapper serviceWrapper, TelecontrolConfiguratorFactory telecontrolConfiguratorFactory) : base(serviceWrapper)
        {
            _telecontrolConfiguratorFactory = telecontrolConfiguratorFactory;
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "Component";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var antennaItems = TelecontrolConfiguratorStructureHelper.GetNetworkComponentAntennaItemsList(model);

            foreach (var antennaItemRow in UserSelectionConfiguratorListHelper.GetOrderedChildren(model, antennaItems).ToList())
            {
                SetAntennasVisibility(model, antennaItemRow);
            }
        }

        private void SetAntennasVisibility(IGraph model, UserSelectionConfiguratorListElement antennaItemRow)
        {
            var antennaList = TelecontrolConfiguratorStructureHelper.GetAntennaItemAntennasList(model, antennaItemRow);
            var networkComponentOption = TelecontrolConfiguratorStructureHelper.GetAntennaItemOption(model, antennaItemRow, "Component");

            var antennaVisibilityOption = TelecontrolConfiguratorStructureHelper.GetAntennaItemAntennasVisibilityOption(model, antennaItemRow);

            if (!networkComponentOption.HasValue)
            {
                // The count is changed only when there are rows to remove, so a list that is
                // already empty is not updated again.
                if (antennaList.Count > 0)
                {
                    UserSelectionConfiguratorListHelper.UpdateCount(model, antennaList, 0, _telecontrolConfiguratorFactory);
                }

                antennaVisibilityOption.Value = false;

                return;
            }

            // Only whether the component is a key matters here; the looked-up values are
            // discarded. Example: a component found in neither table sets visibility to false but
            // keeps any existing antenna rows.
            antennaVisibilityOption.Value = Constants.NetworkComponentToAntenna.TryGetValue(networkComponentOption.Value, out _) ||
                Constants.CommunicationProcessorsToAntenna.TryGetValue(networkComponentOption.Value, out _);
        }
    }
}
