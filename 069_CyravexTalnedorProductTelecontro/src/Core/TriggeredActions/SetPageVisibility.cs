/*
 * Decides whether the "NetworkComponents" page is shown. Execute collects the page, the rows of
 * the network component antenna items list, the "NetworkType" option and the rows of the antenna
 * cable list. It then asks CheckIfCommunicationProcessors whether any cable row offers a
 * communication processor article. If the network type is IP wireless communication and such a
 * processor is offered, visibility is decided from the selected component's
 * "CommunicationProcessorWireless" article property. Otherwise the page is shown when any antenna
 * item, TIM or teleservice option has values to choose from. Visibility is the only thing this
 * action writes.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.TelecontrolConfigurator.Helpers;
using Cyravex.Graph;

namespace Cyravex.Talnedor.Product.TelecontrolConfigurator.Core.TriggeredActions
{
    internal class SetPageVisibility : TelecontrolConfiguratorTriggeredAction
    {
        #region  Constructors

        public SetPageVisibility(ServiceWrapper serviceWrapper)
            : base(serviceWrapper)
        {
        }

        #endregion  Constructors

        #region Overrides of UserSelectionConfiguratorTriggeredAction<IGraph>

        /// <summary>
        /// Yielded lazily, so each enumeration produces the same six option names in this order.
        /// </summary>
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "System";
                yield return "Controller";
                yield return "Protocol";
                yield return "NetworkType";
                yield return "RedundantNetworkType";
                yield return "Component";
            }
        }

        /// <summary>
        /// Looks at the available values of each row's "Component" option, not at its selected
        /// value. It returns true at the first row offering an article that the product service
        /// places in the "CommunicationProcessor" group.
        /// </summary>
        private bool CheckIfCommunicationProcessors(IEnumerable<UserSelectionConfiguratorListElement> communicationProcessorsListElements, IGraph model)
        {
            // An empty row sequence gives false straight away, the same answer the loop would give
            // after zero passes.
            if (!communicationProcessorsListElements.Any())
            {
                return false;
            }

            foreach (UserSelectionConfiguratorListElement el in communicationProcessorsListElements)
            {
                UserSelectionConfiguratorOptionalString communicationProcessorOption = TelecontrolConfiguratorStructureHelper.GetAntennaItemOption(
                    model,
                    el,
                    "Component");

                // Any stops at the first matching article number. A row whose option offers no
                // values adds nothing.
                if (communicationProcessorOption.AvailableValues.Any((mlfb) => ServiceWrapper.ProductService.IsMemberOfArticleGroup(mlfb, "CommunicationProcessor")))
                {
                    return true;
                }
            }

            return false;
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            UserSelectionConfiguratorComposition networkComponentPage = TelecontrolConfiguratorStructureHelper.GetPage(
                model,
                "NetworkComponents");

            // Rows of the network component antenna items list. Only the else branch reads them.
            UserSelectionConfiguratorList systemAntennaItemsList = TelecontrolConfiguratorStructureHelper.GetNetworkComponentAntennaItemsList(model);

            IEnumerable<UserSelectionConfiguratorListElement> systemAntennaItemsListRows = UserSelectionConfiguratorListHelper.GetOrderedChildren(model, systemAntennaItemsList);

            // Read by the key "NetworkType". Its value selects between the two ways of deciding
            // visibility below.
            UserSelectionConfiguratorOptionalString networkTypeOption = TelecontrolConfiguratorStructureHelper.GetNetworkTypeOption(model, "NetworkType");

            UserSelectionConfiguratorList antennaCableList = TelecontrolConfiguratorStructureHelper.GetAntennaCableListOption(model);

            // The antenna cable rows feed both the processor check and the loop in the wireless
            // branch.
            IEnumerable<UserSelectionConfiguratorListElement> items = UserSelectionConfiguratorListHelper.GetOrderedChildren(model, antennaCableList);

            // Computed once before branching, because the condition below needs it and the else
            // branch does not.
            bool communicationProcessorsAreSelected = CheckIfCommunicationProcessors(items, model);

            // Both parts must hold: a network type that is set and equal to the IP wireless key,
            // and at least one cable row offering a communication processor. If either fails, the
            // else branch decides.
            if ((networkTypeOption.HasValue && networkTypeOption.ValueIsEqualTo("TelecontrolConfigurator.NetworkType.IpWirelessCommunication")) && communicationProcessorsAreSelected)
            {
                foreach (UserSelectionConfiguratorListElement element in items)
                {
                    UserSelectionConfiguratorOptionalString optionalStringOption = TelecontrolConfiguratorStructureHelper.GetAntennaItemOption(
                        model,
                        element,
                        "Component");

                    // Visible is true only when the row has a selected component and that article
                    // has no "CommunicationProcessorWireless" property value. A row with nothing
                    // selected gives false.
                    networkComponentPage.Visible =
                        optionalStringOption.HasValue &&
                        ServiceWrapper.ProductService.GetArticlePropertyValue(optionalStringOption.Value, "CommunicationProcessorWireless").IsNull;
                }
            }
            else
            {
                // Any stops at the first antenna item row whose "Component" option offers at least
                // one value. With no rows the result is false.
                bool antennaPropertiesAreConfigurable = systemAntennaItemsListRows.Any((element) =>
                {
                    UserSelectionConfiguratorOptionalString optionalStringOption = TelecontrolConfiguratorStructureHelper.GetAntennaItemOption(
                        model,
                        element,
                        "Component");

                    return optionalStringOption.AvailableValues.Any();
                });

                UserSelectionConfiguratorOptionalString timOption = TelecontrolConfiguratorStructureHelper.GetTimOption(model);

                UserSelectionConfiguratorOptionalString teleserviceOption = TelecontrolConfiguratorStructureHelper.GetTeleserviceOption(model);

                // Example: no antenna item offers values, TIM offers none, teleservice offers two,
                // so the page is shown. All three empty hides it.
                networkComponentPage.Visible = antennaPropertiesAreConfigurable || timOption.AvailableValues.Any() || teleserviceOption.AvailableValues.Any();
            }
        }
        #endregion  Overrides of UserSelectionConfiguratorTriggeredAction<IGraph>
    }
}
