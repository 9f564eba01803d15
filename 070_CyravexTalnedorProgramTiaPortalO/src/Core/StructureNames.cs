/*
 * Defines underscore-joined names for the import configurator's pages and for the accessory
 * options on the accessory page, nested by page and device family. Each accessory family builds a
 * private Prefix from the page Name, its SectionName and the word Accessory, and each option name
 * in that family appends its own word to that prefix. Every value is a compile-time constant, so
 * any of them can serve as a switch label or an attribute argument.
 */
namespace Cyravex.Talnedor.Program.TiaPortalOpenness.Core
{
    internal struct StructureNames
    {
        public struct ImportConfigurator
        {
            /// <summary>
            /// RootName is not part of any page or option name below; the page names start directly
            /// with their own Name.
            /// </summary>
            public const string RootName = "ImportConfigurator";

            public struct AccessoryPage
            {
                public const string Name = "AccessoryPage";

                public struct Et200IspAccessory
                {
                    /// <summary>
                    /// Name here resolves to AccessoryPage.Name through the enclosing struct, so
                    /// the prefix is AccessoryPage_ET200ISPAccessory_ and PowerSupplyOption becomes
                    /// AccessoryPage_ET200ISPAccessory_PowerSupplyOption.
                    /// </summary>
                    private const string Prefix = Name + "_" + SectionName + "Accessory_";

                    public const string SectionName = "ET200ISP";

                    public const string PowerSupplyOption = Prefix + "PowerSupplyOption";

                    public const string TerminalModuleOption = Prefix + "TerminalModuleOption";
                }

                public struct Et200MpAccessory
                {
                    public const string SectionName = "ET200MP";

                    public const string FrontPlugOption = Prefix + "FrontPlugOption";

                    /// <summary>
                    /// Declared after the constant that uses it. C# evaluates constants in
                    /// dependency order, not in textual order, and only forbids circular
                    /// references, so this placement is valid.
                    /// </summary>
                    private const string Prefix = Name + "_" + SectionName + "Accessory_";
                }

                public struct Et200SAccessory
                {
                    public const string SectionName = "ET200S";

                    public const string TerminalModuleOption = Prefix + "TerminalModuleOption";

                    private const string Prefix = Name + "_" + SectionName + "Accessory_";
                }

                public struct Et200SpAccessory
                {
                    public const string SectionName = "ET200SP";

                    public const string MemoryCardMlfbOption = Prefix + "MemoryCardMlfbOption";

                    public const string BusAdapterOption = Prefix + "BusAdapterOption";

                    public const string BaseUnitsOptions = Prefix + "BaseUnitsOption";

                    /// <summary>
                    /// Appending sVisibility to BaseUnitsOptions gives
                    /// AccessoryPage_ET200SPAccessory_BaseUnitsOptionsVisibility, which differs
                    /// from BaseUnitsOptions only by the extra letters.
                    /// </summary>
                    public const string BaseUnitsOptionsVisibility = BaseUnitsOptions + "sVisibility";

                    private const string Prefix = Name + "_" + SectionName + "Accessory_";

                    public struct BaseUnitsOption
                    {
                        /// <summary>
                        /// Extends the family prefix by one more level, so LoadGroupOption resolves
                        /// to AccessoryPage_ET200SPAccessory_BaseUnitsOption_LoadGroupOption.
                        /// </summary>
                        private const string Praefix = BaseUnitsOptions + "_";

                        public const string LoadGroupOption = Praefix + "LoadGroupOption";

                        public const string DiConnectionOption = Praefix + "DIConnectionOption";

                        public const string DqConnectionOption = Praefix + "DQConnectionOption";

                        public const string AiConnectionOption = Praefix + "AIConnectionOption";

                        public const string AqConnectionOption = Praefix + "AQConnectionOption";

                        public const string TemperatureCompensation = Praefix + "TemperatureCompensation";
                    }
                }

                public struct S71500Accessory
                {
                    /// <summary>
                    /// The S7 families follow the same pattern: MemoryCardMlfbOption here resolves
                    /// to AccessoryPage_S71500Accessory_MemoryCardMlfbOption.
                    /// </summary>
                    public const string SectionName = "S71500";

                    public const string MemoryCardMlfbOption = Prefix + "MemoryCardMlfbOption";

                    public const string FrontPlugOption = Prefix + "FrontPlugOption";

                    private const string Prefix = Name + "_" + SectionName + "Accessory_";
                }

                public struct S7300Accessory
                {
                    public const string SectionName = "S7300";

                    public const string MemoryCardMlfbOption = Prefix + "MemoryCardMlfbOption";

                    public const string FrontPlugOption = Prefix + "FrontPlugOption";

                    private const string Prefix = Name + "_" + SectionName + "Accessory_";
                }

                public struct S7400Accessory
                {
                    public const string SectionName = "S7400";

                    public const string MemoryCardMlfbOption = Prefix + "MemoryCardMlfbOption";

                    public const string FrontPlugOption = Prefix + "FrontPlugOption";

                    private const string Prefix = Name + "_" + SectionName + "Accessory_";
                }
            }

            public struct ConflictPage
            {
                public const string Name = "ConflictPage";

                /// <summary>
                /// Unlike the accessory option names, this name has no page prefix and is the bare
                /// word.
                /// </summary>
                public const string ConflictRepairOption = "ConflictRepairOption";
            }

            public struct MlfbConvertPage
            {
                public const string Name = "MlfbConvertPage";
            }

            public struct ResultPage
            {
                public const string Name = "ResultPage";
            }

            public struct UnknownDevicesPage
            {
                public const string Name = "UnknownDevicesPage";
            }
        }
    }
}
