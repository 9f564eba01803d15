/*
 * When "Antennas" changes, gives every unset antennas factor a default. It walks each row of the
 * antenna cable list and, inside each one, each row of that row's antennas list. A factor that has
 * no value is set to its option's MinValue, and factors that already hold a value are left
 * unchanged. Rows are visited in the order returned by GetOrderedChildren.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.TelecontrolConfigurator.Helpers;
using Cyravex.Graph;

namespace Cyravex.Talnedor.Product.TelecontrolConfigurator.Core.TriggeredActions.System
{
    internal class SetSystemAntennaItemAntennasFactor : TelecontrolConfiguratorTriggeredAction
    {
        #region  Constructors

        public SetSystemAntennaItemAntennasFactor(ServiceWrapper serviceWrapper)
            : base(serviceWrapper)
        {
        }

        #endregion  Constructors

        #region Overrides of UserSelectionConfiguratorTriggeredAction<IGraph>

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "Antennas";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            UserSelectionConfiguratorList antennaCablesList = TelecontrolConfiguratorStructureHelper.GetAntennaCableListOption(model);

            // Rows are copied into a list before the loop, so the loop works over a fixed set of
            // rows.
            List<UserSelectionConfiguratorListElement> antennaItemsListRows = UserSelectionConfiguratorListHelper.GetOrderedChildren(
                model,
                antennaCablesList).ToList();

            foreach (UserSelectionConfiguratorListElement antennaItemRow in antennaItemsListRows)
            {
                SetDefaultAntennaFactorOption(model, antennaItemRow);
            }
        }

        /// <summary>
        /// Handles one antenna cable row. Its nested antennas list holds the factor options that
        /// get defaults.
        /// </summary>
        private static void SetDefaultAntennaFactorOption(IGraph model, UserSelectionConfiguratorListElement antennaItemRow)
        {
            UserSelectionConfiguratorList antennasList = TelecontrolConfiguratorStructureHelper.GetAntennaItemAntennasList(model, antennaItemRow);
            List<UserSelectionConfiguratorListElement> antennasListRows = UserSelectionConfiguratorListHelper.GetOrderedChildren(model, antennasList).ToList();

            foreach (UserSelectionConfiguratorListElement antennaRow in antennasListRows)
            {
                UserSelectionConfiguratorOptionalInt antennasFactor = TelecontrolConfiguratorStructureHelper.GetAntennaItemAntennasFactorOption(model, antennaRow);

                // Example: MinValue 1 and no value gives 1; a factor already at 3 stays 3. This
                // makes the action only ever fill defaults.
                if (!antennasFactor.HasValue)
                {
                    antennasFactor.Value = antennasFactor.MinValue;
                }
            }
        }
        #endregion  Overrides of UserSelectionConfiguratorTriggeredAction<IGraph>
    }
}
