/*
 * Fills the network component choices of the antenna item rows from the controller, protocol,
 * network type and redundant network type selections. Execute looks up the primary components
 * through the three levels of ControllerToProtocolToNetworkTypeToNetworkComponents, and the
 * redundant ones through the same network-type level. It sets the row count of the antenna item
 * list to the number of non-empty component sets, which is zero, one or two. UpdateArticleRows
 * then pairs each row, in order, with one set and offers its values on that row's Component
 * option. A missing selection or table entry drops the list to zero rows.
 */
namespace Cyravex.Talnedor.Product.TelecontrolConfigurator.Core.TriggeredActions.NetworkComponents
{
    using global::System.Collections.Generic;
    using global::System.Linq;
    using Cyravex.Graph;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
    using Cyravex.Talnedor.Product.TelecontrolConfigurator.Constants;
    using Cyravex.Talnedor.Product.TelecontrolConfigurator.Helpers;

    internal class SetAntennaCableNetworkComponent : TelecontrolConfiguratorTriggeredAction
    {
        /// <summary>
        /// Handed to each UpdateCount call that resizes the antenna item list.
        /// </summary>
        private readonly TelecontrolConfiguratorFactory _telecontrolConfiguratorFactory;

        public SetAntennaCableNetworkComponent(ServiceWrapper serviceWrapper, TelecontrolConfiguratorFactory telecontrolConfiguratorFactory) : base(serviceWrapper)
        {
            _telecontrolConfiguratorFactory = telecontrolConfiguratorFactory;
        }

        /// <summary>
        /// A change to any of these selections rebuilds the antenna item rows from scratch.
        /// </summary>
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "Controller";
                yield return "Protocol";
                yield return "NetworkType";
                yield return "RedundantNetworkType";
                yield return "System";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var controllerOption = TelecontrolConfiguratorStructureHelper.GetControllerOption(model);
            var protocolOption = TelecontrolConfiguratorStructureHelper.GetProtocolOption(model);
            var networkTypeOption = TelecontrolConfiguratorStructureHelper.GetNetworkTypeOption(model, "NetworkType");

            var antennaItemsList = TelecontrolConfiguratorStructureHelper.GetNetworkComponentAntennaItemsList(model);

            // The lookup needs all three selections. If any is unset, the list is cut to zero rows
            // and UpdateArticleRows gets an empty set list, so it has no rows to fill.
            if (!controllerOption.HasValue || !protocolOption.HasValue || !networkTypeOption.HasValue)
            {
                UserSelectionConfiguratorListHelper.UpdateCount(model, antennaItemsList, 0, _telecontrolConfiguratorFactory);

                UpdateArticleRows(model, antennaItemsList, new List<IEnumerable<string>>());

                return;
            }
            // At each table level, a value with no entry ends the same way as a missing selection:
            // zero rows and nothing to fill.
            if (!TelecontrolConstants.ControllerToProtocolToNetworkTypeToNetworkComponents.TryGetValue(controllerOption.Value, out var protocolToNetworkTypeToNetworkComponents))
            {
                UserSelectionConfiguratorListHelper.UpdateCount(model, antennaItemsList, 0, _telecontrolConfiguratorFactory);

                UpdateArticleRows(model, antennaItemsList, new List<IEnumerable<string>>());
                return;
            }
            if (!protocolToNetworkTypeToNetworkComponents.TryGetValue(protocolOption.Value, out var networkTypeToNetworkComponents))
            {
                UserSelectionConfiguratorListHelper.UpdateCount(model, antennaItemsList, 0, _telecontrolConfiguratorFactory);

                UpdateArticleRows(model, antennaItemsList, new List<IEnumerable<string>>());
                return;
            }
            if (!networkTypeToNetworkComponents.TryGetValue(networkTypeOption.Value, out var networkComponents))
            {
                UserSelectionConfiguratorListHelper.UpdateCount(model, antennaItemsList, 0, _telecontrolConfiguratorFactory);

                UpdateArticleRows(model, antennaItemsList, new List<IEnumerable<string>>());
                return;
            }

            // This is read only after the primary lookup succeeds, because the redundant
            // components come from the same networkTypeToNetworkComponents level.
            var redundantNetworkTypeOption = TelecontrolConfiguratorStructureHelper.GetNetworkTypeOption(model, "RedundantNetworkType");

            IEnumerable<string> redundantNetworkComponents;
            // For controller S7_1200 with the St7 protocol, no redundant components are offered,
            // whatever redundant network type is selected.
            if (controllerOption.ValueIsEqualTo("S7_1200") && protocolOption.ValueIsEqualTo("TelecontrolConfigurator.Protocol.St7"))
            {
                redundantNetworkComponents = Enumerable.Empty<string>();
            }
            else
            {
                redundantNetworkComponents = GetRedundantNetworkComponents(redundantNetworkTypeOption, networkTypeToNetworkComponents).ToList();
            }

            // The primary set comes first and the redundant set second, so the first row gets the
            // primary components. Example: if the primary set has two entries and the redundant
            // set is empty, the count below is 1 and only the primary set is passed on.
            List<IEnumerable<string>> items = new List<IEnumerable<string>>
            {
                networkComponents,
                redundantNetworkComponents
            };

            // The count is set before the rows are filled, so the ordered rows line up one to one
            // with the non-empty sets passed on the next line.
            UserSelectionConfiguratorListHelper.UpdateCount(model, antennaItemsList, items.Count(item => item.Any()), _telecontrolConfiguratorFactory);

            UpdateArticleRows(model, antennaItemsList, items.Where(item => item.Any()).ToList());
        }
        /// <summary>
        /// Returns the components for the redundant network type from the level already chosen by
        /// controller and protocol. It returns an empty sequence when that type is unset or has no
        /// entry in the table.
        /// </summary>
        private IEnumerable<string> GetRedundantNetworkComponents(UserSelectionConfiguratorOptionalString redundantNetworkType, Dictionary<string, IEnumerable<string>> networkTypeToNetworkComponents)
        {
            if (!redundantNetworkType.HasValue)
            {
                return Enumerable.Empty<string>();
            }

            if (!networkTypeToNetworkComponents.TryGetValue(redundantNetworkType.Value, out var networkComponents))
            {
                return Enumerable.Empty<string>();
            }

            return networkComponents;
        }

        /// <summary>
        /// Walks the rows in their order and gives row i the values of items[i]. An empty entry
        /// leaves that row's Component option untouched.
        /// </summary>
        private void UpdateArticleRows(IGraph model, UserSelectionConfiguratorList antennaCableList, List<IEnumerable<string>> items)
        {
            var antennaCables = UserSelectionConfiguratorListHelper.GetOrderedChildren(model, antennaCableList).ToList();

            for (int i = 0; i < antennaCables.Count; i++)
            {
                var antennaCableValues = items[i];

                if (antennaCableValues.Any())
                {
                    var antennaCable = antennaCables[i];

                    var option = TelecontrolConfiguratorStructureHelper.GetAntennaItemOption(model, antennaCable, "Component");
                    SetAvailableValuesAndTrySelectValue(option, antennaCableValues);
                }
            }
        }
    }
}
