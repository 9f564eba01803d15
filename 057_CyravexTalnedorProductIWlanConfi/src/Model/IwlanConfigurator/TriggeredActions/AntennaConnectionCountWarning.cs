/*
 * Shows or hides a warning when the antennas assigned to any one interface need more antenna
 * connections than the selected device offers per radio card. It walks from the device page to the
 * selected device, then to its interface list. For each interface it sums the connections used by
 * its antennas and compares the sum with the device's per-card limit. It writes the result into
 * the shared warning option. Without a selected device, the warning is cleared.
 */
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions
{
    internal class AntennaConnectionCountWarning : IwlanTriggeredActionBase
    {
        public AntennaConnectionCountWarning(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) : base(serviceWrapper, modelInitializer)
        {
        }

        /// <summary>
        /// Names of the options whose changes this action reacts to: choosing an antenna or
        /// changing a count.
        /// </summary>
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "Antenna";
                yield return "Count";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            UserSelectionConfiguratorComposition page = IwlanStructureHelper.GetDevicePage(model);
            UserSelectionConfiguratorComposition deviceComposition = IwlanStructureHelper.GetDeviceComposition(model, page);
            UserSelectionConfiguratorOptionalString deviceOption = IwlanStructureHelper.GetDeviceOption(model, deviceComposition);

            // With no device there is no limit to check, so the warning is hidden rather than left
            // in its previous state.
            if (!deviceOption.HasValue)
            {
                SetWarningVisibility(model, false);
                return;
            }

            UserSelectionConfiguratorList interfaceList = IwlanStructureHelper.GetInterfaceList(model, deviceOption);
            List<UserSelectionConfiguratorListElement> interfaceElements = UserSelectionConfiguratorListHelper.GetOrderedChildren(model, interfaceList).ToList();
            // The limit per card is total connections divided by radio cards using integer
            // division, with 0 cards treated as 1; for example 5 connections and 2 cards give 2,
            // and 4 connections and 0 cards give 4.
            var maxInterfaceCountInt = ServiceWrapper.ProductService.GetArticlePropertyValue(deviceOption.Value, "AntennaConnectionsCount").AsInt();
            var radioCardsCount = ServiceWrapper.ProductService.GetArticlePropertyValue(deviceOption.Value, "RadioCardsCount").AsInt();
            var maxInterfaceCountPerCard = maxInterfaceCountInt / (radioCardsCount == 0 ? 1: radioCardsCount); 

            int currentInterfaceCount = 0;
            bool hasWarning = false;

            foreach (UserSelectionConfiguratorListElement interfaceElement in interfaceElements)
            {
                // Stops at the first interface over its limit; without this, a later interface
                // within its limit would overwrite hasWarning with false.
                if (hasWarning)
                {
                    break;
                }

                UserSelectionConfiguratorList antennaList = IwlanStructureHelper.GetAntennaListOption(model, interfaceElement);

                foreach (UserSelectionConfiguratorListElement antennaElement in UserSelectionConfiguratorListHelper.GetOrderedChildren(model, antennaList))
                {
                    UserSelectionConfiguratorOptionalString antennaOption = IwlanStructureHelper.GetAntennaOption(model, antennaElement);

                    // Antenna rows with no article chosen use no connections.
                    if (!antennaOption.HasValue)
                    {
                        continue;
                    }

                    // A direct-connection-only antenna counts as one connection; any other adds
                    // its own AntennaConnectionsCount, so an antenna with 2 connections on a
                    // 2-per-card device already fills it.
                    if (ServiceWrapper.ProductService.GetArticlePropertyValue(antennaOption.Value, "DirectConnectionOnly").AsBool())
                    {
                        currentInterfaceCount++;
                    }
                    else
                    {
                        var currentAntennaConnections = ServiceWrapper.ProductService.GetArticlePropertyValue(antennaOption.Value, "AntennaConnectionsCount").AsInt();
                        currentInterfaceCount += currentAntennaConnections;
                    }
                }

                // Compared per interface, then the running total is reset so each interface is
                // measured on its own.
                hasWarning = currentInterfaceCount > maxInterfaceCountPerCard;
                currentInterfaceCount = 0;
            }

            SetWarningVisibility(model, hasWarning);
        }

        /// <summary>
        /// Value and visibility are always set together, matching how IwlanModelInitializer resets
        /// this warning.
        /// </summary>
        private static void SetWarningVisibility(IGraph model, bool hasWarning)
        {
            UserSelectionConfiguratorOptionalBool warningOption = IwlanStructureHelper.AntennaConnectionCountWarning(model);
            warningOption.Value = hasWarning;
            warningOption.Visible = hasWarning;
        }
    }
}
