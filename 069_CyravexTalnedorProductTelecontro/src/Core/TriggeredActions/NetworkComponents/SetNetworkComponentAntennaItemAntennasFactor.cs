/*
 * Gives a factor to every antenna of every antenna item row that has none. Execute walks the rows
 * of the antenna item list in order, and for each row it walks the rows of that row's antennas
 * list. Any unset factor option is set to that option's MinValue. Factors that already hold a
 * value are left as they are, so a change to the antennas does not reset earlier entries.
 */
namespace Cyravex.Talnedor.Product.TelecontrolConfigurator.Core.TriggeredActions.NetworkComponents
{
    using global::System.Collections.Generic;
    using global::System.Linq;
    using Cyravex.Graph;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
    using Cyravex.Talnedor.Product.TelecontrolConfigurator.Helpers;

    internal class SetNetworkComponentAntennaItemAntennasFactor : TelecontrolConfiguratorTriggeredAction
    {
        public SetNetworkComponentAntennaItemAntennasFactor(ServiceWrapper serviceWrapper) : base(serviceWrapper)
        {
        }

        /// <summary>
        /// Runs only on changes to the antennas selection.
        /// </summary>
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "Antennas";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var antennaItems = TelecontrolConfiguratorStructureHelper.GetNetworkComponentAntennaItemsList(model);

            foreach (var antennaItemRow in UserSelectionConfiguratorListHelper.GetOrderedChildren(model, antennaItems).ToList())
            {
                SetDefaultAntennaFactorOption(model, antennaItemRow);
            }
        }

        private static void SetDefaultAntennaFactorOption(IGraph model, UserSelectionConfiguratorListElement antennaItemRow)
        {
            var antennaList = TelecontrolConfiguratorStructureHelper.GetAntennaItemAntennasList(model, antennaItemRow);

            foreach (var antenna in UserSelectionConfiguratorListHelper.GetOrderedChildren(model, antennaList).ToList())
            {
                var antennaFactorOption = TelecontrolConfiguratorStructureHelper.GetAntennaItemAntennasFactorOption(model, antenna);

                // Only unset factors are defaulted. Example: a newly added antenna with no factor
                // gets MinValue, while one already set above the minimum keeps its value.
                if (!antennaFactorOption.HasValue)
                {
                    antennaFactorOption.Value = antennaFactorOption.MinValue;
                }
            }
        }
    }
}
