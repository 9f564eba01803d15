/*
 * Looks up the pages, the base-units composition and the named yes/no and text options of the
 * import configurator model. Every lookup goes through UserSelectionStructureHelper with a page
 * name from StructureNames, so an option is found only on the page it is asked on.
 * ResultCalculator, the inspectors and BaseUnitValues start their lookups here.
 */
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Names = Cyravex.Talnedor.Program.TiaPortalOpenness.Core.StructureNames.ImportConfigurator;

namespace Cyravex.Talnedor.Program.TiaPortalOpenness.Core
{
    /// <summary>
    /// Finds the pages and options of the import configurator model by the names in StructureNames.
    /// </summary>
    internal static class StructureHelper
    {
        /// <summary>
        /// The accessory page holds the section flags and accessory options, and the base-units
        /// composition is looked up from it.
        /// </summary>
        public static UserSelectionConfiguratorComposition GetAccessoryPage(IGraph model)
        {
            return UserSelectionStructureHelper.GetPage(model, Names.AccessoryPage.Name);
        }

        /// <summary>
        /// The base-unit choices sit in a composition inside the accessory page, so they are read
        /// as its children, not through GetOptionalString.
        /// </summary>
        public static UserSelectionConfiguratorComposition GetBaseUnitsComposition(IGraph model)
        {
            return UserSelectionStructureHelper.GetComposition(model, GetAccessoryPage(model), Names.AccessoryPage.Et200SpAccessory.BaseUnitsOptions);
        }

        /// <summary>
        /// The same option that ConnectionFactory connects to the yes/no inspector for "ET200_SP";
        /// ResultCalculator reads the base-unit choices only when it is true.
        /// </summary>
        public static UserSelectionConfiguratorOptionalBool GetBaseUnitOption(IGraph model)
        {
            return GetOptionalBool(model, Names.AccessoryPage.Et200SpAccessory.BaseUnitsOptionsVisibility);
        }

        /// <summary>
        /// Read from the conflict page, not the accessory page; its Value becomes the import mode
        /// of a successful result.
        /// </summary>
        public static UserSelectionConfiguratorOptionalString GetConflictRepairOption(IGraph model)
        {
            return UserSelectionStructureHelper.GetStringOnPage(model, Names.ConflictPage.Name, Names.ConflictPage.ConflictRepairOption);
        }

        /// <summary>
        /// Each device getter from here on reads one fixed text option of the accessory page
        /// through GetOptionalString; these are the same option names ConnectionFactory lists for
        /// the sections.
        /// </summary>
        public static UserSelectionConfiguratorOptionalString GetEt200IspPowerSupplyOption(IGraph model)
        {
            return GetOptionalString(model, Names.AccessoryPage.Et200IspAccessory.PowerSupplyOption);
        }

        public static UserSelectionConfiguratorOptionalString GetEt200IspTerminalModuleOption(IGraph model)
        {
            return GetOptionalString(model, Names.AccessoryPage.Et200IspAccessory.TerminalModuleOption);
        }

        public static UserSelectionConfiguratorOptionalString GetEt200MpFrontPlugOption(IGraph model)
        {
            return GetOptionalString(model, Names.AccessoryPage.Et200MpAccessory.FrontPlugOption);
        }

        public static UserSelectionConfiguratorOptionalString GetEt200SpBusAdapterOption(IGraph model)
        {
            return GetOptionalString(model, Names.AccessoryPage.Et200SpAccessory.BusAdapterOption);
        }

        public static UserSelectionConfiguratorOptionalString GetEt200SpMemoryCardOption(IGraph model)
        {
            return GetOptionalString(model, Names.AccessoryPage.Et200SpAccessory.MemoryCardMlfbOption);
        }

        public static UserSelectionConfiguratorOptionalString GetEt200STerminalModuleOption(IGraph model)
        {
            return GetOptionalString(model, Names.AccessoryPage.Et200SAccessory.TerminalModuleOption);
        }

        /// <summary>
        /// A yes/no option of the accessory page, such as a section's flag.
        /// </summary>
        public static UserSelectionConfiguratorOptionalBool GetOptionalBool(IGraph model, string optionName)
        {
            // Scoped to the accessory page by its name, so the same option name on another page is
            // not reached.
            return UserSelectionStructureHelper.GetBoolOnPage(model, Names.AccessoryPage.Name, optionName);
        }

        /// <summary>
        /// A text option of the accessory page.
        /// </summary>
        public static UserSelectionConfiguratorOptionalString GetOptionalString(IGraph model, string optionName)
        {
            // TextOptionInspector returns this object for each text accessory; ResultCalculator
            // keeps it only while it is visible and has a value.
            return UserSelectionStructureHelper.GetStringOnPage(model, Names.AccessoryPage.Name, optionName);
        }

        public static UserSelectionConfiguratorOptionalString GetS71500FrontPlugOption(IGraph model)
        {
            return GetOptionalString(model, Names.AccessoryPage.S71500Accessory.FrontPlugOption);
        }

        public static UserSelectionConfiguratorOptionalString GetS71500MemoryCardOption(IGraph model)
        {
            return GetOptionalString(model, Names.AccessoryPage.S71500Accessory.MemoryCardMlfbOption);
        }

        public static UserSelectionConfiguratorOptionalString GetS7300FrontPlugOption(IGraph model)
        {
            return GetOptionalString(model, Names.AccessoryPage.S7300Accessory.FrontPlugOption);
        }

        public static UserSelectionConfiguratorOptionalString GetS7300MemoryCardOption(IGraph model)
        {
            return GetOptionalString(model, Names.AccessoryPage.S7300Accessory.MemoryCardMlfbOption);
        }

        public static UserSelectionConfiguratorOptionalString GetS7400FrontPlugOption(IGraph model)
        {
            return GetOptionalString(model, Names.AccessoryPage.S7400Accessory.FrontPlugOption);
        }

        public static UserSelectionConfiguratorOptionalString GetS7400MemoryCardOption(IGraph model)
        {
            return GetOptionalString(model, Names.AccessoryPage.S7400Accessory.MemoryCardMlfbOption);
        }
    }
}
