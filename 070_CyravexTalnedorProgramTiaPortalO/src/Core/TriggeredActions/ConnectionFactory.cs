/*
 * Describes the seven sections of the accessory page. Each pairs the section's flag name and a
 * device type string with connectors that tie an option name to the inspector that reads it.
 * ResultCalculator enumerates these sections on each run, skips those whose flag is off and keys
 * the gathered selections by device type.
 */
using System.Collections.Generic;
using Cyravex.Talnedor.Program.TiaPortalOpenness.Core.TriggeredActions.AccessoryDisplayInspectors;
using AccessoryPage = Cyravex.Talnedor.Program.TiaPortalOpenness.Core.StructureNames.ImportConfigurator.AccessoryPage;

namespace Cyravex.Talnedor.Program.TiaPortalOpenness.Core.TriggeredActions
{
    /// <summary>
    /// The sections of the accessory page: for each device type the section's flag and the accessory
    /// options shown in it.
    /// </summary>
    internal class ConnectionFactory
    {
        /// <summary>
        /// One inspector of each kind, shared by every connector this instance creates.
        /// </summary>
        private readonly VisibilityInspector _text;
        private readonly VisibilityInspector _yesNo;

        public ConnectionFactory(ServiceWrapper serviceWrapper)
        {
            _text = new TextOptionInspector(serviceWrapper);
            _yesNo = new YesNoOptionInspector(serviceWrapper);
        }

        private AccessoryVisibilityInspectorConnector Text(string optionName)
        {
            return new AccessoryVisibilityInspectorConnector(optionName, _text);
        }

        /// <summary>
        /// A new iterator on each call; the device type strings become keys of the selection map,
        /// and ResultCalculator matches "ET200_SP" literally.
        /// </summary>
        public IEnumerable<AccessoryPageConnection> GetConnections()
        {
            // Every text option listed here must have a name ending in a key of ResultCalculator's
            // AccessoryTypes, or that calculation fails.
            yield return new AccessoryPageConnection(AccessoryPage.S71500Accessory.SectionName, "S7_1500",
                new[] { Text(AccessoryPage.S71500Accessory.MemoryCardMlfbOption), Text(AccessoryPage.S71500Accessory.FrontPlugOption) });
            yield return new AccessoryPageConnection(AccessoryPage.S7300Accessory.SectionName, "S7_300",
                new[] { Text(AccessoryPage.S7300Accessory.MemoryCardMlfbOption), Text(AccessoryPage.S7300Accessory.FrontPlugOption) });
            yield return new AccessoryPageConnection(AccessoryPage.S7400Accessory.SectionName, "S7_400",
                new[] { Text(AccessoryPage.S7400Accessory.MemoryCardMlfbOption), Text(AccessoryPage.S7400Accessory.FrontPlugOption) });
            // Its third connector reads the base-units flag with the yes/no inspector;
            // ResultCalculator skips it in the accessory loop and reads the base units through
            // AddBaseUnitSelections instead.
            yield return new AccessoryPageConnection(AccessoryPage.Et200SpAccessory.SectionName, "ET200_SP",
                new[]
                {
                    Text(AccessoryPage.Et200SpAccessory.MemoryCardMlfbOption), Text(AccessoryPage.Et200SpAccessory.BusAdapterOption),
                    new AccessoryVisibilityInspectorConnector(AccessoryPage.Et200SpAccessory.BaseUnitsOptionsVisibility, _yesNo)
                });
            yield return new AccessoryPageConnection(AccessoryPage.Et200MpAccessory.SectionName, "ET200_MP",
                new[] { Text(AccessoryPage.Et200MpAccessory.FrontPlugOption) });
            yield return new AccessoryPageConnection(AccessoryPage.Et200SAccessory.SectionName, "ET200_S",
                new[] { Text(AccessoryPage.Et200SAccessory.TerminalModuleOption) });
            yield return new AccessoryPageConnection(AccessoryPage.Et200IspAccessory.SectionName, "ET200_ISP",
                new[] { Text(AccessoryPage.Et200IspAccessory.PowerSupplyOption), Text(AccessoryPage.Et200IspAccessory.TerminalModuleOption) });
        }
    }
}
