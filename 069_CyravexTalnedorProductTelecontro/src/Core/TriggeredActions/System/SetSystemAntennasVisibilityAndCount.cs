/*
 * On a "Component" change, decides for each antenna cable row whether its antennas section is
 * shown. A row with no selected component has its antennas list set to zero rows, only when that
 * list holds rows, and its visibility flag set to false. Otherwise the flag is true when the
 * selected component is a key in NetworkComponentToAntenna or in CommunicationProcessorsToAntenna.
 * The list count is only ever set to zero here; with a component selected, it is not resized.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.TelecontrolConfigurator.Constants;
using Cyravex.Talnedor.Product.TelecontrolConfigurator.Helpers;
using Cyravex.Graph;

namespace Cyravex.Talnedor.Product.TelecontrolConfigurator.Core.TriggeredActions.System
{
    internal class SetSystemAntennasVisibilityAndCount : TelecontrolConfiguratorTriggeredAction
    {
        /// <summary>
        /// Used as the element initializer passed to UpdateCount when an antennas list is emptied.
        /// </summary>
        private readonly TelecontrolConfiguratorFactory _telecontrolConfiguratorFactory;

        #region  Constructors

        public SetSystemAntennasVisibilityAndCount(ServiceWrapper serviceWrapper, TelecontrolConfiguratorFactory telecontrolConfiguratorFactory)
            : base(serviceWrapper)
        {
            _telecontrolConfiguratorFactory = telecontrolConfiguratorFactory;
        }

        #endregion  Constructors

        #region Overrides of UserSelectionConfiguratorTriggeredAction<IGraph>

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "Component";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            UserSelectionConfiguratorList antennaCablesList = TelecontrolConfiguratorStructureHelper.GetAntennaCableListOption(model);

            // The cable rows are copied once into a list, and each one is handled independently.
            List<UserSelectionConfiguratorListElement> antennaItemsListRows = UserSelectionConfiguratorListHelper.GetOrderedChildren(
                model,
                antennaCablesList).ToList();

            foreach (UserSelectionConfiguratorListElement antennaItemRow in antennaItemsListRows)
            {
                SetAntennasVisibility(model, antennaItemRow);
            }
        }

        private void SetAntennasVisibility(IGraph model, UserSelectionConfiguratorListElement antennaItemRow)
        {
            UserSelectionConfiguratorOptionalString networkComponentOption = TelecontrolConfiguratorStructureHelper.GetAntennaItemOption(
                model,
                antennaItemRow,
                "Component");

            UserSelectionConfiguratorOptionalBool antennaVisibilityOption = TelecontrolConfiguratorStructureHelper.GetAntennaItemAntennasVisibilityOption(model, antennaItemRow);

            // The nested antennas list of this cable row, which is emptied when no component is
            // selected.
            UserSelectionConfiguratorList antennaFactorList = TelecontrolConfiguratorStructureHelper.GetAntennaItemAntennasList(model, antennaItemRow);

            if (!networkComponentOption.HasValue)
            {
                // UpdateCount is skipped when the list is already empty.
                if (antennaFactorList.Count > 0)
                {
                    UserSelectionConfiguratorListHelper.UpdateCount(model, antennaFactorList, 0, _telecontrolConfiguratorFactory);
                }

                antennaVisibilityOption.Value = false;

                return;
            }

            // TryGetValue with a discard only tests whether the key is present. Example: a
            // component found in either table gives true; one found in neither gives false.
            antennaVisibilityOption.Value = Constants.Constants.NetworkComponentToAntenna.TryGetValue(networkComponentOption.Value, out _) ||
                                            Constants.Constants.CommunicationProcessorsToAntenna.TryGetValue(networkComponentOption.Value, out _);
        }
        #endregion  Overrides of UserSelectionConfiguratorTriggeredAction<IGraph>
    }
}
