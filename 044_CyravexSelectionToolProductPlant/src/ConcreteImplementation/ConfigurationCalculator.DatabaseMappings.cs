/*
 * Holds fixed lookup tables that turn the configurator's dotted selection keys into other names:
 * communication and system keys into short network and device-type names, industrial PC model
 * names into design-type keys, module-type keys into article-group name lists, and module-type
 * keys into signal-count property names. Every table is a static readonly field on one struct, and
 * the static field initializers run in textual order. That order is why tables that reuse the
 * article-group arrays find them already assigned. The key strings are spelled exactly like
 * entries in ConstantLists, and the dictionaries use the default ordinal, case-sensitive string
 * comparison. A key that differs only in case or punctuation is therefore not found.
 */
namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation
{
    using System.Collections.Generic;

    /// <summary>
    /// Has only static members, so an instance of this struct carries no data and every table is
    /// shared across the whole process. readonly fixes each field's reference only; the
    /// dictionaries and arrays behind them can still be changed, and any change would be seen by
    /// every reader.
    /// </summary>
    internal struct DatabaseMappings
    {
        /// <summary>
        /// Maps the two communication keys listed in ConstantLists.System.AvailableCommunication to
        /// network names, for example "PlantConfigurator.System.Profinet" gives "Profinet". An
        /// indexer lookup with any other key throws KeyNotFoundException, while TryGetValue returns
        /// false.
        /// </summary>
        public static readonly IDictionary<string, string> NetworkTypeMapping = new Dictionary<string, string>
                                                                                {
                                                                                    {
                                                                                        "PlantConfigurator.System.Profinet",
                                                                                        "Profinet"
                                                                                        },
                                                                                    {
                                                                                        "PlantConfigurator.System.Profibus",
                                                                                        "Profibus"
                                                                                        }
                                                                                };

        /// <summary>
        /// Maps controller and periphery system keys to device-type names, with seven entries. The
        /// keys NoControl, NoPeriphery and NoPeripheryOutside offered in ConstantLists.System have
        /// no entry here, so an indexer lookup with them throws. Example:
        /// "PlantConfigurator.System.ET200SP" gives "ET200_SP".
        /// </summary>
        public static readonly IDictionary<string, string> SystemToDeviceType = new Dictionary<string, string>
                                                                                {
                                                                                    {
                                                                                        "PlantConfigurator.System.S71200",
                                                                                        "S7_1200"
                                                                                        },
                                                                                    {
                                                                                        "PlantConfigurator.System.S71500",
                                                                                        "S7_1500"
                                                                                        },
                                                                                    {
                                                                                        "PlantConfigurator.System.S71500SoftwareController",
                                                                                        "S7_1500_Software_Controller"
                                                                                        },
                                                                                    {
                                                                                        "PlantConfigurator.System.ET200MP",
                                                                                        "ET200_MP"
                                                                                        },
                                                                                    {
                                                                                        "PlantConfigurator.System.ET200SP",
                                                                                        "ET200_SP"
                                                                                        },
                                                                                    {
                                                                                        "PlantConfigurator.System.ET200AL",
                                                                                        "ET200_AL"
                                                                                        },
                                                                                    {
                                                                                        "PlantConfigurator.System.ET200Pro",
                                                                                        "ET200_PRO"
                                                                                        }
                                                                                };

        /// <summary>
        /// A two-entry subset of SystemToDeviceType with the same values, covering only the S71200
        /// and ET200SP keys. Any other system key is absent here even when it has a device type in
        /// the table above.
        /// </summary>
        public static readonly IDictionary<string, string> SystemToAsiMasterDeviceType = new Dictionary<string, string>
                                                                                         {
                                                                                             {
                                                                                                 "PlantConfigurator.System.S71200",
                                                                                                 "S7_1200"
                                                                                                 },
                                                                                             {
                                                                                                 "PlantConfigurator.System.ET200SP",
                                                                                                 "ET200_SP"
                                                                                                 }
                                                                                         };

        /// <summary>
        /// Runs the other way from the tables above: the key is a plain model name and the value is
        /// a dotted design-type key from ConstantLists.System.AvailableIpcDesignTypes. Nine models
        /// collapse onto three design types (four BoxPc, three PanelPc, two RackPc), so a design
        /// type cannot be mapped back to a single model.
        /// </summary>
        public static readonly IDictionary<string, string> IpcToDeviceType = new Dictionary<string, string>
                                                                             {
                                                                                 { "BoxIpc227E", "PlantConfigurator.CpuIm.IpcDesignTypes.BoxPc" },
                                                                                 { "BoxIpc427D", "PlantConfigurator.CpuIm.IpcDesignTypes.BoxPc" },
                                                                                 { "BoxIpc627D", "PlantConfigurator.CpuIm.IpcDesignTypes.BoxPc" },
                                                                                 { "BoxIpc827D", "PlantConfigurator.CpuIm.IpcDesignTypes.BoxPc" },
                                                                                 { "PanelIpc277E", "PlantConfigurator.CpuIm.IpcDesignTypes.PanelPc" },
                                                                                 { "PanelIpc477D", "PlantConfigurator.CpuIm.IpcDesignTypes.PanelPc" },
                                                                                 { "PanelIpc677D", "PlantConfigurator.CpuIm.IpcDesignTypes.PanelPc" },
                                                                                 { "RackIpc647D", "PlantConfigurator.CpuIm.IpcDesignTypes.RackPc" },
                                                                                 { "RackIpc847D", "PlantConfigurator.CpuIm.IpcDesignTypes.RackPc" }
                                                                             };

        /// <summary>
        /// Each article-group list is typed as IEnumerable&lt;string&gt; but backed by an array.
        /// ModuleTypeToArticleGroups reuses these lists by reference, so they must stay declared
        /// above it. Otherwise that dictionary's initializer would read them before assignment and
        /// store null.
        /// </summary>
        public static readonly IEnumerable<string> DigitalOutputArticleGroups = new[] { "DigitalOutput", "DigitalOutputRelay" };

        public static readonly IEnumerable<string> DigitalInputOutputArticleGroups = new[] { "DigitalInputOutput" };

        public static readonly IEnumerable<string> DigitalInputArticleGroups = new[] { "DigitalInput" };

        public static readonly IEnumerable<string> AnalogInputArticleGroups = new[] { "AnalogInput" };

        public static readonly IEnumerable<string> AnalogOutputArticleGroups = new[] { "AnalogOutput" };

        public static readonly IEnumerable<string> AnalogInputOutputArticleGroups = new[] { "AnalogInputOutput" };

        public static readonly IEnumerable<string> TechnologyArticleGroups = new[] { "TechnologyModule" };

        /// <summary>
        /// Includes "Rfid", which is also the only entry of RfidArticleGroups. A Communication
        /// lookup therefore yields the Rfid group as well as CommunicationModule and
        /// CommunicationProcessor.
        /// </summary>
        public static readonly IEnumerable<string> CommunicationArticleGroups = new[]
                                                                                {
                                                                                    "CommunicationModule",
                                                                                    "CommunicationProcessor",
                                                                                    "Rfid"
                                                                                };

        public static readonly IEnumerable<string> RfidArticleGroups = new[] { "Rfid" };

        /// <summary>
        /// Three valve terminal groups: the plain one and two variants distinguished by their
        /// suffix.
        /// </summary>
        public static readonly IEnumerable<string> ValveTerminalArticleGroups = new[]
                                                                                {
                                                                                    "ValveTerminal",
                                                                                    "ValveTerminalCpv10",
                                                                                    "ValveTerminalCpv14"
                                                                                };

        /// <summary>
        /// Both starter variants belong to the MotorStarter module type in
        /// ModuleTypeToArticleGroups.
        /// </summary>
        public static readonly IEnumerable<string> MotorStarterArticleGroups = new[]
                                                                               {
                                                                                   "MotorStarter",
                                                                                   "ElectronicMotorStarter"
                                                                               };

        public static readonly IEnumerable<string> FrequencyConverterArticleGroups = new[] { "FrequencyConverter", "FrequencyConverterFailsafe" };

        /// <summary>
        /// Maps each module-type key to its list of article-group names, with 14 entries.
        /// FailsafeDigitalInput and FailsafeDigitalOutput reuse the same array instances as
        /// DigitalInput and DigitalOutput, so they resolve to identical groups. Example:
        /// "PlantConfigurator.ModuleTypes.DigitalOutput" gives { "DigitalOutput",
        /// "DigitalOutputRelay" }, and the Communication key gives three groups including "Rfid".
        /// </summary>
        public static readonly IDictionary<string, IEnumerable<string>> ModuleTypeToArticleGroups = new Dictionary<string, IEnumerable<string>>
                                                                                                     {
                                                                                                         { "PlantConfigurator.ModuleTypes.DigitalInput", DigitalInputArticleGroups },
                                                                                                         { "PlantConfigurator.ModuleTypes.DigitalOutput", DigitalOutputArticleGroups },
                                                                                                         {
                                                                                                             "PlantConfigurator.ModuleTypes.DigitalInputOutput",
                                                                                                             DigitalInputOutputArticleGroups
                                                                                                             },
                                                                                                         { "PlantConfigurator.ModuleTypes.AnalogInput", AnalogInputArticleGroups },
                                                                                                         { "PlantConfigurator.ModuleTypes.AnalogOutput", AnalogOutputArticleGroups },
                                                                                                         { "PlantConfigurator.ModuleTypes.AnalogInputOutput", AnalogInputOutputArticleGroups },
                                                                                                         { "PlantConfigurator.ModuleTypes.FailsafeDigitalInput", DigitalInputArticleGroups },
                                                                                                         { "PlantConfigurator.ModuleTypes.FailsafeDigitalOutput", DigitalOutputArticleGroups },
                                                                                                         { "PlantConfigurator.ModuleTypes.Technology", TechnologyArticleGroups },
                                                                                                         { "PlantConfigurator.ModuleTypes.Communication", CommunicationArticleGroups },
                                                                                                         { "PlantConfigurator.ModuleTypes.ValveTerminal", ValveTerminalArticleGroups },
                                                                                                         { "PlantConfigurator.ModuleTypes.MotorStarter", MotorStarterArticleGroups },
                                                                                                         { "PlantConfigurator.ModuleTypes.FrequencyConverter", FrequencyConverterArticleGroups },
                                                                                                         { "PlantConfigurator.ModuleTypes.Rfid", RfidArticleGroups }
                                                                                                     };

        /// <summary>
        /// The six signal-count property names. Every value in the four signal-count mappings below
        /// is one of these names, so a rename has to be made consistently in both places.
        /// </summary>
        public static readonly IEnumerable<string> SignalCountProperties = new[]
                                                                           {
                                                                               "DigitalInputCount",
                                                                               "DigitalOutputCount",
                                                                               "AnalogInputCount",
                                                                               "AnalogOutputCount",
                                                                               "MixedDigitalSignalCount",
                                                                               "MixedAnalogSignalCount"
                                                                           };

        /// <summary>
        /// Covers only the four single-direction signal types. The mixed types DigitalInputOutput
        /// and AnalogInputOutput have no entry, and neither do failsafe, technology or other module
        /// types. Example: AnalogOutput gives "AnalogOutputCount".
        /// </summary>
        public static readonly Dictionary<string, string> ModuleTypeSignalCountPropertyMapping = new Dictionary<string, string>
                                                                                                 {
                                                                                                     { "PlantConfigurator.ModuleTypes.DigitalInput", "DigitalInputCount" },
                                                                                                     { "PlantConfigurator.ModuleTypes.DigitalOutput", "DigitalOutputCount" },
                                                                                                     { "PlantConfigurator.ModuleTypes.AnalogInput", "AnalogInputCount" },
                                                                                                     { "PlantConfigurator.ModuleTypes.AnalogOutput", "AnalogOutputCount" }
                                                                                                 };

        /// <summary>
        /// Groups the six signal module types by family rather than direction: the three digital
        /// keys give "MixedDigitalSignalCount" and the three analog keys give
        /// "MixedAnalogSignalCount". A single-direction type appears both here and in
        /// ModuleTypeSignalCountPropertyMapping. For example, DigitalInput gives DigitalInputCount
        /// there and MixedDigitalSignalCount here.
        /// </summary>
        public static readonly Dictionary<string, string> ModuleTypeMixedSignalCountPropertyMapping = new Dictionary<string, string>
                                                                                                      {
                                                                                                          {
                                                                                                              "PlantConfigurator.ModuleTypes.DigitalInput",
                                                                                                              "MixedDigitalSignalCount"
                                                                                                              },
                                                                                                          {
                                                                                                              "PlantConfigurator.ModuleTypes.DigitalOutput",
                                                                                                              "MixedDigitalSignalCount"
                                                                                                              },
                                                                                                          { "PlantConfigurator.ModuleTypes.DigitalInputOutput", "MixedDigitalSignalCount" },
                                                                                                          {
                                                                                                              "PlantConfigurator.ModuleTypes.AnalogInput",
                                                                                                              "MixedAnalogSignalCount"
                                                                                                              },
                                                                                                          {
                                                                                                              "PlantConfigurator.ModuleTypes.AnalogOutput",
                                                                                                              "MixedAnalogSignalCount"
                                                                                                              },
                                                                                                          { "PlantConfigurator.ModuleTypes.AnalogInputOutput", "MixedAnalogSignalCount" }
                                                                                                      };

        /// <summary>
        /// Holds only the two mixed module types, each mapped to its input-side count property.
        /// Together with the output map below and the mixed map above, each mixed type gets three
        /// names. For example, DigitalInputOutput gives DigitalInputCount here, DigitalOutputCount
        /// below and MixedDigitalSignalCount above.
        /// </summary>
        public static readonly Dictionary<string, string> MixedModuleTypeInputCountPropertyMapping =
            new Dictionary<string, string> { { "PlantConfigurator.ModuleTypes.DigitalInputOutput", "DigitalInputCount" }, { "PlantConfigurator.ModuleTypes.AnalogInputOutput", "AnalogInputCount" } };

        /// <summary>
        /// Has the same two keys as the input map above, each mapped to its output-side count
        /// property, for example AnalogInputOutput gives AnalogOutputCount.
        /// </summary>
        public static readonly Dictionary<string, string> MixedModuleTypeOutputCountPropertyMapping =
            new Dictionary<string, string> { { "PlantConfigurator.ModuleTypes.DigitalInputOutput", "DigitalOutputCount" }, { "PlantConfigurator.ModuleTypes.AnalogInputOutput", "AnalogOutputCount" } };

        /// <summary>
        /// Keys are the front-plug choices from ConstantLists.Modules.FrontPlugs, including the
        /// hyphen in "Push-In". A value spelled differently, such as "PushIn", has no entry.
        /// </summary>
        public static readonly Dictionary<string, string> FrontPlugArticleGroupMapping = new Dictionary<string, string>
                                                                                         {
                                                                                             {
                                                                                                 "ScrewContacts",
                                                                                                 "FrontConnectorScrewContacts"
                                                                                                 },
                                                                                             {
                                                                                                 "Push-In",
                                                                                                 "FrontConnectorPushIn"
                                                                                                 }
                                                                                         };
    }
}
