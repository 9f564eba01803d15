/*
 * Defines the device type strings that the selection model compares against, grouped by family
 * into nested structs. Each struct holds only constants and static iterators, so there is no
 * instance state. Most groups also expose a lazily yielded list of their members. GetConstants at
 * the top builds one combined sequence: it names some constants directly and forwards some group
 * lists, so a new constant reaches that sequence only if it is named there or its group's list
 * yields it. Several groups share string values, for example ET200_SP under both Controller and
 * IoSystems, so a value alone does not tell which group declared it.
 */
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.Business.SelectionTool.Model
{
    /// <summary>
    /// Result found under S15nodeType 'Products', S18nodeType 'Device' and combined with <see cref="DeviceFamilies"/> values tells you
    /// to which type of device the results belongs. e.g S7-400 CPU
    /// </summary>
    public struct DeviceTypes
    {
        /// <summary>
        /// Builds the combined list with yield return, so nothing runs until enumeration, and each
        /// enumeration walks the groups again in this fixed order. It draws only on some groups.
        /// PowerDistribution, PlantConfigurations, CablesAndPlugs, FieldPg, Internal and
        /// Accessories.BusAdapter are not reached. From Controller, Panel and Software only the
        /// constants named below appear, so values such as Sinumerik, ComfortPanelPro and STEP7V14
        /// are never yielded here.
        /// </summary>
        public static IEnumerable<string> GetConstants()
        {
            //network switches directly in categories
            yield return Accessories.NetworkAccessories;
            // IoSystems.All leaves out Rs485isCoupler, so that constant is not part of the
            // combined list.
            foreach (var deviceType in IoSystems.All) yield return deviceType;
            // Controller entries are named one by one rather than through Controller.All, so the
            // starter kits, Simotion and Sinumerik stay out. ET200_SP and ET200_PRO still appear,
            // but only because IoSystems.All yields the same strings.
            yield return Controller.S400;
            yield return Controller.S300;
            yield return Controller.S1200;
            yield return Controller.S1500;
            yield return Controller.LOGO8;
            yield return Controller.LOGO;
            yield return Controller.S71500SoftwareController;
            // Panel constants are also listed individually; ComfortPanelPro,
            // ComfortPanelStarterKits and ConnectionBox are not among them, and GetAllPanels is
            // not used.
            yield return Panel.KeyPanel;
            yield return Panel.BasicPanel;
            yield return Panel.BasicPanel2nd;
            yield return Panel.ComfortPanel;
            yield return Panel.MobilePanel;
            yield return Panel.MobilePanel2nd;
            // Only six WinCC values are listed here. WinCCV13, WinCCV14, the Step7 values and the
            // other Software constants are absent, even though IsWinCc returns true for WinCCV13
            // and WinCCV14.
            yield return Software.WinCCV70;
            yield return Software.WinCCflexible2008;
            yield return Software.WinCCV62;
            yield return Software.WinCCV72;
            yield return Software.WinCCV73;
            yield return Software.WinCCV74;
            // Forwards GetAll, not GetAllScalance or GetSwitches, so only the Scalance names that
            // GetAll yields reach the combined list.
            foreach (var deviceType in IndustrialCommunication.GetAll()) yield return deviceType;
            // Ipc.GetAll yields every Ipc constant, including FieldPgM4 and FieldPgM5. These are
            // the same strings as the FieldPg group, so those values appear even though FieldPg
            // itself is not forwarded.
            foreach (var deviceType in Ipc.GetAll()) yield return deviceType;
            foreach (var deviceType in PowerSupplies.GetAll()) yield return deviceType;
            // IndustrialControls.All yields five names. Its Sirius-marked constants other than
            // SiriusActConfigurator arrive through Sirius.All on the last line instead, because
            // they share its strings. Simocode and SiriusPlantConfigurator are yielded by neither.
            foreach (var deviceType in IndustrialControls.All) yield return deviceType;
            foreach (var deviceType in ConditionMonitoringSystems.All) yield return deviceType;
            foreach (var deviceType in DriveTechnology.All) yield return deviceType;
            foreach (var deviceType in IdentificationSystems.All) yield return deviceType;
            // Adds the single UnknownDeviceType value, so anyone enumerating the combined list
            // sees it as an ordinary entry.
            foreach (var deviceType in UnknownDeviceFamily.All) yield return deviceType;
            foreach (var deviceType in OtherDevices.All) yield return deviceType;
            foreach (var deviceType in Sirius.All) yield return deviceType;
        }

        /// <summary>
        /// Three condition monitoring names, which the combined list forwards unchanged through
        /// All.
        /// </summary>
        public struct ConditionMonitoringSystems
        {
            public const string CMS1000 = "CMS1000";
            public const string CMS1200 = "CMS1200";
            public const string CMS2000 = "CMS2000";

            /// <summary>
            /// An iterator property: each read of All starts a new sequence over the same three
            /// values.
            /// </summary>
            public static IEnumerable<string> All
            {
                get
                {
                    yield return CMS1000;
                    yield return CMS1200;
                    yield return CMS2000;
                }
            }
        }

        /// <summary>
        /// The constants marked as Sirius hold the same strings as the Sirius group below. For
        /// example, IndustrialControls.Contactor and Sirius.Contactor both equal "Contactor" and
        /// match the same input.
        /// </summary>
        public struct IndustrialControls
        {
            /// <summary>
            /// The value is upper-case SIMOCODE. Ordinal comparisons treat it as unrelated to
            /// SimocodeProV and SimocodeProS, and no list in this file yields it.
            /// </summary>
            public const string Simocode = "SIMOCODE";
            public const string SimocodeProV = "SimocodeProV";
            public const string SimocodeProS = "SimocodeProS";
            public const string MS_M200D = "MS_M200D";
            public const string SoftStarters = "SoftStarters";
            public const string SiriusActConfigurator = "SiriusActConfigurator"; //from device family sirius
            public const string SiriusPlantConfigurator = "SiriusPlantConfigurator"; //from device family sirius
            public const string ThermalOverloadRelay = "ThermalOverloadRelay"; //from device family sirius
            public const string MotorStarterProtector = "MotorStarterProtector"; //from device family sirius
            public const string ElectronicOverloadRelay = "ElectronicOverloadRelay"; //from device family sirius
            public const string Contactor = "Contactor"; //from device family sirius
            public const string LoadFeeder = "LoadFeeder"; //from device family sirius

            /// <summary>
            /// Yields SimocodeProV, SimocodeProS, MS_M200D, SoftStarters and SiriusActConfigurator
            /// only. The other constants of this struct must be matched by name or reached through
            /// Sirius.All.
            /// </summary>
            public static IEnumerable<string> All
            {
                get
                {
                    yield return SimocodeProV;
                    yield return SimocodeProS;
                    yield return MS_M200D;
                    yield return SoftStarters;
                    yield return SiriusActConfigurator;
                }
            }
        }

        public struct IdentificationSystems
        {
            public const string IdentPlantConfiguration = "IdentPlantConfiguration";
            public const string RfidSystems = "RfidSystems";
            public const string CodeReadingSystems = "CodeReadingSystems";
            public const string IdentCommunication = "IdentCommunication";
            public const string IdentTransponder = "IdentTransponder";
            public const string HandheldSystems = "HandheldSystems";

            /// <summary>
            /// Yields all six identification constants in declaration order; this is the list
            /// GetConstants forwards.
            /// </summary>
            public static IEnumerable<string> All
            {
                get
                {
                    yield return IdentPlantConfiguration;
                    yield return RfidSystems;
                    yield return CodeReadingSystems;
                    yield return IdentCommunication;
                    yield return IdentTransponder;
                    yield return HandheldSystems;
                }
            }

            /// <summary>
            /// A subset of All without CodeReadingSystems and IdentCommunication, kept in the same
            /// relative order. GetConstants does not use it.
            /// </summary>
            public static IEnumerable<string> IdentFactoryPluginDeviceTypes
            {
                get
                {
                    yield return IdentPlantConfiguration;
                    yield return RfidSystems;
                    yield return IdentTransponder;
                    yield return HandheldSystems;
                }
            }
        }

        /// <summary>
        /// Both values are identical to Ipc.FieldPgM4 and Ipc.FieldPgM5, so either pair of
        /// constants matches the same device type strings.
        /// </summary>
        public struct FieldPg
        {
            public const string FieldPgM4 = "FieldPgM4";
            public const string FieldPgM5 = "FieldPgM5";

            /// <summary>
            /// Not called by GetConstants; its two values still reach the combined list through
            /// Ipc.GetAll.
            /// </summary>
            public static IEnumerable<string> GetAll()
            {
                yield return FieldPgM4;
                yield return FieldPgM5;
            }
        }

        public struct DriveTechnology
        {
            public const string Motors = "Motors";
            public const string Drives = "Drives";
            public const string SizerDriveSystem = "SizerDriveSystem";
            public const string SizerDriveSystemProject = "SizerDriveSystemProject";

            /// <summary>
            /// Yields all four drive constants in declaration order, including both
            /// SizerDriveSystem values.
            /// </summary>
            public static IEnumerable<string> All
            {
                get
                {
                    yield return Motors;
                    yield return Drives;
                    yield return SizerDriveSystem;
                    yield return SizerDriveSystemProject;
                }
            }
        }

        /// <summary>
        /// Values use underscores, for example S1200 holds S7_1200, so a string such as S7-1200
        /// does not match any of them.
        /// </summary>
        public struct Controller
        {
            public const string S1200 = "S7_1200";
            public const string S1500 = "S7_1500";
            public const string S300 = "S7_300";
            public const string S400 = "S7_400";
            public const string LOGO8 = "LOGO8";
            public const string LOGO = "LOGO";
            public const string S71500SoftwareController = "S7_1500_Software_Controller";
            /// <summary>
            /// Et200_Sp and Et200_Pro equal IoSystems.Sp and IoSystems.Pro, so these two entries of
            /// Controller.All also appear in IoSystems.All.
            /// </summary>
            public const string Et200_Sp = "ET200_SP";
            public const string Et200_Pro = "ET200_PRO";
            public const string S1200StarterKits = "S7_1200_StarterKits";
            public const string S1500StarterKits = "S7_1500_StarterKits";
            public const string LOGO8StarterKits = "LOGO8_StarterKits";
            public const string Simotion = "Simotion";
            public const string Sinumerik = "Sinumerik";
            public const string SimaticSizer = "SimaticSizer";

            /// <summary>
            /// Yields every constant except SimaticSizer, with LOGO before LOGO8, the reverse of
            /// their declaration order.
            /// </summary>
            public static IEnumerable<string> All
            {
                get
                {
                    yield return S1200;
                    yield return S1500;
                    yield return S300;
                    yield return S400;
                    yield return LOGO;
                    yield return LOGO8;
                    yield return S71500SoftwareController;
                    yield return Et200_Sp;
                    yield return Et200_Pro;
                    yield return S1200StarterKits;
                    yield return S1500StarterKits;
                    yield return LOGO8StarterKits;
                    yield return Simotion;
                    yield return Sinumerik;
                    //SimaticSizer belongs to DriveTechnology
                }
            }
        }

        /// <summary>
        /// Member names are short forms while the values carry the full strings, e.g. Mp holds
        /// ET200_MP and Isp holds ET200_ISP; comparisons are made against the values.
        /// </summary>
        public struct IoSystems
        {
            /// <summary>
            /// ET200M
            /// </summary>
            public const string M = "ET200_M";
            /// <summary>
            ///ET200MP
            /// </summary>
            public const string Mp = "ET200_MP";
            /// <summary>
            /// ET200S
            /// </summary>
            public const string S = "ET200_S";
            /// <summary>
            /// ET200SP
            /// </summary>
            public const string Sp = "ET200_SP";
            /// <summary>
            /// ET200iSP
            /// </summary>
            public const string Isp = "ET200_ISP";
            /// <summary>
            /// ET200PRO
            /// </summary>
            public const string Pro = "ET200_PRO";
            /// <summary>
            /// Et200Eco+ET200EcoPn
            /// </summary>
            public const string Eco = "ET200_ECO";
            /// <summary>
            /// Et200Eco+ Et200EcoPn
            /// </summary>
            public const string EcoPn = "ET200_ECOPN";
            /// <summary>
            /// Et200aL
            /// </summary>
            public const string Al = "ET200_AL";
            /// <summary>
            /// Siplus
            /// </summary>
            public const string Siplus_Hcs3200 = "SIPLUS_HCS3200";
            /// <summary>
            /// Siplus
            /// </summary>
            public const string Siplus_Hcs4200 = "SIPLUS_HCS4200";
            /// <summary>
            ///  Siplus
            /// </summary>
            public const string Siplus_Hcs4300 = "SIPLUS_HCS4300";
            /// <summary>
            /// Y-link
            /// </summary>
            public const string Y_Link = "Y_LINK";
            /// <summary>
            /// ET200pa
            /// </summary>
            public const string Im174 = "Im174";

            //Et200 family mixed categories
            public const string Rs485isCoupler = "Rs485isCoupler"; //Term485
            /// <summary>
            /// Yields the fourteen constants declared before Rs485isCoupler, in declaration order;
            /// Rs485isCoupler is not included.
            /// </summary>
            public static IEnumerable<string> All
            {
                get
                {
                    yield return M;
                    yield return Mp;
                    yield return S;
                    yield return Sp;
                    yield return Isp;
                    yield return Pro;
                    yield return Eco;
                    yield return EcoPn;
                    yield return Al;
                    yield return Siplus_Hcs3200;
                    yield return Siplus_Hcs4200;
                    yield return Siplus_Hcs4300;
                    yield return Y_Link;
                    yield return Im174;
                }
            }
        }

        /// <summary>
        /// Each value equals its member name except ComfortPanelStarterKits, whose value is
        /// ComfortPanel_StarterKits.
        /// </summary>
        public struct Panel
        {
            public const string KeyPanel = "KeyPanel";
            public const string BasicPanel = "BasicPanel";
            public const string BasicPanel2nd = "BasicPanel2nd";
            public const string ComfortPanel = "ComfortPanel";
            public const string ComfortPanelPro = "ComfortPanelPro";
            public const string MobilePanel = "MobilePanel"; // obsoleted in WinCC Version 6.0 from devicefamily industrialControls to panel
            public const string MobilePanel2nd = "MobilePanel2nd"; // obsoleted in WinCC Version 6.0 from devicefamily industrialControls to panel
            public const string ComfortPanelStarterKits = "ComfortPanel_StarterKits";
            public const string ConnectionBox = "ConnectionBox";

            /// <summary>
            /// Yields eight panel names and omits ComfortPanelPro. GetConstants does not call it
            /// and names six panel constants on its own.
            /// </summary>
            public static IEnumerable<string> GetAllPanels()
            {
                yield return KeyPanel;
                yield return BasicPanel;
                yield return BasicPanel2nd;
                yield return ComfortPanel;
                yield return MobilePanel;
                yield return MobilePanel2nd;
                yield return ComfortPanelStarterKits;
                yield return ConnectionBox;
            }
        }

        /// <summary>
        /// Ipc folder in solution composer are not DeviceTypes but factories.
        /// </summary>
        public struct Ipc
        {
            /// <summary>
            /// Each value equals its member name. GetAll below returns all 27 constants, but in an
            /// order different from their declaration.
            /// </summary>
            public const string BoxIpc227E = "BoxIpc227E";
            public const string BoxIpc427D = "BoxIpc427D";
            public const string BoxIpc627D = "BoxIpc627D";
            public const string BoxIpc827D = "BoxIpc827D";
            public const string PanelIpc277E = "PanelIpc277E";
            public const string PanelIpc477D = "PanelIpc477D";
            public const string PanelIpc477DPro = "PanelIpc477DPro";
            public const string PanelIpc677D = "PanelIpc677D";
            public const string RackIpc347E = "RackIpc347E";
            public const string RackIpc547E = "RackIpc547E";
            public const string RackIpc647D = "RackIpc647D";
            public const string RackIpc847D = "RackIpc847D";
            public const string FieldPgM4 = "FieldPgM4";
            public const string FieldPgM5 = "FieldPgM5";
            public const string IndustrialThinClients = "IndustrialThinClients";
            public const string IndustrialFlatPanel = "IndustrialFlatPanel";
            public const string IndustrialFlatPanelWide = "IndustrialFlatPanelWide";
            public const string ThinClientPro = "ThinClientPro";
            public const string PanelPcEx2 = "PanelPcEx2";
            public const string ThinClientEx = "ThinClientEx";
            public const string PanelPcExOg = "PanelPcExOg";
            public const string RackIpc547G = "RackIpc547G";
            public const string PanelIpc477E = "PanelIpc477E";
            public const string BoxIpc427E = "BoxIpc427E";
            public const string IndustrialTabletPC = "IndustrialTabletPC";
            public const string BoxIpc327E = "BoxIpc327E";
            public const string PanelIpc377E = "PanelIpc377E";
            

            public static IEnumerable<string> GetAll()
            {
                yield return RackIpc547E;
                yield return RackIpc347E;
                yield return RackIpc647D;
                yield return RackIpc847D;
                yield return BoxIpc427D;
                yield return BoxIpc627D;
                yield return BoxIpc827D;
                yield return PanelIpc277E;
                yield return PanelIpc677D;
                yield return BoxIpc227E;
                yield return PanelIpc477D;
                yield return FieldPgM4;
                yield return FieldPgM5;
                yield return IndustrialThinClients;
                yield return IndustrialFlatPanel;
                yield return IndustrialFlatPanelWide;
                yield return ThinClientPro;
                yield return PanelIpc477DPro;
                yield return PanelPcEx2;
                yield return ThinClientEx;
                yield return PanelPcExOg;
                yield return RackIpc547G;
                yield return PanelIpc477E;
                yield return BoxIpc427E;
                yield return IndustrialTabletPC;
                yield return BoxIpc327E;
                yield return PanelIpc377E;
            }
        }

        /// <summary>
        /// The largest group. Its three list methods overlap without any of them being a subset of
        /// another, so choose the method by which names are needed.
        /// </summary>
        public struct IndustrialCommunication
        {
            //overview device types
            public const string Anlagenkonfiguration = "Anlagenkonfiguration";

            public const string AsInterface = "AsInterface";
            public const string AsInterfaceMaster = "AsInterfaceMaster";
            public const string AsInterfaceAccessories = "AsInterfaceAccessories";
            public const string CommunicationProcessorPc = "CommunicationProcessorPc";
            public const string CommunicationProcessorS7 = "CommunicationProcessorS7";
            public const string CompactRtu = "CompactRtu";
            public const string CompactSwitchModule = "CompactSwitchModule";
            /// <summary>
            /// The value is upper-case IWLAN, unlike the member name, and IWlan_DistanceCalculator
            /// uses the same casing; ordinal matches must use these exact forms.
            /// </summary>
            public const string IWlan = "IWLAN";
            public const string IwlanSystemConfigurator = "IwlanSystemConfigurator";
            public const string IWlan_DistanceCalculator = "IWLAN_DistanceCalculator";
            public const string NetworkTransitions = "NetworkTransitions";
            public const string OpticalLinkModules = "OpticalLinkModules";
            public const string ScalanceX000 = "ScalanceX000";
            public const string ScalanceXB000 = "ScalanceXB000";
            public const string ScalanceX100 = "ScalanceX100";
            public const string ScalanceXC100 = "ScalanceXC100";
            public const string ScalanceXR100WG = "ScalanceXR100WG";
            public const string ScalanceX200 = "ScalanceX200";
            public const string ScalanceXC200 = "ScalanceXC200";
            public const string ScalanceXF200 = "ScalanceXF200";
            public const string ScalanceXP200 = "ScalanceXP200";
            public const string ScalanceXB200 = "ScalanceXB200";
            public const string ScalanceX300 = "ScalanceX300";
            public const string ScalanceX500 = "ScalanceX500";
            public const string ScalanceXM400 = "ScalanceXM400";
            public const string ScalanceXR300 = "ScalanceXR300";
            public const string ScalanceXR300WG = "ScalanceXR300WG";
            public const string Telecontrol = "Telecontrol";
            public const string RemoteNetworks = "RemoteNetworks";
            public const string NetworkSecurity = "NetworkSecurity";
            public const string IoLink = "IoLink";
            public const string SimaticNetSoftware = "SimaticNetSoftware";
            public const string TelecontrolDevice = "TelecontrolDevice";
            public const string RemoteNetworksDevice = "RemoteNetworksDevice";
            public const string SinemaRemoteConnect = "SinemaRemoteConnect";

            /// <summary>
            /// Yields 31 of the 36 constants. IwlanSystemConfigurator, ScalanceXB000,
            /// ScalanceXC200, ScalanceXF200 and ScalanceXP200 are left out.
            /// </summary>
            public static IEnumerable<string> GetAll()
            {
                yield return OpticalLinkModules;
                yield return NetworkTransitions;
                yield return NetworkSecurity;
                yield return IWlan;
                yield return IWlan_DistanceCalculator;
                yield return Anlagenkonfiguration;
                yield return AsInterface;
                yield return AsInterfaceMaster;
                yield return AsInterfaceAccessories;
                yield return ScalanceX000;
                yield return ScalanceX100;
                yield return ScalanceXC100;
                yield return ScalanceXR100WG;
                yield return ScalanceX200;
                yield return ScalanceXB200;
                yield return ScalanceX300;
                yield return ScalanceXR300;
                yield return ScalanceXR300WG;
                yield return ScalanceXM400;
                yield return ScalanceX500;
                yield return CommunicationProcessorS7;
                yield return CommunicationProcessorPc;
                yield return CompactSwitchModule;
                yield return CompactRtu;
                yield return Telecontrol;
                yield return IoLink;
                yield return SimaticNetSoftware;
                yield return TelecontrolDevice;
                yield return RemoteNetworks;
                yield return RemoteNetworksDevice;
                yield return SinemaRemoteConnect;
            }

            /// <summary>
            /// Yields Scalance names only, including the four Scalance names that GetAll omits, in
            /// its own order rather than declaration order.
            /// </summary>
            public static IEnumerable<string> GetAllScalance()
            {
                yield return ScalanceX000;
                yield return ScalanceXB000;
                yield return ScalanceX100;
                yield return ScalanceXC100;
                yield return ScalanceX200;
                yield return ScalanceXC200;
                yield return ScalanceXP200;
                yield return ScalanceXF200;
                yield return ScalanceXP200;
                yield return ScalanceXB200;
                yield return ScalanceX300;
                yield return ScalanceX500;
                yield return ScalanceXM400;
                yield return ScalanceXR300;
                yield return ScalanceXR100WG;
                yield return ScalanceXR300WG;
            }

            /// <summary>
            /// Adds CommunicationProcessorS7 and CompactSwitchModule to Scalance names and leaves
            /// out ScalanceXF200, so its set differs from GetAllScalance in both directions.
            /// </summary>
            public static IEnumerable<string> GetSwitches()
            {
                yield return CommunicationProcessorS7;
                yield return CompactSwitchModule;
                yield return ScalanceX000;
                yield return ScalanceX100;
                yield return ScalanceX200;
                yield return ScalanceXC200;
                yield return ScalanceXP200;
                yield return ScalanceX300;
                yield return ScalanceX500;
                yield return ScalanceXB200;
                yield return ScalanceXC100;
                yield return ScalanceXM400;
                yield return ScalanceXR300;
                yield return ScalanceXB000;
                yield return ScalanceXR100WG;
                yield return ScalanceXR300WG;
            }
        }

        public struct OtherDevices
        {
            public const string OtherDevice = "OtherDevice";

            /// <summary>
            /// Wraps the single constant so GetConstants can forward it like the larger groups.
            /// </summary>
            public static IEnumerable<string> All
            {
                get { yield return OtherDevice; }
            }
        }

        public struct PlantConfigurations
        {
            public const string PlantConfiguration = "PlantConfiguration";

            /// <summary>
            /// Yields its single value; GetConstants does not reach this group.
            /// </summary>
            public static IEnumerable<string> GetAll()
            {
                yield return PlantConfiguration;
            }
        }

        public struct CablesAndPlugs
        {
            public const string CableAndPlug = "CableAndPlug";

            /// <summary>
            /// Yields one name, and nothing in this file calls it.
            /// </summary>
            public static IEnumerable<string> GetAll()
            {
                yield return CableAndPlug;
            }
        }

        public struct PowerSupplies
        {
            public const string SitopCompact = "SitopCompact";
            public const string LogoPower = "LogoPower";
            public const string SitopSmart = "SitopSmart";
            public const string SitopModular = "SitopModular";
            public const string SitopSystem = "SitopSystem";
            public const string SitopPsu8600 = "SitopPsu8600";
            public const string SitopLite = "SitopLite";
            /// <summary>
            /// The member name and value differ: the stored string is PowerSupply, and matches must
            /// use that form.
            /// </summary>
            public const string UnspecifiedPowerSupply = "PowerSupply"; // special device type for power supplies that are damaged/unknown in the stamdm data

            /// <summary>
            /// Yields all eight constants, with SitopLite before SitopSmart and SitopPsu8600 before
            /// SitopSystem, which differs from declaration order.
            /// </summary>
            public static IEnumerable<string> GetAll()
            {
                yield return SitopCompact;
                yield return LogoPower;
                yield return SitopLite;
                yield return SitopSmart;
                yield return SitopModular;
                yield return SitopPsu8600;
                yield return SitopSystem;
                yield return UnspecifiedPowerSupply;
            }
        }

        public struct PowerDistribution
        {
            /// <summary>
            /// nameof makes each value equal to its member name, e.g. SentronPac holds
            /// "SentronPac". Renaming a member therefore changes the string it stands for.
            /// </summary>
            public const string MoldedCaseCircuitBreakers3Va = nameof(MoldedCaseCircuitBreakers3Va);
            public const string OpenPowerSwitches3Wl = nameof(OpenPowerSwitches3Wl);
            public const string SentronPac = nameof(SentronPac);

            /// <summary>
            /// Yields the three constants with SentronPac second; GetConstants does not forward
            /// this group.
            /// </summary>
            public static IEnumerable<string> GetAll()
            {
                yield return MoldedCaseCircuitBreakers3Va;
                yield return SentronPac;
                yield return OpenPowerSwitches3Wl;
            }
        }

        /// <summary>
        /// These values equal the Sirius-marked constants of IndustrialControls. All here is what
        /// brings them into GetConstants.
        /// </summary>
        public struct Sirius
        {
            public const string Contactor = "Contactor";
            public const string ElectronicOverloadRelay = "ElectronicOverloadRelay";
            public const string MotorStarterProtector = "MotorStarterProtector";
            public const string ThermalOverloadRelay = "ThermalOverloadRelay";
            public const string LoadFeeder = "LoadFeeder";

            public static IEnumerable<string> All
            {
                get
                {
                    yield return Contactor;
                    yield return ElectronicOverloadRelay;
                    yield return MotorStarterProtector;
                    yield return ThermalOverloadRelay;
                    yield return LoadFeeder;
                }
            }
        }

        /// <summary>
        /// All DeviceTypes that are containing IO-Link Masters. Use to find a specific group of IO-Link Masters in a plant configuration.
        /// If all DeviceTypes from IO-Link Masters are required use DeviceTypes.IoSystems.All instead.
        /// </summary>
        public struct IoLinkMasters
        {
            /// <summary>
            /// Seven entries: S7_1200 from Controller plus six IoSystems values, each of which
            /// IoSystems.All also yields.
            /// </summary>
            public static IEnumerable<string> All
            {
                get
                {
                    yield return Controller.S1200;
                    yield return IoSystems.Sp;
                    yield return IoSystems.S;
                    yield return IoSystems.Al;
                    yield return IoSystems.Pro;
                    yield return IoSystems.Eco;
                    yield return IoSystems.EcoPn;
                }
            }
        }

        public struct Software
        {
            public const string Step7V13 = "STEP7V13"; //Belongs to step7v14. It's a device type though and therefore still has to be listed here.
            public const string Step7V14 = "STEP7V14";
            public const string Step7V5 = "STEP7V5";
            public const string WinCCflexible2008 = "WinCCflexible2008";
            public const string WinCCV13 = "WinCCV13";
            public const string WinCCV14 = "WinCCV14";
            public const string WinCCV62 = "WinCCV62";
            public const string WinCCV70 = "WinCCV70";
            public const string WinCCV72 = "WinCCV72";
            public const string WinCCV73 = "WinCCV73";
            public const string WinCCV74 = "WinCCV74";
            public const string OpenDevelopmentKit = "OpenDevelopmentKit";
            public const string OpenDevelopmentKitTarget = "OpenDevelopmentKitTarget";
            public const string OpenDevelopmentKitTargetBundle = "OpenDevelopmentKitTargetBundle";
            public const string SiplusRic = "SiplusRic";
            public const string MigrationConsultingSupport = "MigrationConsultingSupport";
            public const string ApplicationSoftwareMigration = "ApplicationSoftwareMigration";
            public const string RuntimeOptions = "RuntimeOptions";
            public const string RuntimeOptionsCPU = "RuntimeOptionsCPU";

            /// <summary>
            /// Yields all nineteen Software constants in declaration order.
            /// </summary>
            public static IEnumerable<string> GetAll()
            {
                yield return Step7V13;
                yield return Step7V14;
                yield return Step7V5;
                yield return WinCCflexible2008;
                yield return WinCCV13;
                yield return WinCCV14;
                yield return WinCCV62;
                yield return WinCCV70;
                yield return WinCCV72;
                yield return WinCCV73;
                yield return WinCCV74;
                yield return OpenDevelopmentKit;
                yield return OpenDevelopmentKitTarget;
                yield return OpenDevelopmentKitTargetBundle;
                yield return SiplusRic;
                yield return MigrationConsultingSupport;
                yield return ApplicationSoftwareMigration;
                yield return RuntimeOptions;
                yield return RuntimeOptionsCPU;
            }

            /// <summary>
            /// Uses ordinal, case-sensitive equality against eight WinCC constants, including
            /// WinCCflexible2008. For example, "WinCCV74" gives true, while "winccv74" and null
            /// give false.
            /// </summary>
            public static bool IsWinCc(string deviceType)
            {
                return deviceType == WinCCV14 || deviceType == WinCCV13 || deviceType == WinCCV62 ||
                       deviceType == WinCCV70 || deviceType == WinCCV72 || deviceType == WinCCV73 ||
                       deviceType == WinCCV74 || deviceType == WinCCflexible2008;
            }
        }

        public struct UnknownDeviceFamily
        {
            /// <summary>
            /// All is declared before the constant it yields; this works because a const is
            /// resolved at compile time.
            /// </summary>
            public static IEnumerable<string> All
            {
                get { yield return UnknownDeviceType; }
            }

            public const string UnknownDeviceType = "UnknownDeviceType";
        }

        /// <summary>
        /// Has no list member. GetConstants names only NetworkAccessories, and BusAdapter is not
        /// referenced anywhere in this file.
        /// </summary>
        public struct Accessories
        {
            public const string NetworkAccessories = "NetworkAccessories";
            public const string BusAdapter = "BusAdapter";
        }

        //to mark artificial helper devices
        public struct Internal
        {
            /// <summary>
            /// This value is yielded by none of the lists here, so GetConstants and the group
            /// enumerations never produce it.
            /// </summary>
            public const string FieldPgM5WithStep7V14 = "FieldPgM5WithStep7V14";
        }
    }
}
