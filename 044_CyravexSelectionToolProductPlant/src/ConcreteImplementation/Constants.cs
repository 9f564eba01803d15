/*
 * Gathers the string keys and fixed values that the plant configurator shares: text and option
 * identifiers built from a common prefix, predefined device types, default values with their
 * allowed bounds, and the names under which configuration data is stored. The nested structs only
 * group values, so code reads them as Constants.System.ControlS71500 or
 * StructureNames.Unit.Factor. Most identifiers are const strings joined at compile time; for
 * example, Constants.Aux.Yes becomes "PlantConfigurator.Aux.Yes". Public consts are copied into
 * every assembly that uses them, so changing a value means rebuilding those consumers as well.
 */
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation
{
    /// <summary>
    /// Text and option identifiers. Most carry the "PlantConfigurator." root through
    /// PlantConfiguratorPrefix. IconPath, UnitToConnectToId, AvailableUnitToConnectToNames,
    /// FrontPlug, Properties, EnergyMeter and RuntimeOptions are written without it.
    /// </summary>
    public struct Constants
    {
        /// <summary>
        /// Relative WPF component resource path into the Product.PlantConfigurator assembly. It
        /// ends in a slash, so an icon file name can be appended directly.
        /// </summary>
        public const string IconPath = "/Product.PlantConfigurator;component/Views/Icons/";

        public const string PlantConfiguratorPrefix = "PlantConfigurator";

        /// <summary>
        /// Resolves to "PlantConfigurator.UnitNameId". DefaultProjectNameId and RootProjectNameId
        /// follow the same pattern, while the two keys listed between them are plain literals with
        /// no prefix.
        /// </summary>
        public const string DefaultUnitNameId = PlantConfiguratorPrefix + ".UnitNameId";
        public const string DefaultProjectNameId = PlantConfiguratorPrefix + ".ProjectNameId";
        public const string UnitToConnectToId = "UnitToConnectToId";
        public const string AvailableUnitToConnectToNames = "AvailableUnitToConnectToNames";
        public const string RootProjectNameId = PlantConfiguratorPrefix + ".RootProjectNameId";

        /// <summary>
        /// Predefined DeviceType objects. They are static readonly rather than const because they
        /// are objects, created once when the type's static fields are initialized. Each field
        /// constructs its own DeviceFamily. The names "ET200_SP" and "ET200_MP" are the same
        /// literals that PlantConfigurationUnit.GetDeviceType passes to IsMemberOfDeviceType.
        /// </summary>
        public struct DeviceTypeInstances
        {
            public static readonly DeviceType S71200 = new DeviceType("S7_1200", new DeviceFamily("Controller"));
            public static readonly DeviceType S71500 = new DeviceType("S7_1500", new DeviceFamily("Controller"));
            public static readonly DeviceType S71500SoftwareController = new DeviceType("S7_1500_Software_Controller", new DeviceFamily("Controller"));
            public static readonly DeviceType Et200Mp = new DeviceType("ET200_MP", new DeviceFamily("IoSystems"));
            public static readonly DeviceType Et200Sp = new DeviceType("ET200_SP", new DeviceFamily("IoSystems"));
            public static readonly DeviceType Et200Al = new DeviceType("ET200_AL", new DeviceFamily("IoSystems"));
            public static readonly DeviceType Et200Pro = new DeviceType("ET200_PRO", new DeviceFamily("IoSystems"));
        }

        /// <summary>
        /// Yes/No text ids under "PlantConfigurator.Aux.". AuxPrefix is private, so other code can
        /// only use the composed values; the nested groups below that keep a private prefix follow
        /// the same rule.
        /// </summary>
        public struct Aux
        {
            private const string AuxPrefix = PlantConfiguratorPrefix + ".Aux.";
            public const string Yes = AuxPrefix + "Yes";
            public const string No = AuxPrefix + "No";
        }

        /// <summary>
        /// Keys under the unprefixed root "EnergyTransformerSelector". BaseUnit and
        /// EnergyTransformerEnable sit below FirstPage, for example
        /// "EnergyTransformerSelector.FirstPage.BaseUnit".
        /// </summary>
        public struct EnergyMeter
        {
            public const string MainPrefix = "EnergyTransformerSelector";
            public const string FirstPage = MainPrefix + ".FirstPage";
            public const string BaseUnit = FirstPage + ".BaseUnit";
            public const string EnergyTransformerEnable = FirstPage + ".EnergyTransformerEnable";
            /// <summary>
            /// Built from MainPrefix, not FirstPage, so it reads
            /// "EnergyTransformerSelector.EnergyTransformerEnable.No" and does not start with the
            /// EnergyTransformerEnable value above.
            /// </summary>
            public const string EnergyTransformerEnableNo = MainPrefix + ".EnergyTransformerEnable.No";
        }

        /// <summary>
        /// Error text ids. For example, NoCpuAvailable becomes
        /// "PlantConfigurator.ErrorMessage.NoCpuAvailable".
        /// </summary>
        public struct ErrorMessages
        {
            private const string ErrorMessagePrefix = PlantConfiguratorPrefix + ".ErrorMessage.";
            public const string NoCpuAvailable = ErrorMessagePrefix + "NoCpuAvailable";
            public const string NoImAvailable = ErrorMessagePrefix + "NoImAvailable";
            public const string NoSlotForModuleS71200 = ErrorMessagePrefix + "NoSlotForModuleS71200";
            public const string CalculationError = ErrorMessagePrefix + "CalculationError";
            public const string InvalidProfinetAddress = ErrorMessagePrefix + "InvalidProfinetAddress";
            public const string NoSlotForAsiMasterS71200 = ErrorMessagePrefix + "NoSlotForAsiMasterS71200";
            public const string NoSufficientPowerSupplyFound = ErrorMessagePrefix + "NoSufficientPowerSupplyFound";
        }

        /// <summary>
        /// Plain front plug values with no prefix. "Push-In" contains a hyphen, so it cannot be
        /// rebuilt from the member name.
        /// </summary>
        public struct FrontPlug
        {
            public const string Screw = "ScrewContacts";
            public const string PushIn = "Push-In";
        }

        /// <summary>
        /// Ipc design type ids under "PlantConfigurator.CpuIm.IpcDesignTypes.", for example
        /// "PlantConfigurator.CpuIm.IpcDesignTypes.BoxPc".
        /// </summary>
        public struct IpcDesignTypes
        {
            private const string IpcDesignTypesPrefix = PlantConfiguratorPrefix + ".CpuIm.IpcDesignTypes.";
            public const string BoxPc = IpcDesignTypesPrefix + "BoxPc";
            public const string PanelPc = IpcDesignTypesPrefix + "PanelPc";
            public const string RackPc = IpcDesignTypesPrefix + "RackPc";
        }

        /// <summary>
        /// Two private prefixes split this group. Module types go under ".ModuleTypes." and
        /// connection types under ".ConnectionTypes.", so DigitalInput is
        /// "PlantConfigurator.ModuleTypes.DigitalInput" and ConnectionType2Wire is
        /// "PlantConfigurator.ConnectionTypes.ConnectionType2Wire". The struct shares its name with
        /// StructureNames.ModuleRow, which holds storage keys rather than these prefixed ids.
        /// </summary>
        public struct ModuleRow
        {
            private const string ModuleTypesPrefix = PlantConfiguratorPrefix + ".ModuleTypes.";
            private const string ConnectionTypesPrefix = PlantConfiguratorPrefix + ".ConnectionTypes.";
            public const string DigitalInput = ModuleTypesPrefix + "DigitalInput";
            public const string DigitalOutput = ModuleTypesPrefix + "DigitalOutput";
            public const string DigitalInputOutput = ModuleTypesPrefix + "DigitalInputOutput";
            public const string AnalogInput = ModuleTypesPrefix + "AnalogInput";
            public const string AnalogOutput = ModuleTypesPrefix + "AnalogOutput";
            public const string AnalogInputOutput = ModuleTypesPrefix + "AnalogInputOutput";
            public const string FailsafeDigitalInput = ModuleTypesPrefix + "FailsafeDigitalInput";
            public const string FailsafeDigitalOutput = ModuleTypesPrefix + "FailsafeDigitalOutput";
            public const string Communication = ModuleTypesPrefix + "Communication";
            public const string ValveTerminal = ModuleTypesPrefix + "ValveTerminal";
            public const string MotorStarter = ModuleTypesPrefix + "MotorStarter";
            public const string FrequencyConverter = ModuleTypesPrefix + "FrequencyConverter";
            public const string Rfid = ModuleTypesPrefix + "Rfid";
            public const string Technology = ModuleTypesPrefix + "Technology";

            public const string ConnectionType1Wire = ConnectionTypesPrefix + "ConnectionType1Wire";
            public const string ConnectionType2Wire = ConnectionTypesPrefix + "ConnectionType2Wire";
            public const string ConnectionType3Wire = ConnectionTypesPrefix + "ConnectionType3Wire";
            public const string ConnectionType4Wire = ConnectionTypesPrefix + "ConnectionType4Wire";
        }

        /// <summary>
        /// Panel option ids in one flat list under "PlantConfigurator.Panels.". NoPanel, Stationary
        /// and Mobile sit beside the panel kinds, such as "PlantConfigurator.Panels.KeyPanel".
        /// </summary>
        public struct Panels
        {
            private const string PanelsPrefix = PlantConfiguratorPrefix + ".Panels.";
            public const string NoPanel = PanelsPrefix + "NoPanel";
            public const string Stationary = PanelsPrefix + "Stationary";
            public const string Mobile = PanelsPrefix + "Mobile";
            public const string BasicPanel = PanelsPrefix + "BasicPanel";
            public const string ComfortPanel = PanelsPrefix + "ComfortPanel";
            public const string TouchPanel = PanelsPrefix + "TouchPanel";
            public const string KeyTouchPanel = PanelsPrefix + "KeyTouchPanel";
            public const string KeyPanel = PanelsPrefix + "KeyPanel";
        }

        /// <summary>
        /// Each of the three PcSystemDisplay structs declares its own private Prefix. The shared
        /// name does not clash because each one is scoped to its struct. Ethernet here is
        /// "PlantConfigurator.CpuIm.PcSystemDisplay.Connection.Ethernet".
        /// </summary>
        public struct PcSystemDisplayConnection
        {
            private const string Prefix = PlantConfiguratorPrefix + ".CpuIm.PcSystemDisplay.Connection.";
            public const string DviDisplayPort = Prefix + "DviDisplayPort";
            public const string Ethernet = Prefix + "Ethernet";
            public const string ThinClient = Prefix + "ThinClient";
        }

        public struct PcSystemDisplayPanelType
        {
            private const string Prefix = PlantConfiguratorPrefix + ".CpuIm.PcSystemDisplay.PanelType.";
            public const string Display = Prefix + "Display";
            public const string Touch = Prefix + "Touch";
            public const string Multitouch = Prefix + "Multitouch";
        }

        public struct PcSystemDisplayPlacement
        {
            private const string Prefix = PlantConfiguratorPrefix + ".CpuIm.PcSystemDisplay.Placement.";
            /// <summary>
            /// NoDisplay is one of the placement values rather than a separate flag, and it
            /// resolves to "PlantConfigurator.CpuIm.PcSystemDisplay.Placement.NoDisplay".
            /// </summary>
            public const string NoDisplay = Prefix + "NoDisplay";
            public const string BuiltIn = Prefix + "BuiltIn";
            public const string FullyEnclosed = Prefix + "FullyEnclosed";
        }

        /// <summary>
        /// Unprefixed property names, so DeviceType here is just "DeviceType" and differs from the
        /// DeviceTypeInstances objects.
        /// </summary>
        public struct Properties
        {
            public const string DeviceType = "DeviceType";
            public const string UnitName = "UnitName";
            public const string UpToDate = "UpToDate";
        }

        public struct Result
        {
            private const string ResultPrefix = PlantConfiguratorPrefix + ".Result.";
            /// <summary>
            /// Resolves to "PlantConfigurator.Result.DeviceCount". StructureNames.Result.Name
            /// ("Result") is a separate, unprefixed key.
            /// </summary>
            public const string DeviceCount = ResultPrefix + "DeviceCount";
        }

        /// <summary>
        /// Runtime option keys carry no PlantConfigurator prefix. The group name field holds
        /// "RuntimeOptions".
        /// </summary>
        public struct RuntimeOptions
        {
            public const string RuntiemOptionsGroup = "RuntimeOptions";

            public struct CatOptions
            {
                public const string ProDiagPanel = "RuntimeOption_ProDiag";
                public const string Lieferform = "RuntimeOption_Lieferform";
                /// <summary>
                /// Holds the same value as StructureNames.ModuleRow.ModuleMlfb, so both members
                /// refer to the single string "ModuleMlfb".
                /// </summary>
                public const string ModuleMlfb = "ModuleMlfb";

                public const string OpcUa = "RuntimeOption_Opc_Ua";
                public const string ProDiag = "RuntimeOption_Simatic_ProDiag";
                public const string NumberTags = "RuntimeOption_SimaticProDiag_AnzahlTags";
                public const string EnergySuite = "RuntimeOption_Simatic_EnergySuiteRt";
                public const string NumberEnergyObjects = "RuntimeOption_SimaticEnergySuiteRt_verbundeneEnergyObjects";
            }

            /// <summary>
            /// Complete text ids used exactly as written. ShowTagsNotification is one long literal
            /// and is not built from any prefix in this file.
            /// </summary>
            public struct TextIds
            {
                public const string ShowTagsNotification = "ConfigurationWizard.ModuleAccessories.S7_1500_MicroMemoryCard.MemoryCard.RuntimeOption_SimaticProDiag_AnzahlTags1250";
                public const string ColStandard = "RuntimeOption_LieferformColStandard";
                public const string ColDownload = "RuntimeOption_LieferformDownload";
            }
        }

        /// <summary>
        /// Option ids for system choices, for example "PlantConfigurator.System.ET200SP".
        /// PlantConfigurationUnit.GetDeviceType returns PeripheryInsideEt200Sp,
        /// PeripheryInsideEt200Mp, PeripheryNone or ControlS71500 from this group.
        /// </summary>
        public struct System
        {
            private const string SystemPrefix = PlantConfiguratorPrefix + ".System.";
            public const string ControlS71500 = SystemPrefix + "S71500";
            public const string ControlS71500SoftwareController = SystemPrefix + "S71500SoftwareController";
            public const string ControlS71200 = SystemPrefix + "S71200";
            public const string ControlNone = SystemPrefix + "NoControl";
            public const string PeripheryInsideEt200Sp = SystemPrefix + "ET200SP";
            public const string PeripheryInsideEt200Mp = SystemPrefix + "ET200MP";
            /// <summary>
            /// PeripheryNone ("...NoPeriphery") and PeripheryOutsideNone ("...NoPeripheryOutside")
            /// are different strings, so an empty inside choice never compares equal to an empty
            /// outside choice.
            /// </summary>
            public const string PeripheryNone = SystemPrefix + "NoPeriphery";
            public const string PeripheryOutsideEt200Al = SystemPrefix + "ET200AL";
            public const string PeripheryOutsideEt200Pro = SystemPrefix + "ET200Pro";
            public const string PeripheryOutsideNone = SystemPrefix + "NoPeripheryOutside";
            public const string Profinet = SystemPrefix + "Profinet";
            public const string Profibus = SystemPrefix + "Profibus";
        }

        /// <summary>
        /// Table and column name ids under "PlantConfigurator.TableNames.". The column ids
        /// SignalCount and ModuleCount share that prefix with the table ids.
        /// </summary>
        public struct TableNames
        {
            private const string TableNamesPrefix = PlantConfiguratorPrefix + ".TableNames.";
            public const string ModulesTable = TableNamesPrefix + "Modules";
            public const string SignalCountColumn = TableNamesPrefix + "SignalCount";
            public const string ModuleCountColumn = TableNamesPrefix + "ModuleCount";
            public const string IoModulesTable = TableNamesPrefix + "IoModules";
            public const string FailsafeModulesTable = TableNamesPrefix + "FailsafeModules";
            public const string OtherModulesTable = TableNamesPrefix + "OtherModules";
        }
    }

    /// <summary>
    /// Internal default values and numeric bounds, written as MinValueFor/MaxValueFor pairs.
    /// Nothing in this struct enforces them. The default MaxWidth of 1500 lies inside its bounds of
    /// 200 to 2000.
    /// </summary>
    internal struct DefaultValues
    {
        public const int MaxWidth = 1500;

        /// <summary>
        /// Boolean defaults. EqualIms and EqualOutsideIms match the names of the keys
        /// StructureNames.CpuIm.EqualIms and EqualOutsideIms.
        /// </summary>
        public const bool EqualIms = true;
        public const bool EqualOutsideIms = true;

        public const int MinValueForMaxWidth = 200;
        public const int MaxValueForMaxWidth = 2000;

        public const int MinValueForMinLoadGroups = 1;
        public const int MaxValueForMinLoadGroups = 5;

        public const int MinValueForLicenseCount = 1;
        public const int MaxValueForLicenseCount = 999;

        /// <summary>
        /// The signal count bound is the only count here that may be 0. The license count, factor
        /// and load group bounds all start at 1.
        /// </summary>
        public const int MinValueForSignalCount = 0;
        public const int MaxValueForSignalCount = 9999;

        public const int MinValueForReserve = 0;
        public const int MaxValueForReserve = 100;

        public const int MinValueForFactor = 1;
        public const int MaxValueForFactor = 100;

        /// <summary>
        /// Default base IP address kept as text. StructureNames.Network.BaseIpAddress is the key
        /// with the same name.
        /// </summary>
        public const string BaseIpAddress = "192.168.0.1";

        public const int MinProfibusAddress = 1;
        public const int MaxProfibusAddress = 125;

        public const bool CreateLogicalNetwork = true;
        public const bool AutoCreatePowerSupply = true;
    }

    /// <summary>
    /// Keys under which the sections and fields of a plant configuration are stored. Unlike
    /// Constants, the values are bare literals with no shared prefix. Several values differ from
    /// their member names, so matching stored data must use the value: ModuleRow.ModuleType is
    /// "IoType", ModuleRow.Count is "SignalCount" and Unit.Factor is "UnitFactor".
    /// </summary>
    public struct StructureNames
    {
        public const string PlantConfiguration = "PlantConfiguration";

        public struct AsInterface
        {
            public const string Name = "AsInterface";
            public const string AsiUnits = "AsiUnits";
            public const string AsiUnitName = "AsiUnitName";
            /// <summary>
            /// The member name and the value differ here: the stored key is "AsiUnitToConnectTo".
            /// </summary>
            public const string AsiCompositionToConnectTo = "AsiUnitToConnectTo";
        }

        public struct CentralModules
        {
            public const string Name = "CentralModules";
            public const string Modules = "Modules";
            /// <summary>
            /// CentralModules.FrontPlug and DecentralModules.FrontPlug both hold the same string,
            /// "FrontPlug".
            /// </summary>
            public const string FrontPlug = "FrontPlug";
        }

        public struct CpuIm
        {
            public const string Name = "CpuIm";
            public const string Cpu = "Cpu";
            public const string SoftwareController = "SoftwareController";
            public const string MemoryCard = "MemoryCard";
            public const string EqualIms = "EqualIms";
            public const string EqualOutsideIms = "EqualOutsideIms";
            public const string Ims = "Ims";
            public const string OutsideIms = "OutsideIms";
            public const string IpcDesignType = "IpcDesignType";
            public const string Ipc = "Ipc";
            public const string Placement = "Placement";
            /// <summary>
            /// Stored as "CpuImPanelType", which keeps it distinct from Panels.PanelType
            /// ("PanelType").
            /// </summary>
            public const string PanelType = "CpuImPanelType";
            public const string Connection = "Connection";
            public const string Panel = "Panel";
        }

        public struct DecentralModules
        {
            /// <summary>
            /// One struct serves both decentral sections: NameInside and NameOutside give the two
            /// section names, and the keys below are listed once.
            /// </summary>
            public const string NameInside = "DecentralModules";
            public const string NameOutside = "DecentralModulesOutside";
            public const string Units = "Units";
            public const string MinLoadGroups = "MinLoadGroups";
            public const string FrontPlug = "FrontPlug";
            public const string NoProfinetIrtSupport = "NoProfinetIrtSupport";
        }

        public struct Im
        {
            public const string ImMlfb = "ImMlfb";
            public const string PeripheryMemoryCard = "PeripheryMemoryCard";
        }

        public struct ModuleRow
        {
            public const string ModuleScope = "ModuleScope";
            /// <summary>
            /// ModuleType and Count are stored as "IoType" and "SignalCount". Count2 keeps its own
            /// name.
            /// </summary>
            public const string ModuleType = "IoType";
            public const string Count = "SignalCount";
            public const string Count2 = "Count2";
            public const string ModuleMlfb = "ModuleMlfb";
            public const string ConnectionType = "ConnectionType";
            public const string Temperature = "Temperature";
        }

        public struct Network
        {
            public const string Name = "Network";
            public const string CreateLogicalNetwork = "CreateLogicalNetwork";
            public const string BaseIpAddress = "BaseIpAddress";
            public const string BaseProfibusAddress = "BaseProfibusAddress";
        }

        /// <summary>
        /// A separate set of module table keys, where each value equals its member name.
        /// </summary>
        public struct OldKeys
        {
            public const string OtherModules = "OtherModules";
            public const string FailsafeModules = "FailsafeModules";
            public const string IoModules = "IoModules";
            public const string UnitIoModules = "UnitIoModules";
            public const string UnitFailsafeModules = "UnitFailsafeModules";
            public const string UnitOtherModules = "UnitOtherModules";
        }

        public struct Panels
        {
            public const string PanelPlacement = "PanelPlacement";
            public const string PanelCable = "PanelCable";
            public const string PanelType = "PanelType";
            public const string PanelInputType = "PanelInputType";
            public const string PanelMlfb = "PanelMlfb";
        }

        public struct PowerSupply
        {
            public const string Name = "PowerSupply";
            public const string AutoCreate = "AutoCreate";
            public const string Redundancy = "Redundancy";
            public const string InputVoltage = "InputVoltage";
            public const string ConcurrencyFactor = "ConcurrencyFactor";
            public const string ProductLine = "ProductLine";
            public const string Information = "Information";
        }

        public struct Result
        {
            public const string Name = "Result";
        }

        public struct RuntimeOption
        {
            public const string ShowRuntimeOptions = "ShowRuntimeOptions";
            public const string OpcUaOption = "OpcUaOption";
            public const string ProDiagOption = "ProDiagOption";
            public const string NumberTags = "NumberTags";
            public const string ShowTagsNotification = "ShowTagsNotification";
            public const string EnergySuiteOption = "EnergySuiteOption";
            public const string NumberEnergyObjects = "NumberEnergyObjects";
            public const string SelectedDeliveryForm = "SelectedDeliveryForm";
        }

        /// <summary>
        /// Software keys are literal strings with the group name written into them by hand. For
        /// example, Step7.LicenseCount is "Step7LicenseCount" and WinCc.LicenseCount is
        /// "WinCcLicenseCount", so each group has its own key. Step7Safety has no CurrentSoftware
        /// or CurrentEdition key.
        /// </summary>
        public struct Software
        {
            public const string Name = "Software";

            public struct Step7
            {
                public const string GroupName = "Step7";
                public const string AlreadyInUse = "Step7AlreadyInUse";
                public const string CurrentSoftware = "Step7CurrentSoftware";
                public const string CurrentEdition = "Step7CurrentEdition";
                public const string CurrentVersion = "Step7CurrentVersion";
                public const string DeliveryType = "Step7DeliveryType";
                public const string LicenseCount = "Step7LicenseCount";
            }

            public struct Step7Safety
            {
                public const string GroupName = "Step7Safety";
                public const string AlreadyInUse = "Step7SafetyAlreadyInUse";
                public const string CurrentVersion = "Step7SafetyCurrentVersion";
                public const string DeliveryType = "Step7SafetyDeliveryType";
                public const string LicenseCount = "Step7SafetyLicenseCount";
            }

            public struct WinCc
            {
                public const string GroupName = "WinCc";
                public const string SelectEngineeringSystem = "WinCcSelectEngineeringSystem";
                public const string AlreadyInUse = "WinCcAlreadyInUse";
                public const string CurrentSoftware = "WinCcCurrentSoftware";
                public const string CurrentVersion = "WinCcCurrentVersion";
                public const string CurrentEdition = "WinCcCurrentEdition";
                public const string DeliveryType = "WinCcDeliveryType";
                public const string LicenseCount = "WinCcLicenseCount";
            }
        }

        /// <summary>
        /// Storage keys for the system section. These are separate from Constants.System, whose
        /// values are prefixed option ids. MaxWidth here is "MaxWidth", while Unit.MaxWidth is
        /// "UnitMaxWidth".
        /// </summary>
        public struct System
        {
            public const string Name = "System";
            public const string Control = "Control";
            public const string PeripheryInside = "Periphery";
            public const string PeripheryOutside = "PeripheryOutside";
            public const string Communication = "Communication";
            public const string AsInterface = "AsInterface";
            public const string Failsafe = "Failsafe";
            public const string ChooseSoftware = "ChooseSoftware";
            public const string MaxWidth = "MaxWidth";
            public const string Reserve = "Reserve";

            /// <summary>
            /// These three keys use their own "SoftwareControllerConfigurator.MainPage." root
            /// instead of a plain name.
            /// </summary>
            public struct S71500SoftwareController
            {
                public const string DownloadOrDvd = "SoftwareControllerConfigurator.MainPage.DownloadOrDvd";
                public const string AssociateWithIpc = "SoftwareControllerConfigurator.MainPage.AssociateWithIpc";
                public const string ExistingIpc = "SoftwareControllerConfigurator.MainPage.ExistingIpc";
            }
        }

        /// <summary>
        /// Most unit keys carry a "Unit" prefix, which keeps Unit.Reserve ("UnitReserve") apart
        /// from System.Reserve ("Reserve"). UnitToConnectTo differs from
        /// Constants.UnitToConnectToId, whose value is "UnitToConnectToId".
        /// </summary>
        public struct Unit
        {
            public const string UnitName = "UnitName";
            public const string Factor = "UnitFactor";
            public const string UnitModules = "UnitModules";
            public const string MaxWidth = "UnitMaxWidth";
            public const string ModuleDistance = "UnitModuleDistance";
            public const string Reserve = "UnitReserve";
            public const string ConnectToUnit = "ConnectToUnit";
            public const string UnitToConnectTo = "UnitToConnectTo";
        }
    }
}
