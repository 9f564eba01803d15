/*
 * Provides fixed, ordered option lists of dotted keys, grouped into nested structs by topic:
 * modules, operator panels, engineering software and system hardware. Every list is a static
 * readonly string array, so each is one shared instance whose entries keep their declared order.
 * Several lists are subsets or variants of one another; for example, the outside panel placements
 * are the inside ones without Stationary. The module-type, system and front-plug strings here are
 * spelled exactly like the keys of the DatabaseMappings tables.
 */
namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation
{
    using System.Linq;

    /// <summary>
    /// Has only static members. The nested struct named System hides the System namespace for code
    /// written inside ConstantLists, so such code needs global::System to reach framework types.
    /// </summary>
    internal struct ConstantLists
    {
        /// <summary>
        /// A single shared zero-length array for cases that offer no options. It has no elements to
        /// overwrite, so sharing it carries no state between callers.
        /// </summary>
        public static readonly string[] Empty = Enumerable.Empty<string>().ToArray();

        /// <summary>
        /// Holds only the NoProfinetIrtSupport key.
        /// </summary>
        public static readonly string[] AvailableProfinetIrtSupport = { "PlantConfigurator.DecentralModules.NoProfinetIrtSupport" };

        /// <summary>
        /// Module choice lists; the module-type keys here are keys of
        /// DatabaseMappings.ModuleTypeToArticleGroups.
        /// </summary>
        public struct Modules
        {
            /// <summary>
            /// Two-value choice with the No option first.
            /// </summary>
            public static readonly string[] AuxOptions =
            {
                "PlantConfigurator.Aux.No",
                "PlantConfigurator.Aux.Yes"
            };

            /// <summary>
            /// Communication first, then Technology. CommunicationOnly below is this list without
            /// Technology.
            /// </summary>
            public static readonly string[] ComTech =
            {
                "PlantConfigurator.ModuleTypes.Communication",
                "PlantConfigurator.ModuleTypes.Technology"
            };

            public static readonly string[] MotorStarter =
            {
                "PlantConfigurator.ModuleTypes.MotorStarter"
            };

            public static readonly string[] CommunicationOnly =
            {
                "PlantConfigurator.ModuleTypes.Communication"
            };

            /// <summary>
            /// Four conductor connection types ordered by wire count, from 1 to 4.
            /// </summary>
            public static readonly string[] ConductorConnectionTypes =
            {
                "PlantConfigurator.ConnectionTypes.ConnectionType1Wire",
                "PlantConfigurator.ConnectionTypes.ConnectionType2Wire",
                "PlantConfigurator.ConnectionTypes.ConnectionType3Wire",
                "PlantConfigurator.ConnectionTypes.ConnectionType4Wire"
            };

            /// <summary>
            /// Holds the two single-direction digital types, not the mixed DigitalInputOutput key,
            /// which SignalModuleTypesEt200Al below does include.
            /// </summary>
            public static readonly string[] DigitalInputOutput =
            {
                "PlantConfigurator.ModuleTypes.DigitalInput",
                "PlantConfigurator.ModuleTypes.DigitalOutput"
            };

            /// <summary>
            /// These strings are the exact keys of DatabaseMappings.FrontPlugArticleGroupMapping,
            /// so editing one here without editing it there leaves that key without a mapping.
            /// </summary>
            public static readonly string[] FrontPlugs =
            {
                "ScrewContacts",
                "Push-In"
            };

            /// <summary>
            /// Four signal types, without AnalogOutput or AnalogInputOutput.
            /// SignalModuleTypesEt200Pro below adds only AnalogOutput.
            /// </summary>
            public static readonly string[] SignalModuleTypesEt200Al =
            {
                "PlantConfigurator.ModuleTypes.DigitalInput",
                "PlantConfigurator.ModuleTypes.DigitalOutput",
                "PlantConfigurator.ModuleTypes.DigitalInputOutput",
                "PlantConfigurator.ModuleTypes.AnalogInput"
            };

            public static readonly string[] SignalModuleTypesEt200Pro =
            {
                "PlantConfigurator.ModuleTypes.DigitalInput",
                "PlantConfigurator.ModuleTypes.DigitalOutput",
                "PlantConfigurator.ModuleTypes.DigitalInputOutput",
                "PlantConfigurator.ModuleTypes.AnalogInput",
                "PlantConfigurator.ModuleTypes.AnalogOutput"
            };

            /// <summary>
            /// Each entry is a key of DatabaseMappings.ModuleTypeToArticleGroups; the Rfid key maps
            /// there to the single "Rfid" group.
            /// </summary>
            public static readonly string[] OtherModuleTypesEt200Pro =
            {
                "PlantConfigurator.ModuleTypes.ValveTerminal",
                "PlantConfigurator.ModuleTypes.FrequencyConverter",
                "PlantConfigurator.ModuleTypes.MotorStarter",
                "PlantConfigurator.ModuleTypes.Rfid"
            };

            /// <summary>
            /// The four single-direction types, exactly the keys of
            /// DatabaseMappings.ModuleTypeSignalCountPropertyMapping.
            /// </summary>
            public static readonly string[] InputOutput =
            {
                "PlantConfigurator.ModuleTypes.DigitalInput",
                "PlantConfigurator.ModuleTypes.DigitalOutput",
                "PlantConfigurator.ModuleTypes.AnalogInput",
                "PlantConfigurator.ModuleTypes.AnalogOutput"
            };

            /// <summary>
            /// The six signal types, including both mixed ones, exactly the keys of
            /// DatabaseMappings.ModuleTypeMixedSignalCountPropertyMapping. Failsafe types are not
            /// listed.
            /// </summary>
            public static readonly string[] AllSignalModuleTypes =
            {
                "PlantConfigurator.ModuleTypes.DigitalInput",
                "PlantConfigurator.ModuleTypes.DigitalOutput",
                "PlantConfigurator.ModuleTypes.DigitalInputOutput",
                "PlantConfigurator.ModuleTypes.AnalogInput",
                "PlantConfigurator.ModuleTypes.AnalogOutput",
                "PlantConfigurator.ModuleTypes.AnalogInputOutput"
            };
        }

        /// <summary>
        /// Operator panel choice lists.
        /// </summary>
        public struct Panels
        {
            public static readonly string[] PanelInputTypes =
            {
                "PlantConfigurator.Panels.TouchPanel",
                "PlantConfigurator.Panels.KeyTouchPanel",
                "PlantConfigurator.Panels.KeyPanel"
            };

            /// <summary>
            /// NoPanel comes first in both placement lists. PanelPlacementsOutside is this list
            /// without Stationary.
            /// </summary>
            public static readonly string[] PanelPlacementsInside =
            {
                "PlantConfigurator.Panels.NoPanel",
                "PlantConfigurator.Panels.Stationary",
                "PlantConfigurator.Panels.Mobile"
            };

            public static readonly string[] PanelPlacementsOutside =
            {
                "PlantConfigurator.Panels.NoPanel",
                "PlantConfigurator.Panels.Mobile"
            };

            public static readonly string[] PanelTypes =
            {
                "PlantConfigurator.Panels.ComfortPanel",
                "PlantConfigurator.Panels.BasicPanel"
            };
        }

        /// <summary>
        /// Engineering software choice lists. The Step7Safety lists begin with PlantConfiguration,
        /// while the others begin with ConfigurationWizard, so their strings never match the other
        /// lists even where the last segments agree.
        /// </summary>
        public struct Software
        {
            /// <summary>
            /// The three source software types. The TIA and V5 types have edition lists below, each
            /// edition has its own version list, and Combo has versions only.
            /// </summary>
            public static readonly string[] AvailableStep7Software =
           {
                "ConfigurationWizard.Software.STEP7V14.UpgradeES.UrsprungsSWTyp.STEP7TIA",
                "ConfigurationWizard.Software.STEP7V14.UpgradeES.UrsprungsSWTyp.STEP7Combo",
                "ConfigurationWizard.Software.STEP7V14.UpgradeES.UrsprungsSWTyp.STEP7V5"
            };

            public static readonly string[] Step7TiaPortalEditions =
            {
                "ConfigurationWizard.Software.STEP7V14.UpgradeES.UrsprungsSWTypSTEP7TIA.STEP7Professional",
                "ConfigurationWizard.Software.STEP7V14.UpgradeES.UrsprungsSWTypSTEP7TIA.STEP7Basic"
            };

            public static readonly string[] Step7V5Editions =
            {
                "ConfigurationWizard.Software.STEP7V14.UpgradeES.UrsprungsSWTypSTEP7V5.STEP7V5Professional",
                "ConfigurationWizard.Software.STEP7V14.UpgradeES.UrsprungsSWTypSTEP7V5.STEP7V5Standard"
            };

            /// <summary>
            /// This is Step7TiaPortalBasicVersions without its V105 entry; both lists start with
            /// V14.
            /// </summary>
            public static readonly string[] Step7TiaPortalProfessionalVersions =
            {
                "ConfigurationWizard.Software.STEP7V14.UpgradeES.UrsprungsSWVersionTIA.V14",
                "ConfigurationWizard.Software.STEP7V14.UpgradeES.UrsprungsSWVersionTIA.V11V13"
            };

            public static readonly string[] Step7TiaPortalBasicVersions =
            {
                "ConfigurationWizard.Software.STEP7V14.UpgradeES.UrsprungsSWVersionTIA.V14",
                "ConfigurationWizard.Software.STEP7V14.UpgradeES.UrsprungsSWVersionTIA.V11V13",
                "ConfigurationWizard.Software.STEP7V14.UpgradeES.UrsprungsSWVersionTIA.V105"
            };

            public static readonly string[] Step7ComboVersions =
            {
                "ConfigurationWizard.Software.STEP7V14.UpgradeES.UrsprungsSWVersionCombo.V142010",
                "ConfigurationWizard.Software.STEP7V14.UpgradeES.UrsprungsSWVersionCombo.V11V132010"
            };

            public static readonly string[] Step7V5ProfessionalVersions =
            {
                "ConfigurationWizard.Software.STEP7V14.UpgradeES.UrsprungsSWVersionV5.20062010",
                "ConfigurationWizard.Software.STEP7V14.UpgradeES.UrsprungsSWVersionV5.LT_2006"
            };

            public static readonly string[] Step7V5StandardVersions =
            {
                "ConfigurationWizard.Software.STEP7V14.UpgradeES.UrsprungsSWVersionV5.V5455",
                "ConfigurationWizard.Software.STEP7V14.UpgradeES.UrsprungsSWVersionV5.LT_V54"
            };

            /// <summary>
            /// New delivery types sit under the NeuES path and upgrade ones under UpgradeES. The
            /// two lists hold different strings even though both end in OSD and DVD.
            /// </summary>
            public static readonly string[] DeliveryTypesNew =
            {
                "ConfigurationWizard.Software.STEP7V14.NeuES.Lieferform.OSD",
                "ConfigurationWizard.Software.STEP7V14.NeuES.Lieferform.DVD"
            };

            public static readonly string[] DeliveryTypesDvdDownload =
            {
                "ConfigurationWizard.Software.STEP7V14.UpgradeES.Lieferform.OSD",
                "ConfigurationWizard.Software.STEP7V14.UpgradeES.Lieferform.DVD"
            };

            /// <summary>
            /// The DVD key from DeliveryTypesDvdDownload alone, without the OSD option.
            /// </summary>
            public static readonly string[] DeliveryTypesOnlyDvd =
            {
                "ConfigurationWizard.Software.STEP7V14.UpgradeES.Lieferform.DVD"
            };

            /// <summary>
            /// Union of Step7SafetyTiaVersions and Step7SafetyV5Versions, in that order: the two
            /// TIA entries, then V54.
            /// </summary>
            public static readonly string[] Step7SafetyAllVersions =
            {
                "PlantConfiguration.Software.STEP7V13.SafetyAdvanced.UrsprungsSWSafety.V13",
                "PlantConfiguration.Software.STEP7V13.SafetyAdvanced.UrsprungsSWSafety.V11V12",
                "PlantConfiguration.Software.STEP7V13.SafetyAdvanced.UrsprungsSWSafety.V54"
            };

            public static readonly string[] Step7SafetyV5Versions =
            {
                "PlantConfiguration.Software.STEP7V13.SafetyAdvanced.UrsprungsSWSafety.V54"
            };

            public static readonly string[] Step7SafetyTiaVersions =
            {
                "PlantConfiguration.Software.STEP7V13.SafetyAdvanced.UrsprungsSWSafety.V13",
                "PlantConfiguration.Software.STEP7V13.SafetyAdvanced.UrsprungsSWSafety.V11V12"
            };

            public static readonly string[] Step7SafetyDeliveryTypes =
            {
                "PlantConfiguration.Software.STEP7V13.SafetyAdvanced.Lieferform.OSD",
                "PlantConfiguration.Software.STEP7V13.SafetyAdvanced.Lieferform.DVD"
            };

            /// <summary>
            /// Two source types. WinCcTiaVersions, WinCcTiaEditions, WinCcFlexibleVersions and
            /// WinCcFlexibleEditions below belong to them.
            /// </summary>
            public static readonly string[] AvailableWinCcSoftware =
            {
                "ConfigurationWizard.Software.WinCCV14.ESUpgrade.UrsprungsSWTyp.WinCCTIA",
                "ConfigurationWizard.Software.WinCCV14.ESUpgrade.UrsprungsSWTyp.WinCCflexible"
            };

            public static readonly string[] WinCcFlexibleVersions =
            {
                "ConfigurationWizard.Software.WinCCV14.ESUpgrade.UrsprungsSWWinCCflexibleVersion.2008",
                "ConfigurationWizard.Software.WinCCV14.ESUpgrade.UrsprungsSWWinCCflexibleVersion.LT_2008"
            };

            public static readonly string[] WinCcTiaVersions =
            {
                "ConfigurationWizard.Software.WinCCV14.ESUpgrade.UrsprungsSWWinCCTIAVersion.V14",
                "ConfigurationWizard.Software.WinCCV14.ESUpgrade.UrsprungsSWWinCCTIAVersion.V11V13"
            };

            public static readonly string[] WinCcFlexibleEditions =
            {
                "ConfigurationWizard.Software.WinCCV14.ESUpgrade.UrsprungsSWWinCCflexibleEdition.Compact",
                "ConfigurationWizard.Software.WinCCV14.ESUpgrade.UrsprungsSWWinCCflexibleEdition.Standard",
                "ConfigurationWizard.Software.WinCCV14.ESUpgrade.UrsprungsSWWinCCflexibleEdition.Advanced"
            };

            /// <summary>
            /// Six TIA editions against three flexible ones; the three Professional entries differ
            /// only in their last segment.
            /// </summary>
            public static readonly string[] WinCcTiaEditions =
            {
                "ConfigurationWizard.Software.WinCCV14.ESUpgrade.UrsprungsSWWinCCTIAEdition.Basic",
                "ConfigurationWizard.Software.WinCCV14.ESUpgrade.UrsprungsSWWinCCTIAEdition.Comfort",
                "ConfigurationWizard.Software.WinCCV14.ESUpgrade.UrsprungsSWWinCCTIAEdition.Advanced",
                "ConfigurationWizard.Software.WinCCV14.ESUpgrade.UrsprungsSWWinCCTIAEdition.Professional512",
                "ConfigurationWizard.Software.WinCCV14.ESUpgrade.UrsprungsSWWinCCTIAEdition.Professional4k",
                "ConfigurationWizard.Software.WinCCV14.ESUpgrade.UrsprungsSWWinCCTIAEdition.ProfessionalMax"
            };

            public static readonly string[] WinCcNewDeliveryTypes =
            {
                "ConfigurationWizard.Software.WinCCV14.ESNeu.Lieferform.OSD",
                "ConfigurationWizard.Software.WinCCV14.ESNeu.Lieferform.DVD"
            };

            public static readonly string[] WinCcUpgradeDeliveryTypes =
            {
                "ConfigurationWizard.Software.WinCCV14.ESUpgrade.Lieferform.OSD",
                "ConfigurationWizard.Software.WinCCV14.ESUpgrade.Lieferform.DVD"
            };
        }

        /// <summary>
        /// Hardware choice lists. Most keys here are also keys of
        /// DatabaseMappings.NetworkTypeMapping or SystemToDeviceType, except the No… entries.
        /// </summary>
        public struct System
        {
            public static readonly string[] AvailableCommunication =
            {
                "PlantConfigurator.System.Profinet",
                "PlantConfigurator.System.Profibus"
            };

            /// <summary>
            /// NoControl is the last entry and is not a key of DatabaseMappings.SystemToDeviceType.
            /// </summary>
            public static readonly string[] AvailableControls =
            {
                "PlantConfigurator.System.S71500",
                "PlantConfigurator.System.S71500SoftwareController",
                "PlantConfigurator.System.S71200",
                "PlantConfigurator.System.NoControl"
            };

            /// <summary>
            /// These three values are exactly the distinct values of
            /// DatabaseMappings.IpcToDeviceType.
            /// </summary>
            public static readonly string[] AvailableIpcDesignTypes =
            {
                "PlantConfigurator.CpuIm.IpcDesignTypes.BoxPc",
                "PlantConfigurator.CpuIm.IpcDesignTypes.PanelPc",
                "PlantConfigurator.CpuIm.IpcDesignTypes.RackPc"
            };

            public static readonly string[] AvailablePcSystemDisplayPlacements =
            {
                "PlantConfigurator.CpuIm.PcSystemDisplay.Placement.NoDisplay",
                "PlantConfigurator.CpuIm.PcSystemDisplay.Placement.BuiltIn",
                "PlantConfigurator.CpuIm.PcSystemDisplay.Placement.FullyEnclosed"
            };

            public static readonly string[] AvailablePcSystemDisplayPanelTypes =
            {
                "PlantConfigurator.CpuIm.PcSystemDisplay.PanelType.Display",
                "PlantConfigurator.CpuIm.PcSystemDisplay.PanelType.Touch",
                "PlantConfigurator.CpuIm.PcSystemDisplay.PanelType.Multitouch"
            };

            public static readonly string[] AvailablePcSystemDisplayConnections =
            {
                "PlantConfigurator.CpuIm.PcSystemDisplay.Connection.DviDisplayPort",
                "PlantConfigurator.CpuIm.PcSystemDisplay.Connection.Ethernet",
                "PlantConfigurator.CpuIm.PcSystemDisplay.Connection.ThinClient"
            };

            /// <summary>
            /// Offers ET200SP and ET200MP and ends with NoPeriphery. Only the first two have device
            /// types in DatabaseMappings.SystemToDeviceType.
            /// </summary>
            public static readonly string[] AvailablePeripheryInside =
            {
                "PlantConfigurator.System.ET200SP",
                "PlantConfigurator.System.ET200MP",
                "PlantConfigurator.System.NoPeriphery"
            };

            /// <summary>
            /// Outside counterpart with ET200AL and ET200Pro. It ends with its own
            /// NoPeripheryOutside key, distinct from NoPeriphery and also unmapped.
            /// </summary>
            public static readonly string[] AvailablePeripheryOutside =
            {
                "PlantConfigurator.System.ET200AL",
                "PlantConfigurator.System.ET200Pro",
                "PlantConfigurator.System.NoPeripheryOutside"
            };
        }
    }
}
