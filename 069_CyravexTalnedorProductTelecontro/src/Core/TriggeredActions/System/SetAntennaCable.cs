/*
 * Sizes the antenna cable list and fills each row's "Component" choices with communication
 * processor article numbers. Execute reads controller, network type and protocol and derives the
 * processor list with GetCommunicationProcessors. It then resizes the list to zero rows when that
 * list is empty, or to one row otherwise, through UpdateCount with the injected factory as element
 * initializer. UpdateArticleRows then gives every row found in the list the same available values.
 * Only an S7_1200 controller with IP wireless communication yields any processors.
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
    internal class SetAntennaCable : TelecontrolConfiguratorTriggeredAction
    {
        /// <summary>
        /// Passed to UpdateCount as listElementInitializer whenever the list count is updated.
        /// </summary>
        private readonly TelecontrolConfiguratorFactory _telecontrolConfiguratorFactory;

        #region  Constructors

        public SetAntennaCable(ServiceWrapper serviceWrapper, TelecontrolConfiguratorFactory telecontrolConfiguratorFactory)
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
                yield return "Controller";
                yield return "Protocol";
                yield return "NetworkType";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            UserSelectionConfiguratorList antennaCableList = TelecontrolConfiguratorStructureHelper.GetAntennaCableListOption(model);

            UserSelectionConfiguratorOptionalString controllerOption = TelecontrolConfiguratorStructureHelper.GetControllerOption(model);

            UserSelectionConfiguratorOptionalString networkTypeOption = TelecontrolConfiguratorStructureHelper.GetNetworkTypeOption(
                model,
                "NetworkType");

            UserSelectionConfiguratorOptionalString protocolOption = TelecontrolConfiguratorStructureHelper.GetNetworkTypeOption(
                model,
                "Protocol");

            // ToList materializes the sequence once, so Any and the IReadOnlyList parameter of
            // UpdateArticleRows share the same list.
            var communicationProcessors = GetCommunicationProcessors(controllerOption, networkTypeOption, protocolOption).ToList();

            if (!communicationProcessors.Any())
            {
                // Count 0 when no processor applies. UpdateArticleRows is still called, so any
                // rows present receive the empty list.
                UserSelectionConfiguratorListHelper.UpdateCount(model, antennaCableList, count: 0, listElementInitializer: _telecontrolConfiguratorFactory);
                UpdateArticleRows(model, antennaCableList, communicationProcessors);
            }
            else
            {
                // Exactly one cable row is kept however many processors are returned. That row
                // offers all of them as choices.
                UserSelectionConfiguratorListHelper.UpdateCount(model, antennaCableList, count: 1, listElementInitializer: _telecontrolConfiguratorFactory);
                UpdateArticleRows(model, antennaCableList, communicationProcessors);
            }
        }

        /// <summary>
        /// The guards run in order and any failed one returns an empty sequence. Example: S7_1200,
        /// IP wireless and TelecontrolBasic give S71200Constants.CommunicationProcessors. The same
        /// with St7 gives the single article literal. Any other protocol, controller or network
        /// type, or any unset value, gives nothing.
        /// </summary>
        private static IEnumerable<string> GetCommunicationProcessors(
            UserSelectionConfiguratorOptionalString controllerOption,
            UserSelectionConfiguratorOptionalString networkType,
            UserSelectionConfiguratorOptionalString protocolType)
        {
            if (!controllerOption.HasValue || !networkType.HasValue || !protocolType.HasValue)
            {
                return Enumerable.Empty<string>();
            }

            if (!controllerOption.ValueIsEqualTo("S7_1200"))
            {
                return Enumerable.Empty<string>();
            }

            if (!networkType.ValueIsEqualTo("TelecontrolConfigurator.NetworkType.IpWirelessCommunication"))
            {
                return Enumerable.Empty<string>();
            }

            if (protocolType.ValueIsEqualTo("TelecontrolConfigurator.Protocol.TelecontrolBasic"))
            {
                return S71200Constants.CommunicationProcessors;
            }

            if (protocolType.ValueIsEqualTo("TelecontrolConfigurator.Protocol.St7"))
            {
                return new[] { "6GK7243-8RX30-0XE0" };
            }

            return Enumerable.Empty<string>();
        }

        /// <summary>
        /// Every row gets the same items list on its "Component" option. How a current selection is
        /// kept or dropped is left to SetAvailableValuesAndTrySelectValue.
        /// </summary>
        private void UpdateArticleRows(IGraph model, UserSelectionConfiguratorList antennaCableList, IReadOnlyList<string> items)
        {
            IEnumerable<UserSelectionConfiguratorListElement> rows = UserSelectionConfiguratorListHelper.GetOrderedChildren(model, antennaCableList);
            var listOfRows = rows.ToList();

            for (int i = 0; i < listOfRows.Count; i++)
            {
                UserSelectionConfiguratorOptionalString antennaItemOption = TelecontrolConfiguratorStructureHelper.GetAntennaItemOption(
                    model,
                    listOfRows[i],
                    "Component");

                SetAvailableValuesAndTrySelectValue(antennaItemOption, items);
            }
        }

        #endregion  Overrides of UserSelectionConfiguratorTriggeredAction<IGraph>
    }
}
