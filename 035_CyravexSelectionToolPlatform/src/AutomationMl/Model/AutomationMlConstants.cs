/*
 * Collects the fixed strings and numbers used to build and read AutomationML (CAEX) documents:
 * element and attribute names, attribute data types, device-item type strings, type-identifier
 * prefixes and default values. Nested structs group the constants by role and hold only const
 * members, so they carry no state and are read through qualified names such as
 * AutomationMlConstants.Attributes.Name.OrderNumber. AutomationMlFactory assigns the Network
 * values as the Type of nodes and subnets. Several prefixes here match the strings stored in
 * AutomationMlMappings.
 */
using Cyravex.Business.SelectionTool;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Model
{
    internal class AutomationMlConstants
    {
        public struct Attributes
        {
            /// <summary>
            /// XML Schema built-in type names with the xs prefix, in the form an AttributeDataType
            /// holds; member by member they pair with the short names in Attributes.Type.
            /// </summary>
            public struct AutomationMlTypes
            {
                public const string Int = "xs:int";
                public const string Bool = "xs:boolean";
                public const string String = "xs:string";
            }

            /// <summary>
            /// Module is the first item of Cpu and Ps, and Submodule is the first item of Master
            /// and IoController, so a prefix or Contains test on the shorter value also hits the
            /// longer ones.
            /// </summary>
            public struct DeviceItemTypes
            {
                public const string Rack = "Rack";
                public const string Cpu = "Module, CPU";
                public const string Module = "Module";
                public const string Ps = "Module, PS";
                /// <summary>
                /// Master is IoController followed by ", MastersystemCarrier", so a StartsWith or
                /// Contains test against IoController also matches Master; only an exact comparison
                /// tells the two apart.
                /// </summary>
                public const string Master = "Submodule, Master, InterfaceSubmodule, MastersystemCarrier";
                public const string IoController = "Submodule, Master, InterfaceSubmodule";
                public const string Submodule = "Submodule";
                public const string Port = "Port, SubSubModule";
            }

            /// <summary>
            /// Attribute names on the CAEX root, its writer header and generic elements; Id and
            /// Name repeat the same strings found in ExternalInterface and InternalLink.
            /// </summary>
            public struct Document
            {
                //Writer header for caex file
                public const string AutomationMlVersion = "AutomationMLVersion";

                public const string DocumentVersions = "DocumentVersions";
                public const string DocumentIdentifier = "DocumentIdentifier";
                public const string Version = "Version";

                //Cax file
                public const string FileName = "FileName";

                /// <summary>
                /// AutomationMlFactory.CreateDocument fills SchemaVersion with "2.15", the same
                /// text as Values.V215.
                /// </summary>
                public const string SchemaVersion = "SchemaVersion";

                //Element attributes
                public const string Id = "ID";

                public const string Name = "Name";
                public const string AttributeDataType = "AttributeDataType";
                public const string RefRoleClassPath = "RefRoleClassPath";
                /// <summary>
                /// Xsi is the prefix bound to Values.XmlSchemaNameSpace; with
                /// Values.NnSchemaLocation it forms the standard xsi:noNamespaceSchemaLocation
                /// attribute, whose value would be the schema file named in Values.Contract.
                /// </summary>
                public const string Xsi = "xsi";
            }

            public struct ExternalInterface
            {
                public const string Id = "ID";
                public const string Name = "Name";
                public const string RefBaseClassPath = "RefBaseClassPath";
            }

            public struct InternalLink
            {
                public const string Name = "Name";
                /// <summary>
                /// RefPartnerSideA and RefPartnerSideB name the two ends of a CAEX InternalLink,
                /// each referring to an interface on one partner.
                /// </summary>
                public const string RefPartnerSideA = "RefPartnerSideA";
                public const string RefPartnerSideB = "RefPartnerSideB";
            }

            /// <summary>
            /// Names of the Attribute children of a device element; inside Attributes the bare word
            /// Name resolves to this struct, so the string constant must be reached as
            /// Document.Name.
            /// </summary>
            public struct Name
            {
                public const string PositionNumber = "PositionNumber";
                public const string BuiltIn = "BuiltIn";
                public const string FirmwareVersion = "FirmwareVersion";
                public const string DescriptionIndex = "DescriptionIndex";
                public const string Label = "Label";
                public const string TypeName = "TypeName";
                public const string DeviceItemType = "DeviceItemType";
                public const string OrderNumber = "OrderNumber";
                public const string LocationIdentifier = "LocationIdentifier";
                public const string PlantDesignation = "PlantDesignation";
                public const string Comment = "Comment";
                public const string NetworkAddress = "NetworkAddress";
                public const string SubnetMask = "SubnetMask";
                public const string DeviceNumber = "DeviceNumber";
                public const string InvariantType = "InvariantType";
                public const string RouterAddress = "RouterAddress";
                public const string DhcpClientId = "DhcpClientId";
                /// <summary>
                /// For nodes whose Type is Ethernet, the factory sets IpProtocolSelection to
                /// "Project", the same text as Values.DefaultIpProtocolSelection.
                /// </summary>
                public const string IpProtocolSelection = "IpProtocolSelection";
                public const string TypeIdentifier = "TypeIdentifier";
                public const string Type = "Type";
                /// <summary>
                /// DeviceTag is a single attribute name that contains a space and starts with the
                /// PlantDesignation text, so a prefix test on PlantDesignation also matches it.
                /// </summary>
                public const string DeviceTag = "PlantDesignation IEC";
            }

            /// <summary>
            /// Short type names that line up member for member with the xs-prefixed names in
            /// AutomationMlTypes.
            /// </summary>
            public struct Type
            {
                public const string Int = "int";
                public const string Bool = "bool";
                public const string String = "string";
            }

            /// <summary>
            /// All of the Et200Al, Et200Sp and ThinClient rack values below begin with
            /// RackTypeIdentifier, and every IPC and thin-client string in AutomationMlMappings
            /// begins with OrderNumberTypeIdentifier.
            /// </summary>
            public struct TypeIdentifier
            {
                public const string DeviceTypeIdentifier = "System:Device.";

                public const string RackTypeIdentifier = "System:Rack.";

                /// <summary>
                /// Each IpcExportTypes value contains this text after its order pattern, e.g.
                /// OrderNumber:6ES7647-8Bxxx-xxxx//Device for BoxIpc227E is
                /// OrderNumberTypeIdentifier, the pattern, then this suffix.
                /// </summary>
                public const string IpcTypeIdentifier = "//Device";

                public const string OrderNumberTypeIdentifier = "OrderNumber:";
            }

            public struct TypeNames
            {
                public const string Accessory = "Accessory";

                public const string ProfibusInterface = "DP interface";
                
                public const string ProfinetInterface = "PROFINET interface";

                /// <summary>
                /// ProfibusMpiInterface ends with the full ProfibusInterface text, so a suffix or
                /// Contains test on ProfibusInterface also matches it.
                /// </summary>
                public const string ProfibusMpiInterface = "MPI/DP interface";

                public const string Rail = "Rail";

                public const string Port = "Port";

                public const string Dp = "DP";

                /// <summary>
                /// CmDp, ProfibusInterface and ProfibusMpiInterface all contain Dp as a substring,
                /// so a Contains test on Dp hits all three.
                /// </summary>
                public const string CmDp = "CM DP Master/Slave";
            }

            public struct Values
            {
                /// <summary>
                /// True and False use the capitalised form produced by .NET bool.ToString(), not
                /// the lowercase literals of xs:boolean.
                /// </summary>
                public const string False = "False";
                public const string True = "True";

                public const string Any = "Any";

                /// <summary>
                /// Version strings without a prefix, except V14, which keeps a leading V.
                /// </summary>
                public const string V20 = "2.0";
                public const string V21 = "2.1";
                public const string V215 = "2.15";
                public const string V14 = "V1.4";

                public const string Recommendations = "Recommendations";

                public const string Arapc = "AR APC";

                public const string V100 = "1.0.0";

                public const string NnSchemaLocation = "noNamespaceSchemaLocation";

                /// <summary>
                /// Contract is the CAEX 2.15 schema file name, consistent with V215.
                /// </summary>
                public const string Contract = "CAEX_ClassModel_V2.15.xsd";

                public const string XmlSchemaNameSpace = "http://www.w3.org/2001/XMLSchema-instance";

                public const string DefaultIpProtocolSelection = "Project";

                public const int DefaultRackPositionNumber = 0;

                public const int DefaultBusAdapterPositionNumber = 127;

                //ET200-AL

                //ET200AL central rack
                public struct Et200Al
                {
                    public const string CentralRack = "System:Rack.ET200AL";

                    /// <summary>
                    /// ExtensionRack is CentralRack followed by "/Extension", so a StartsWith test
                    /// on CentralRack matches both and only an exact comparison separates them.
                    /// </summary>
                    public const string ExtensionRack = "System:Rack.ET200AL/Extension";
                }

                //ET200-Sp

                //ET200AL extension rack
                public struct Et200Sp
                {
                    /// <summary>
                    /// Begins with System:Rack.ET200SP rather than the Et200Al prefix, so tests on
                    /// Et200Al.CentralRack do not match it.
                    /// </summary>
                    public const string Et200AlExtensionRack = "System:Rack.ET200SP/ALExtension";
                }

                //ThinClient rack
                public struct ThinClient
                {
                    /// <summary>
                    /// ThinClient is also the value AutomationMlMappings.DeviceTypes gives for the
                    /// three thin-client keys.
                    /// </summary>
                    public const string Rack = "System:Rack.ThinClient";
                }

                public struct Profibus
                {
                    public const int Number = 1;

                    public const string ProfibusIoSystemName = "DP-Mastersystem";
                }

                public struct Profinet
                {
                    public const int Number = 100;

                    public const string ProfinetIoSystemName = "PROFINET IO-System";
                }

                public const string HeadModule = "HeadModule";
            }
        }

        /// <summary>
        /// Names of CAEX XML elements, as opposed to the attribute names grouped under Attributes.
        /// </summary>
        public struct Elements
        {
            public const string AdditionalInformation = "AdditionalInformation";
            public const string Document = "Document";
            public const string ExternalInterface = "ExternalInterface";
            public const string InternalElement = "InternalElement";
            public const string InternalLink = "InternalLink";
            public const string Attribute = "Attribute";
            public const string Value = "Value";
            public const string SupportedRoleClass = "SupportedRoleClass";
            public const string InstanceHierarchy = "InstanceHierarchy";

            /// <summary>
            /// Child elements of the CAEX WriterHeader block; WriterId and WriterVendorUrl hold the
            /// capitalised ID and URL spellings of the element names.
            /// </summary>
            public struct WriterHeaders
            {
                public const string WriterHeader = "WriterHeader";
                public const string WriterName = "WriterName";
                public const string WriterId = "WriterID";
                public const string WriterVendor = "WriterVendor";
                public const string WriterVendorUrl = "WriterVendorURL";
                public const string WriterVersion = "WriterVersion";
                public const string WriterRelease = "WriterRelease";
                public const string LastWritingDateTime = "LastWritingDateTime";
            }
        }

        /// <summary>
        /// FrontPlugTypes and TerminalModuleTypes share the ScrewContact and SpringContact strings,
        /// so one of those values alone does not show which set it came from.
        /// </summary>
        public struct FrontPlugTypes
        {
            public const string ScrewContact = "TiaPortalOpenness.Import.Accessory.ScrewContact";
            public const string PushIn = "TiaPortalOpenness.Import.Accessory.PushIn";
            public const string SpringContact = "TiaPortalOpenness.Import.Accessory.SpringContact";
            public const string CrimpContact = "TiaPortalOpenness.Import.Accessory.CrimpContact";
        }

        /// <summary>
        /// AutomationMlFactory maps Ethernet and "Profinet" to Ethernet, Profibus to Profibus and
        /// "AsInterface" to Asi, and returns null for any other network type, Mpi included.
        /// </summary>
        public struct Network
        {
            public const string Ethernet = "Ethernet";
            public const string Profibus = "Profibus";
            public const string Asi = "Asi";
            public const string Mpi = "Mpi";
            /// <summary>
            /// IpcWildcard is the same character as the x runs in the IPC export patterns of
            /// AutomationMlMappings.
            /// </summary>
            public const char IpcProfinet = 'z';
            public const char IpcProfibus = 'y';
            public const char IpcWildcard = 'x';
            public const string ProcessorOptionName = "Prozessor";
        }

        /// <summary>
        /// These strings equal the two values that AutomationMlMappings.DeviceTypes lists under the
        /// NetworkTransitions key.
        /// </summary>
        public struct NetworkTransitions
        {
            public const string Asi = "LINKS/DPASi";
            public const string IePb = "LINKS/IePb";
        }

        public struct S71500SoftwareController
        {
            public const string DownloadOrDvd = "SoftwareControllerConfigurator.MainPage.DownloadOrDvd";
            public const string AssociateWithIpc = "SoftwareControllerConfigurator.MainPage.AssociateWithIpc";
            public const string ExistingIpc = "SoftwareControllerConfigurator.MainPage.ExistingIpc";
            /// <summary>
            /// TypeIdentifierF is TypeIdentifier plus " F", so a StartsWith or Contains test on
            /// TypeIdentifier also matches the F variant.
            /// </summary>
            public const string TypeIdentifier = "CPU 1507S";
            public const string TypeIdentifierF = "CPU 1507S F";
        }

        public struct TerminalModuleTypes
        {
            public const string ScrewContact = "TiaPortalOpenness.Import.Accessory.ScrewContact";
            public const string FastConnect = "TiaPortalOpenness.Import.Accessory.FastConnect";
            public const string SpringContact = "TiaPortalOpenness.Import.Accessory.SpringContact";
        }

        /// <summary>
        /// Cpu here is "CPU", whereas DeviceItemTypes.Cpu is "Module, CPU"; the two sets are
        /// separate vocabularies whose strings do not match each other.
        /// </summary>
        public struct Types
        {
            public const string Rack = "Rack";
            public const string Module = "Module";
            public const string Device = "Device";
            public const string Cpu = "CPU";
            public const string NetworkInterfaceOrNetworkPort = "NetworkInterfaceOrNetworkPort";
            public const string LogicalConnection = "LogicalConnection";
        }
    }
}
