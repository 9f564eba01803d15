/*
 * Defines the shared vocabulary of text constants that article records use. Keys lists the
 * property names an article can carry, and Values lists the texts and flags those properties take,
 * above all the article group names. Every member is const, static or a nested type, so the
 * structs carry no instance state and need no setup or call order. The only logic sits in
 * Values.ArticleGroup, where iterator properties yield fixed sets of group names and two helpers
 * test a group name against the analog and digital sets by exact, case-sensitive text match.
 * Because everything is compared as text, a stored value matches only when it equals the constant
 * character for character.
 */
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.Business.SelectionTool.Model {
    /// <summary>
    /// Serves only as a container. All its nested members are const, static or nested types, so an
    /// instance holds no data and default(ArticleProperties) is the same as any other instance.
    /// </summary>
    public struct ArticleProperties {
        /// <summary>
        /// Property names, kept as const strings. The C# compiler copies a const's text into every
        /// place that uses it, so a changed value reaches other assemblies only once they are
        /// rebuilt, and data stored under the old text stops matching. A few members' texts differ
        /// from their identifiers in case or wording, so lookups should go through the constant
        /// rather than a retyped name.
        /// </summary>
        public struct Keys {
            public const string ProductPhaseOutStarted = "ProductPhaseOutStarted";

            public const string DontCacheAccessoriesSelection = "DontCacheAccessoriesSelection";

            /// <summary>Index es in dem geprüft werden sollte.</summary>
            public const string ControlElementsDependenceSlotIndex = "ControlElementsDependenceSlotIndex";

            /// <summary>0 Wenn kein Adressraum</summary>
            public const string AddressSpaceCanOpen = "AddressSpaceCanOpen";

            /// <summary>
            /// Most keys store exactly their identifier as text, for example BaseXaml holds
            /// "BaseXaml". Two pieces of data agree on a key through that text, not through the
            /// identifier.
            /// </summary>
            public const string BasedOnMlfb = "BasedOnMlfb";
            public const string BaseXaml = "BaseXaml";
            public const string BasisConfigurationOptionSet = "BasisConfigurationOptionSet";
            public const string DeratingBytes = "DeratingBytes";
            
            /// <summary>1: Der FX Rack ist modular</summary>
            public const string IsModular = "IsModular";

            /// <summary>
            ///     Bestimmt ob ein Modul das alleine steckt dass für dieses Media Modul auch in einem separaten Rack gesteckt
            ///     werden kann.
            /// </summary>
            public const string ModuleInSeparateRack = "ModuleInSeparateRack";
            /// <summary>
            /// The optical port keys here are separate texts from the two BFOC port keys at the end
            /// of Keys, so each one is looked up on its own and a value under one is not found
            /// under another.
            /// </summary>
            public const string PortOpticalTypeMediaModule = "PortOpticalTypeMediaModule";
            public const string PortTypeOptical = "PortTypeOptical";
            public const string PortsOptical = "PortsOptical";
            public const string PortsElectric = "PortsEletric";
            public const string CentralManaged = "CentralManaged";
            /// <summary>
            /// Values.AntennaCharacteristic has the same name and lists three texts. Nothing in
            /// these structs ties the key to those values beyond the shared name.
            /// </summary>
            public const string AntennaCharacteristic = "AntennaCharacteristic";

            /// <summary>
            ///     powermodule dependencies
            /// </summary>
            public const string BufferTime = "BufferTime";
            public const string ControlCabinetFeedthroughEnabled = "ControlCabinetFeedthroughEnabled";

            /// <summary>
            ///     Zuweisung des Datenspaltes Eec zur Derstellung der IW-Lan Produkte
            /// </summary>
            public const string Eec = "Eec";
            public const string Milestone = "Milestone";
            public const string Design = "Design";
            public const string CommunicationProcessorWireless = "CommunicationProcessorWireless";
            public const string AdvancedEnvironmentalConditions = "AdvancedEnvironmentalConditions";
            public const string CanUseCPlug = "CanUseCPlug";
            /// <summary>
            /// Four keys whose identifiers share an IO-Link prefix. The byte-size texts sit in the
            /// Values struct named like the AddressSpaceIoLinkMaster key further down.
            /// </summary>
            public const string IoLinkAdditionalPortCount = "IoLinkAdditionalPortCount";
            public const string IoLinkListCount = "IoLinkListCount";
            public const string IoLinkPortNumber = "IoLinkPortNumber";
            public const string IoLinkAddressSpaceMax = "IoLinkAddressSpaceMax";
            public const string WlanProductLine = "IWlanProductLine";
            public const string UnknownArticle = "UnknownArticle";
            public const string AccessPointMode = "AccessPointMode";
            
            /// <summary>
            /// Device-type and GSD identifier keys. The five texts are distinct, so one record can
            /// hold all of them side by side, and GsdId further down is a sixth, separate key.
            /// </summary>
            public const string DeviceType = "DeviceType";
            public const string GsdIdProfibus = "GsdIdProfibus";
            public const string GsdIdCurrent = "GsdIdCurrent";
            public const string GsdIdEt200Sp = "GsdIdEt200Sp";
            public const string GsdIdEt200SpProfiBus = "GsdIdEt200SpProfiBus";

            /// <summary>
            ///     Rohversion der HSP aus der Datenbank: Nur Hauptversion angegeben
            /// </summary>
            public const string HspVersion = "HspVersion";
            /// <summary>
            /// RackLengthActiv, RackLength and RackHeight are three independent keys.
            /// Values.RackLength and Values.RackHeight, named like the last two, both offer the
            /// text "Auto".
            /// </summary>
            public const string RackLengthActiv = "RackLengthActiv";
            public const string RackLength = "RackLength";
            public const string RackHeight = "RackHeight";
            /// <summary>
            /// Values has a struct of the same name listing four byte sizes for this key.
            /// </summary>
            public const string AddressSpaceSerialInterface = "AddressSpaceSerialInterface";
            public const string MaxDeviceWidth = "MaxDeviceWidth";
            public const string AddressSpaceIoLinkMaster = "AddressSpaceIoLinkMaster";
            public const string FrontConnectorCount = "FrontConnectorCount";
            public const string AddPenBlock = "AddPenBlock";
            public const string Ethernet = "Ethernet";
            /// <summary>
            /// Four accessory keys with a common prefix. Two of them, the front plug and terminal
            /// module keys, have Values structs of the same name further down, and those structs
            /// share two contact texts.
            /// </summary>
            public const string TiaPortalAccessoryMemoryCard = "TiaPortalAccessoryMemoryCard";
            public const string TiaPortalAccessoryFrontPlug = "TiaPortalAccessoryFrontPlug";
            public const string TiaPortalAccessoryBusAdapter = "TiaPortalAccessoryBusAdapter";
            public const string TiaPortalAccessoryTerminalModule = "TiaPortalAccessoryTerminalModule";
            /// <summary>
            /// Three identifier keys whose texts differ only in the middle word (Rack, Device or
            /// none), so a slip in that word lands silently on a different key.
            /// </summary>
            public const string AmlRackTypeIdentifier = "AmlRackTypeIdentifier";
            public const string AmlDeviceTypeIdentifier = "AmlDeviceTypeIdentifier";
            public const string AmlTypeIdentifier = "AmlTypeIdentifier";
            public const string ExpandFirstSubItem = "ExpandFirstSubItem";
            public const string PmdProductGroup = "PmdProductGroup";
            public const string Gck = "Gck";
            public const string ProtectionClass = "ProtectionClass";
            public const string AccessoryType = "AccessoryType";
            public const string AccessoryTypeSerialization = "AccessoryTypeSerialization";
            public const string AdditionalInfo = "AdditionalInfo";
            /// <summary>
            /// Address-space keys. These identifiers use "Adress", while AddressSpacePowermodule
            /// and the later AddressSpaceInput use "Address". AdressSpaceInput and
            /// AddressSpaceInput are therefore two separate keys, and a value stored under one is
            /// not found under the other.
            /// </summary>
            public const string AdjustedAddressSpace = "AdjustedAddressSpace";
            public const string AdressSpace = "AdressSpace";
            public const string AdressSpaceInput = "AdressSpaceInput";
            public const string AdressSpaceOutput = "AdressSpaceOutput";
            public const string AddressSpacePowermodule = "AddressSpacePowermodule";
            /// <summary>
            /// Analog resolution and count keys come in input, output and combined forms, each with
            /// its own text. AnalogResolution is not a shorthand for either of the directed keys.
            /// </summary>
            public const string AnalogInputResolution = "AnalogInputResolution";
            public const string AnalogOutputResolution = "AnalogOutputResolution";
            public const string AnalogInputCount = "AnalogInputCount";
            public const string AnalogOutputCount = "AnalogOutputCount";
            public const string AnalogResolution = "AnalogResolution";
            /// <summary>
            /// This key shares its name with Values.ArticleGroup, the largest value set in these
            /// structs. ArticleSubgroup has no matching struct under Values.
            /// </summary>
            public const string ArticleGroup = "ArticleGroup";
            public const string ArticleImage = "ArticleImage";
            public const string ArticleNotForDeviceCreation = "ArticleNotForDeviceCreation";
            public const string NeedArticleForDeviceCreation = "NeedArticleForDeviceCreation";
            public const string ArticleStatus = "ArticleStatus";
            public const string ArticleSubgroup = "ArticleSubgroup";
            public const string ArticleText = "ArticleText";
            /// <summary>
            /// Values.ArticleTypes, whose name is close to this key, holds both a one-letter and a
            /// full-word text for each kind.
            /// </summary>
            public const string ArticleTyp = "ArticleTyp";
            /// <summary>
            /// Values.AuxTerminal, named like this key, holds bool constants rather than strings.
            /// </summary>
            public const string AuxTerminal = "AuxTerminal";
            /// <summary>
            /// CpuBaseLoad, CpuAxisFactor and the later RttCpuBaseLoad are three separate CPU load
            /// keys, none derived from another.
            /// </summary>
            public const string CpuBaseLoad = "CpuBaseLoad";
            public const string CpuAxisFactor = "CpuAxisFactor";
            public const string MotionEnabled = "MotionEnabled";
            /// <summary>
            /// Count keys for the axis kinds and the external encoder; OutputsCount further down is
            /// a separate count key.
            /// </summary>
            public const string AxisNumber = "AxisNumber";
            public const string RotationAxisNumber = "RotationAxisNumber";
            public const string PositionAxisNumber = "PositionAxisNumber";
            public const string SynchronizationAxisNumber = "SynchronizationAxisNumber";
            public const string ExternalEncoderNumber = "ExternalEncoderNumber";
            public const string MotionTakt = "MotionTakt";
            public const string NoDisableByOverload = "NoDisableByOverload";
            public const string BasicMlfb = "BasicMlfb";
            public const string OutputsCount = "OutputsCount";
            /// <summary>
            /// Motion-control keys follow one naming scheme. Each of seven object kinds (rotation,
            /// position and synchronization axis, external encoder, measuring input, output cam,
            /// cam track) has one BaseLoad and one Factor key, 14 texts, and the cam track has one
            /// more Factor variant. Only the texts listed here exist.
            /// </summary>
            public const string MotionControlRotationAxisBaseLoad = "MotionControlRotationAxisBaseLoad";
            public const string MotionControlRotationAxisFactor = "MotionControlRotationAxisFactor";
            public const string MotionControlPositionAxisBaseLoad = "MotionControlPositionAxisBaseLoad";
            public const string MotionControlPositionAxisFactor = "MotionControlPositionAxisFactor";
            public const string MotionControlSynchronizationAxisBaseLoad = "MotionControlSynchronizationAxisBaseLoad";
            public const string MotionControlSynchronizationAxisFactor = "MotionControlSynchronizationAxisFactor";
            public const string MotionControlExternalEncoderBaseLoad = "MotionControlExternalEncoderBaseLoad";
            public const string MotionControlExternalEncoderFactor = "MotionControlExternalEncoderFactor";
            public const string MotionControlMeasuringInputBaseLoad = "MotionControlMeasuringInputBaseLoad";
            public const string MotionControlMeasuringInputFactor = "MotionControlMeasuringInputFactor";
            public const string MotionControlOutputCamBaseLoad = "MotionControlOutputCamBaseLoad";
            public const string MotionControlOutputCamFactor = "MotionControlOutputCamFactor";
            public const string MotionControlCamTrackBaseLoad = "MotionControlCamTrackBaseLoad";
            public const string MotionControlCamTrackFactor = "MotionControlCamTrackFactor";
            public const string MotionControlCamTrackFactorOc = "MotionControlCamTrackFactorOC";
            /// <summary>
            /// Credit keys: one CPU maximum plus one credit per object kind, nine texts in all. The
            /// cam disc has a credit key but no BaseLoad or Factor key above.
            /// </summary>
            public const string MotionControlCpuMaxCredit = "MotionControlCpuMaxCredit";
            public const string MotionControlRotationAxisCredit = "MotionControlRotationAxisCredit";
            public const string MotionControlPositionAxisCredit = "MotionControlPositionAxisCredit";
            public const string MotionControlSynchronizationAxisCredit = "MotionControlSynchronizationAxisCredit";
            public const string MotionControlExternalEncoderCredit = "MotionControlExternalEncoderCredit";
            public const string MotionControlMeasuringInputCredit = "MotionControlMeasuringInputCredit";
            public const string MotionControlOutputCamCredit = "MotionControlOutputCamCredit";
            public const string MotionControlCamTrackCredit = "MotionControlCamTrackCredit";
            public const string MotionControlCamDiscCredit = "MotionControlCamDiscCredit";
            public const string BuType = "BuType";
            public const string CanNotBePluggedWithArticleGroup = "CanNotBePluggedWithArticleGroup";
            public const string ColourCode = "ColourCode";
            public const string CompositeMlfb = "CompositeMlfb";
            /// <summary>
            /// ConcurrencyFactor and SimultaneityFactor further down are two different keys.
            /// Neither is an alias of the other.
            /// </summary>
            public const string ConcurrencyFactor = "ConcurrencyFactor";
            public const string CurrentConsumptionMax = "CurrentConsumptionMax";
            public const string DataRate = "DataRate";
            public const string TransmitPowerAttenuation = "TransmitPowerAttenuation";
            public const string WlanParticipant = "WlanParticipant";
            /// <summary>
            /// Four keys that differ only in suffix and letter case. IpcfMcclient keeps its
            /// lower-case c in both identifier and text, so its text matches only in that form.
            /// </summary>
            public const string IpcfMcAp = "IpcfMcAp";
            public const string IpcfMcclient = "IpcfMcclient";
            public const string IpcfAp = "IpcfAp";
            public const string IpcfClient = "IpcfClient";
            public const string RadioCardsCount = "RadioCardsCount";
            /// <summary>
            /// Mast, wall and roof mounting are three separate keys rather than one key with three
            /// values.
            /// </summary>
            public const string AntennaMastMounting = "AntennaMastMounting";
            public const string AntennaWallMounting = "AntennaWallMounting";
            public const string AntennaRoofMounting = "AntennaRoofMounting";
            public const string AntennaConnectionType = "AntennaConnectionType";
            public const string AntennaInternalCount = "AntennaInternalCount";
            /// <summary>
            /// Two accessory connection keys told apart by a numeric suffix.
            /// Values.WlanConnectionTypes lists three connector texts.
            /// </summary>
            public const string AccessoryConnectionType1 = "AccessoryConnectionType1";
            public const string AccessoryConnectionType2 = "AccessoryConnectionType2";
            /// <summary>
            /// Values.ArticleGroup holds four texts, AntennaGroup1 to AntennaGroup4, which begin
            /// with this key's text.
            /// </summary>
            public const string AntennaGroup = "AntennaGroup";
            public const string DirectConnectionOnly = "DirectConnectionOnly";
            public const string AntennaConnectionsCount = "AntennaConnectionsCount";
            /// <summary>
            /// Band keys come in pairs, one for 2 GHz and one for 5 GHz, for gain, usability and,
            /// further down, attenuation. Each band is its own key, so a value for one band says
            /// nothing about the other.
            /// </summary>
            public const string AntennaGain2GHz = "AntennaGain2GHz";
            public const string AntennaGain5GHz = "AntennaGain5GHz";
            public const string AntennaUserableFor2GHz = "AntennaUserableFor2GHz";
            public const string AntennaUserableFor5GHz = "AntennaUserableFor5GHz";
            public const string AmountAntenna = "AmountAntenna";
            public const string AntennaOutsideEnabled = "AntennaOutsideEnabled";
            public const string NeedHeatsink = "NeedHeatsink";
            public const string Attenuation2GHz = "Attenuation2GHz";
            public const string Attenuation5GHz = "Attenuation5GHz";
            public const string AntennaDistance = "AntennaDistance";
            public const string AntennaDirectMounting = "AntennaDirectMounting";
            public const string AntennaConnectionDesgin = "AntennaConnectionDesign";
            public const string AntennaAngled = "AntennaAngled";
            /// <summary>
            /// Cable-length keys for the point pairs among four points: access point, cabinet
            /// feedthrough, lightning protection and antenna. Four points give 4×3/2 = 6 unordered
            /// pairs. Each pair has exactly one key, named from one end to the other, so the
            /// reverse order, such as antenna to access point, has no key of its own.
            /// </summary>
            public const string AccessPointToAntennaLength = "AccessPointToAntennaLength";
            public const string AccessPointToControllCabinetFeedthroughLength = "AccessPointToControllCabinetFeedthroughLength";
            public const string AccessPointToLightningProtectionLength = "AccessPointToLightningProtectionLength";
            public const string ControllCabinetFeedthroughToAntennaLength = "ControllCabinetFeedthroughToAntennaLength";
            public const string ControllCabinetFeedthroughToLightningProtectionLength = "ControllCabinetFeedthroughToLightningProtectionLength";
            public const string LightningProtectionToAntennaLength = "LightningProtectionToAntennaLength";
            public const string ParticipantGroup = "ParticipantGroup";
            public const string Country = "Country";
            public const string WlanStandard = "WlanStandard";
            public const string WlanChannel = "WlanChannel";
            public const string ProfiNet = "ProfiNet";
            public const string ChannelWidth = "ChannelWidth";
            public const string GuardInterval = "GuardInterval";
            public const string ConnectorType = "ConnectorType";
            /// <summary>
            /// Supply and encoder current keys. Phases L1 and L2 are split into separate keys
            /// rather than held as one value.
            /// </summary>
            public const string CurrentSupplyL1 = "CurrentSupplyL1";
            public const string CurrentSupplyL2 = "CurrentSupplyL2";
            public const string CurrentL1 = "EncoderCurrent";
            public const string Description = "Description";
            
            /// <summary>
            /// Consumption keys per phase. They stand beside CurrentConsumptionMax above and the
            /// relay and backplane consumption keys further down, each a separate text.
            /// </summary>
            public const string CurrentConsumptionL1 = "CurrentConsumptionL1";
            public const string CurrentConsumptionL2 = "CurrentConsumptionL2";
            public const string ClientMode = "ClientMode";
            public const string DescriptionSpecific = "DescriptionSpecific";
            public const string ExZone = "ExZone";
            /// <summary>
            /// Reaction time has one key for input and one for output, not one key with a direction
            /// value.
            /// </summary>
            public const string ReactionTimeInput = "ReactionTimeInput";
            public const string ReactionTimeOutput = "ReactionTimeOutput";
            public const string RttCpuBaseLoad = "RttCpuBaseLoad";
            public const string CurrentConsumtion = "CurrentConsumtion";
            public const string RelayCurrentConsumption = "RelayCurrentConsumption";
            /// <summary>
            /// ConfigurationControl and ConfigurationControlBaseUnit are two keys.
            /// Values.ConfigurationControl, named like the first, holds five texts.
            /// </summary>
            public const string ConfigurationControl = "ConfigurationControl";
            public const string ConfigurationControlBaseUnit = "ConfigurationControlBaseUnit";
            public const string ConnectWithDc24VoltNetwork = "ConnectWithDc24VoltNetwork";
            public const string CreatedByAutoRule = "CreatedByAutoRule";
            public const string Depth = "Depth";
            public const string CreationByAssistent = "CreationByAssistent";
            public const string Condensation = "Condensation";
            public const string ConductorConnectionsMax = "ConductorConnectionsMax";
            public const string DeviceFamilyText = "DeviceFamilyText";
            public const string EN50155 = "EN50155";
            public const string SiplusExtremeRail = "SiplusExtremeRail";
            public const string SiplusRailType = "SiplusRailType";
            /// <summary>
            /// Energy meter and transformer keys. Primary and secondary are separate keys for both
            /// current and cable diameter, and Values.EnergyTransformerConnectionType offers
            /// "OnePhase" and "ThreePhase".
            /// </summary>
            public const string EnergyMeter = "EnergyMeter";
            public const string EnergyTransformerPrimaryCurrent= "EnergyTransformerPrimaryCurrent";
            public const string EnergyTransformerSecondaryCurrent= "EnergyTransformerSecondaryCurrent";
            public const string EnergyTransformerConnectionType= "EnergyTransformerConnectionType";
            public const string EnergyTransformerMeasurementAccuracy = "EnergyTransformerMeasurementAccuracy";
            public const string EnergyTransformerSecondaryCableDiameter = "EnergyTransformerSecondaryCableDiameter";
            public const string EnergyTransformerPrimaryCableDiameter = "EnergyTransformerPrimaryCableDiameter";
            public const string EnergyTransformerRatedLoad = "EnergyTransformerRatedLoad";

            public const string ConformalCoating = "ConformalCoating";
            public const string DeviceTag = "DeviceTag";
            /// <summary>
            /// Digital channel keys. Values has structs named like DigitalInputChannelUsage,
            /// DigitalOutputCurrent and DigitalOutputType, and their relay texts differ: "Relay"
            /// for the current and "Relais" for the type.
            /// </summary>
            public const string DigitalInputChannelUsage = "DigitalInputChannelUsage";
            public const string DigitalInputCount = "DigitalInputCount";
            public const string DigitalOutputCount = "DigitalOutputCount";
            public const string DigitalOutputCurrent = "DigitalOutputCurrent";
            public const string DigitalOutputType = "DigitalOutputType";
            public const string DigitalOutputVoltage = "DigitalOutputVoltage";
            public const string DigitalOutputVoltageType = "DigitalOutputVoltageType";
            /// <summary>
            /// Values.Einspeisung, named like this key, offers exactly two texts.
            /// </summary>
            public const string Einspeisung = "Einspeisung";
            public const string EncoderCurrent = "EncoderCurrent";
            /// <summary>
            /// FailsafeType plus two keys naming SIL levels. Values.FailsafeType holds "Sil2",
            /// "Sil3" and "None", and the same "Sil2" text also appears in Values.ArticleGroup, so
            /// one string can be both a failsafe value and an article group.
            /// </summary>
            public const string FailsafeType = "FailsafeType";
            public const string FailsafeTypeSil2 = "FailsafeTypeSil2";
            public const string FailsafeTypeSil2Sil3 = "FailsafeTypeSil2Sil3";
            public const string FixingS71500Rail = "FixingS71500Rail";
            public const string FixingWallFastening = "FixingWallFastening";
            public const string FunctionKeyCount = "FunctionKeyCount";
            public const string GeneratedByMultiplier = "GeneratedByMultiplier";
            /// <summary>
            /// GsdId is separate from the GsdId* keys above. The version revision is kept per bus,
            /// one key for each.
            /// </summary>
            public const string GsdId = "GsdId";
            public const string GsdVersionRevisionProfibus = "GsdVersionRevisionProfibus";
            public const string GsdVersionRevisionProfinet = "GsdVersionRevisionProfinet";
            public const string GsmOnly = "GsmOnly";
            public const string FirstElectronicModuleSlotPosition = "FirstElectronicModuleSlotPosition";
            public const string AnalogModuleHartVariables = "AnalogModuleHartVariables";
            /// <summary>
            /// LengthUsable, Length, Height, Width and Depth are separate dimension keys spread
            /// through Keys. The list is not alphabetical, so search by name rather than position.
            /// </summary>
            public const string LengthUsable = "LengthUsable";
            public const string Height = "Height";
            public const string HeighWithReferenceLabel = "HeighWithReferenceLabel";
            public const string HideInProductSearch = "HideInProductSearch";
            public const string HideDeviceTypeInAssistent = "HideDeviceTypeInAssistent";
            public const string HwConfigMlfb = "HwConfigMlfb";
            public const string DescriptionInIdentConfigurator = "DescriptionInIdentConfigurator";
            public const string InfeedBySeparateDc24VoltPowerSupply = "InfeedBySeparateDc24VoltPowerSupply";
            public const string HighAvailability = "HighAvailability";
            public const string InrushCurrent = "InrushCurrent";
            public const string IntegrationToStep7 = "IntegrationToStep7";
            public const string IntegrationToStep7TiaPortal = "IntegrationToStep7TiaPortal";
            public const string IntegratedObjectiveMlfb = "IntegratedObjectiveMlfb";
            public const string InternalAntenna = "InternalAntenna";
            public const string IsInvalidIpcConfiguration = "IsInvalidIpcConfiguration";
            public const string IsOrder = "IsOrder";
            public const string Kbus = "Kbus";
            public const string Length = "Length";
            public const string LogicalNetXaml = "LogicalNetXaml";
            /// <summary>
            /// Load-current keys for 20 A and 40 A. Values.ArticleGroup has main-module texts with
            /// the same two current suffixes.
            /// </summary>
            public const string LoadCurrent20A = "LoadCurrent20A";
            public const string LoadCurrent40A = "LoadCurrent40A";
            /// <summary>
            /// Max* keys are separate from their counterparts without the prefix, for example
            /// MaxAnalogInputCount and AnalogInputCount. A maximum is never read under the plain
            /// key.
            /// </summary>
            public const string MaxAllowedOpeners = "MaxAllowedOpeners";
            public const string MaxAnalogModulesCount = "MaxAnalogModulesCount";
            public const string MaxAnalogInputCount = "MaxAnalogInputCount";
            public const string MaxAnalogOutputCount = "MaxAnalogOutputCount";
            public const string MaxDigitalInputCount = "MaxDigitalInputCount";
            public const string MaxDigitalOutputCount = "MaxDigitalOutputCount";
            /// <summary>
            /// The maximum address-space keys also use the "Adress" spelling, except
            /// MaxAddressSpaceExtension. Copying one identifier's spelling to another gives a key
            /// that does not exist.
            /// </summary>
            public const string MaxAdressSpace = "MaxAdressSpace";
            public const string MaxAdressSpaceInput = "MaxAdressSpaceInput";
            public const string MaxAdressSpaceOutput = "MaxAdressSpaceOutput";
            public const string MaxAddressSpaceExtension = "MaxAddressSpaceExtension";
            public const string MaxBackplaneBusWidth = "MaxBackplaneBusWidth";
            public const string MaxCommunicationProcessorCount = "MaxCommunicationProcessorCount";
            public const string MaxExtensionRacks = "MaxExtensionRacks";
            public const string MaxPowerSupplyRacks = "MaxPowerSupplyRacks";
            public const string MaxModuleCount = "MaxModuleCount";
            public const string MaxModuleCountPerRack = "MaxModuleCountPerRack";
            public const string MaxModuleCountPerCpu = "MaxModuleCountPerCpu";
            public const string MaxProposedOrderQuantity = "MaxProposedOrderQuantity";
            public const string MaxReferenceDataAdressSpace = "MaxReferenceDataAdressSpace";
            public const string MaxRackCount = "MaxRackCount";
            /// <summary>
            /// Sum-current maxima come as plain, 400 V and 500 V keys, plus
            /// MinimumMaxSumCurrent500V. The SumCurrent keys further down mirror them without the
            /// Max prefix, with MinSumCurrent500V as the minimum counterpart.
            /// </summary>
            public const string MaxSumCurrent = "MaxSumCurrent";
            public const string MaxLoadPower = "MaxLoadPower";
            public const string MaxSumCurrent400V = "MaxSumCurrent400V";
            public const string MaxSumCurrent500V = "MaxSumCurrent500V";
            public const string MinimumMaxSumCurrent500V = "MinimumMaxSumCurrent500V";
            public const string Memory = "Memory";
            /// <summary>
            /// Order-quantity keys. Minimum, maximum and proposed quantity are three keys, with
            /// price quantity and its unit beside them and the packaging keys further down.
            /// </summary>
            public const string MinProposedOrderQuantity = "MinProposedOrderQuantity";
            public const string PriceQuantity = "PriceQuantity";
            public const string PriceQuantityUnit = "PriceQuantityUnit";
            public const string BaseQuantityUnit = "BaseQuantityUnit";
            public const string MixedAnalogSignalCount = "MixedAnalogSignalCount";
            public const string MixedDigitalSignalCount = "MixedDigitalSignalCount";
            /// <summary>
            /// Mlfb is the plain key. BasedOnMlfb, BasicMlfb, CompositeMlfb, HwConfigMlfb and
            /// IntegratedObjectiveMlfb are five further keys with their own texts.
            /// </summary>
            public const string Mlfb = "Mlfb";
            public const string MaxReaderCount = "MaxReaderCount";
            public const string MaxReaderCountRf600 = "MaxReaderCountRf600";
            public const string ExternalAntennasCount = "ExternalAntennasCount";
            public const string Modified2LSum = "ModifiedL2Sum";
            /// <summary>
            /// Two network interface keys told apart by a numeric suffix.
            /// Values.NetworkInterfaceType holds three texts, and its IndustrialEthernet stores
            /// "Ethernet", the same text as the Ethernet key above.
            /// </summary>
            public const string NetworkInterfaceType = "NetworkInterfaceType";
            public const string NetworkInterfaceType2 = "NetworkInterfaceType2";
            public const string NoDerating = "NoDerating";
            /// <summary>
            /// OnePhaseAc and ThreePhaseAc store "AC" in upper case while the identifiers use "Ac".
            /// Comparisons go by the stored text.
            /// </summary>
            public const string OnePhaseAc = "OnePhaseAC";
            public const string OrderOnly = "OrderOnly";
            public const string OutputCurrent = "OutputCurrent";
            public const string Overprint = "Overprint";
            /// <summary>
            /// The same string is both a key here and a text in Values.ArticleGroup, so it can
            /// appear in either role.
            /// </summary>
            public const string PreferredPackagingUnit = "PreferredPackagingUnit";
            public const string PotentialDistributionScaleFactor = "PotentialDistributionScaleFactor";
            public const string ReserveAddressSpace = "ReserveAddressSpace";
            public const string PackagingUnit = "PackagingUnit";
            public const string Parameters = "Parameters";
            public const string PhysicalConnectionCount = "PhysicalConnectionCount";
            public const string PhysicalNetXaml = "PhysicalNetXaml";
            public const string ExternalId = "ExternalId";
            /// <summary>
            /// Backplane bus keys come in current and power forms for both consumption and supply:
            /// four keys covering two quantities and two directions.
            /// </summary>
            public const string PowerLoss = "PowerLoss";
            public const string CurrentConsumptionBackplaneBus = "CurrentConsumptionBackplaneBus";
            public const string PowerConsumptionBackplaneBus = "PowerConsumptionBackplaneBus";
            public const string CurrentSupplyBackplaneBus = "CurrentSupplyBackplaneBus";
            public const string PowerSupplyBackplaneBus = "PowerSupplyBackplaneBus";
            public const string PowerSupplyCurrent = "PowerSupplyCurrent";
            public const string PreferedByPlantConfiguration = "PreferedByPlantConfiguration";
            public const string PreferredMemoryCardSize = "PreferredMemoryCardSize";
            public const string ProposedOrderQuantity = "ProposedOrderQuantity";
            /// <summary>
            /// The same text is also a group in Values.ArticleGroup.
            /// </summary>
            public const string RCoaxAntenna = "RCoaxAntenna";
            public const string SafetyClass = "SafetyClass";
            /// <summary>
            /// Optics keys: sensor size, pixel size, correction, intermediate rings, focal length
            /// and minimum distance, each its own key.
            /// </summary>
            public const string SensorSize = "SensorSize";
            public const string PixelSize = "PixelSize";
            public const string Correction = "Correction";
            public const string UseIntermediateRings = "UseIntermediateRings";
            public const string FocalLength = "FocalLength";
            public const string MinDistance = "MinDistance";
            public const string StarterKitsDeviceType = "StarterKitsDeviceType";
            /// <summary>
            /// Two supply-voltage keys whose texts differ only in a trailing 230Vac part.
            /// Values.ArticleGroup has group texts with the same two suffixes.
            /// </summary>
            public const string SupplyVoltage24V48Vdc = "SupplyVoltage24V48Vdc";
            public const string SupplyVoltage24V48Vdc230Vac = "SupplyVoltage24V48Vdc230Vac";
            public const string SupplyVoltageConnected = "SupplyVoltageConnected";
            public const string SupportPinAssignment = "SupportPinAssignment";
            public const string Preassambled = "Preassambled";
            public const string Price = "Price";
            public const string SimultaneityFactor = "SimultaneityFactor";
            public const string ThreePhaseAc = "ThreePhaseAC";
            public const string TopConnectArticleCount = "CategoryArticleCount";
            public const string TopConnectCategory = "TopConnectCategory";
            public const string TopConnectElement = "TopConnectElement";
            public const string SpecificationText = "SpecificationText";
            /// <summary>
            /// The same text also appears as a group in Values.ArticleGroup.
            /// </summary>
            public const string Profisafe = "Profisafe";
            public const string StatusMessagePerOutput = "StatusMessagePerOutput";
            public const string Redundancy = "Redundancy";
            public const string ReferenceDataAdressSpace = "ReferenceDataAdressSpace";
            /// <summary>
            /// Values.ArticleGroup holds the identical text, so this string can be a key or an
            /// article group.
            /// </summary>
            public const string SeparatorModuleRequired = "SeparatorModuleRequired";
            public const string SlotCount = "SlotCount";
            public const string Siplus = "Siplus";
            public const string SitopRedundanceModule = "SitopRedundanceModule";
            public const string SitopRedundanceModuleIndex = "SitopRedundanceModuleIndex";
            public const string SumCurrent = "SumCurrent";
            public const string SumCurrent400V = "SumCurrent400V";
            public const string SumCurrent500V = "SumCurrent500V";
            public const string MinSumCurrent500V = "MinSumCurrent500V";
            public const string SumCurrent1L = "SumCurrent1L";
            public const string SumCurrent2L = "SumCurrent2L";
            /// <summary>
            /// Values.TemperatureCapture, named like this key, holds bool constants rather than
            /// strings.
            /// </summary>
            public const string TemperatureCapture = "TemperatureCapture";
            /// <summary>
            /// Temperature limits: min and max for horizontal and vertical installation make four
            /// keys, TemperatureStartUp a fifth, and TemperatureMin and TemperatureMax further down
            /// two more. All seven are independent texts.
            /// </summary>
            public const string TemperatureMaxHorizontalInstallation = "TemperatureMaxHorizontalInstallation";
            public const string TemperatureMaxVerticalInstallation = "TemperatureMaxVerticalInstallation";
            public const string TemperatureMinHorizontalInstallation = "TemperatureMinHorizontalInstallation";
            public const string TemperatureMinVerticalInstallation = "TemperatureMinVerticalInstallation";
            public const string TemperatureStartUp = "TemperatureStartUp";
            /// <summary>
            /// Spelled with "Address", this key is separate from AdressSpaceInput above.
            /// </summary>
            public const string AddressSpaceInput = "AddressSpaceInput";
            /// <summary>
            /// Values.TMOperationMode holds two texts for this key's name; only the identifiers
            /// differ in case.
            /// </summary>
            public const string TmOperationMode = "TmOperationMode";
            public const string Touchscreen = "Touchscreen";
            public const string TransponderMemory = "TransponderMemory";
            public const string Type = "Type";
            /// <summary>
            /// Values.Voltage and Values.VoltageType, named like these two keys, hold digit strings
            /// and current-type texts.
            /// </summary>
            public const string Voltage = "Voltage";
            public const string VoltageType = "VoltageType";
            public const string Weight = "Weight";
            public const string Width = "Width";
            public const string WirelessInterfaceCount = "WirelessInterfaceCount";
            public const string TemperatureMin = "TemperatureMin";
            public const string TemperatureMax = "TemperatureMax";
            /// <summary>
            /// Installation height has two keys, one for the minimum and one for the maximum.
            /// </summary>
            public const string InstallationHeightMax = "InstallationHeightMax";
            public const string InstallationHeightMin = "InstallationHeightMin";
            public const string CanAsInterfaceBAdress = "CanAsInterfaceBAdress";
            /// <summary>
            /// Left and right backplane bus port target ids are separate keys, one for each side.
            /// </summary>
            public const string LeftBackplaneBusPortTargetId = "LeftBackplaneBusPortTargetId";
            public const string RightBackplaneBusPortTargetId = "RightBackplaneBusPortTargetId";
            public const string Cms2000VibMuxModule = "Cms2000VibMuxModule";
            public const string ForeignProductUrl = "ForeignProductUrl";
            public const string AnalogInputCountResistanceThermometer = "AnalogInputCountResistanceThermometer ";
            public const string PowerCapacity = "PowerCapacity";
            public const string CablesOnExpertAdvice = "CablesOnExpertAdvice";
            /// <summary>
            /// Multimode and Singlemode are two separate keys rather than one key with two values.
            /// </summary>
            public const string Multimode = "Multimode";
            public const string Singlemode = "Singlemode";
            public const string FcPlugsAvailable = "FcPlugsAvailable";
            /// <summary>
            /// Values.Maker, named like the Maker key, holds two texts.
            /// </summary>
            public const string Mrp = "Mrp";
            public const string Maker = "Maker";
            /// <summary>
            /// RowTypes in Values has members named CRow and ERow, and Enum.ToString on them yields
            /// exactly these two key texts.
            /// </summary>
            public const string CRow = "CRow";
            public const string ERow = "ERow";
            /// <summary>
            /// Values.UserSelectorAccessoryChooser, named like this key, holds two selector texts.
            /// </summary>
            public const string UserSelectorAccessoryChooser = "UserSelectorAccessoryChooser";
            public const string Published = "Published";
            /// <summary>
            /// Five router variant keys whose identifiers differ only in the interface suffix.
            /// </summary>
            public const string ScalanceMrouterAdsl = "ScalanceMrouterAdsl";
            public const string ScalanceMrouterShdsl = "ScalanceMrouterShdsl";
            public const string ScalanceMrouterGprsUmtsLte = "ScalanceMrouterGprsUmtsLte";
            public const string ScalanceMrouterGprsUmts = "ScalanceMrouterGprsUmts";
            public const string ScalanceMrouterGprs = "ScalanceMrouterGprs";
            public const string CertificationAbs = "CertificationAbs";
            public const string NeedKPlugForSinemaRemote = "NeedKPlugForSinemaRemote";
            public const string InfraredLight = "InfraredLight";
            public const string InfraredFilter = "InfraredFilter";
            public const string CPlugPort = "CPlugPort";
            public const string VpnConnection = "VpnConnection";
            public const string AdditionalCatalogInfo = "AdditionalCatalogInfo";
            public const string SelectivityRequiredCount = "SelectivityRequiredCount";
            public const string CurrentDistributionCount = "CurrentDistributionCount";
            /// <summary>
            /// Two BFOC optical port keys, separate from the optical port keys near the top of
            /// Keys.
            /// </summary>
            public const string PortOpticalTypeBfocMulti = "PortOpticalTypeBfocMulti";
            public const string PortOpticalTypeBfocSingle = "PortOpticalTypeBfocSingle";

            /// <summary>
            /// Shares its name with Values.CpuSettings, so references need the Keys or Values
            /// prefix to pick the right struct.
            /// </summary>
            public struct CpuSettings
            {
                public const string DataMemory = "DataMemory";
                public const string DataMemoryProgram = "DataMemoryProgram";
                public const string ProcessTimeBitOperation = "ProcessTimeBitOperation";
                public const string ProcessTimeWordOperation = "ProcessTimeWordOperation";
                public const string InterfaceType1 = "InterfaceType1";
                public const string InterfaceType2 = "InterfaceType2";
            }
            /// <summary>
            /// Certification keys sit in a nested struct, so a reference reads
            /// Keys.IwlanCertifications.CertificationTrain.
            /// </summary>
            public struct IwlanCertifications
            {
                public const string CertificationTrain = "CertificationTrain";
                public const string CertificationEn45545 = "CertificationEn45545";
            }
            /// <summary>
            /// PortName and PortNames are distinct keys, the second with a trailing s; IsCombo and
            /// PortPrefix are the other two slot keys.
            /// </summary>
            public struct SlotProperties
            {
                public const string IsCombo = "IsCombo";
                public const string PortPrefix = "PortPrefix";
                public const string PortName = "PortName";
                public const string PortNames = "PortNames";
            }
        }

        /// <summary>
        /// Texts and flags that properties take. Structs named like a key in Keys sit next to
        /// structs that stand alone, and texts repeat across structs (for example "4Byte" in two
        /// address-space structs), so a value alone does not show which struct it came from.
        /// </summary>
        public struct Values {
            /// <summary>
            /// PinAssignments stores the AdditionalInfo key text, an underscore and a suffix, so it
            /// never equals the bare key text.
            /// </summary>
            public struct AdditionalInfo {
                public const string PinAssignments = "AdditionalInfo_PinAssignment";
            }

            /// <summary>
            /// C# identifiers cannot start with a digit, so each name moves the leading number
            /// behind its first word: ByteInput1 holds "1ByteInput" and ByteInput4ByteOutput holds
            /// "4ByteInput4ByteOutput". Sizes 1 and 4 have input-only, output-only and combined
            /// texts, while 2, 8, 16 and 32 appear only in combined form, nine texts in all.
            /// </summary>
            public struct AddressSpaceIoLinkMaster {
                public const string ByteInput1 = "1ByteInput";
                public const string ByteOutput1 = "1ByteOutput";
                public const string ByteInput1ByteOutput = "1ByteInput1ByteOutput";

                public const string ByteInput4 = "4ByteInput";
                public const string ByteOutput4 = "4ByteOutput";
                public const string ByteInput4ByteOutput = "4ByteInput4ByteOutput";
                public const string ByteInput8ByteOutput = "8ByteInput8ByteOutput";
                public const string ByteInput16ByteOutput = "16ByteInput16ByteOutput";
                public const string ByteInput32ByteOutput = "32ByteInput32ByteOutput";
                public const string ByteInput2ByteOutput = "2ByteInput2ByteOutput";
            }

            /// <summary>
            /// Four texts. StatusbyteAndOptionshandling is the only combined one, and "None" is the
            /// same string as FailsafeType.None.
            /// </summary>
            public struct AddressSpacePowerModule {
                public const string None = "None";
                public const string Statusbyte = "Statusbyte";
                public const string Optionshandling = "Optionshandling";
                public const string StatusbyteAndOptionshandling = "StatusbyteAndOptionshandling";
            }

            /// <summary>
            /// Serial interface sizes of 4, 8, 16 and 32 bytes. The members are not in ascending
            /// order, which has no effect on const strings.
            /// </summary>
            public struct AddressSpaceSerialInterface {
                public const string Byte4 = "4Byte";
                public const string Byte8 = "8Byte";
                public const string Byte32 = "32Byte";
                public const string Byte16 = "16Byte";
            }

            /// <summary>
            /// Shares "4Byte", "8Byte" and "32Byte" with AddressSpaceSerialInterface, lacks
            /// "16Byte" and adds "Full". A value of "16Byte" is therefore in the serial set only,
            /// and "Full" only here.
            /// </summary>
            public struct AdjustableAddressSpaceOptions {
                public const string Byte4 = "4Byte";
                public const string Byte8 = "8Byte";
                public const string Byte32 = "32Byte";
                public const string Full = "Full";
            }

            /// <summary>
            /// Yes and No hold "True" and "False", the exact texts bool.ToString() returns, so a
            /// bool turned into text compares equal. Lower-case "true" does not match under ordinal
            /// comparison.
            /// </summary>
            public struct AnalogInputSize {
                public const string Yes = "True";
                public const string No = "False";
            }

            /// <summary>
            /// Texts are compared exactly as written. Two are lower case and the sector text
            /// contains a space, so any trimming or change of case on stored values makes them
            /// miss.
            /// </summary>
            public struct AntennaCharacteristic {
                public const string Gerichtet = "gerichtet";
                public const string Onidirektional = "omnidirektional";
                public const string Sektor = "Sektor Antenne";
            }

            /// <summary>
            /// Article group names. Most identifiers equal their texts, but some differ in case or
            /// wording (Im150Cm holds "Im150cm", CanOpen holds "CANOpen", Direct holds "direct"),
            /// and several identifiers share one text, so equal strings can come from different
            /// members. The static members at the end build fixed sets of these texts.
            /// </summary>
            public struct ArticleGroup {
                public const string CompensationTypeRdt = "CompensationTypeRDT";

                /// <summary>
                /// The text contains a period, which an identifier cannot, so the identifier spells
                /// that part differently.
                /// </summary>
                public const string IoLinkReaderV1X1 = "IoLinkReaderV1.1";

                public const string EnergySuiteArticles = "EnergySuiteArticles";
                public const string SiriusCompactStarter = "SiriusCompactStarter";
                public const string Xr524 = "XR524";
                public const string L3 = "L3";
                public const string Et200SpCp = "Et200SpCp";
                public const string Im150Cm = "Im150cm";
                public const string Antenna = "Antenna";
                public const string RCoaxAntenna = "RCoaxAntenna";
                public const string AdditionalMounting = "AdditionalMounting";
                public const string CPlug = "CPlug";
                public const string KPlug = "KPlug";
                public const string Ipc = "Ipc";
                public const string Signalboard = "Signalboard";
                public const string InputOutputHcs = "InputOutputHcs";
                public const string EmergencyStopSwitch = "EmergencyStopSwitch";
                public const string PowerOutputModuleMidrange = "PowerOutputModuleMidrange";
                public const string ColorSelectable = "ColorSelectable";
                public const string ControlElement = "ControlElement";
                public const string ControlElementsAccessory = "ControlElementsAccessory";
                public const string PowerOutputModuleLowend = "PowerOutputModuleLowend";
                public const string Usa = "Usa";
                public const string Software = "Software";
                public const string CanOpen = "CANOpen";
                public const string ProfinetInterface = "ProfinetInterface";
                public const string ProfibusInterface = "ProfibusInterface";
                public const string CMforMaxCount = "CMforMaxCount";
                public const string IoLink = "IoLink";
                /// <summary>
                /// The text contains a hyphen and upper-case letters that the identifier cannot
                /// carry as written.
                /// </summary>
                public const string BaSend = "BA-Send";
                public const string HighFeature = "HighFeature";
                public const string ImHighSpeed = "ImHighSpeed";
                public const string FrontConnectorIncluded = "FrontConnectorIncluded";
                public const string NotForActiveBackplaneBus = "NotForActiveBackplaneBus";
                public const string SoftwarePagages = "SoftwarePagages";
                public const string EnergyMeter = "EnergyMeter";
                public const string Direct = "direct";
                public const string EmbeddedControllerEc31 = "EmbeddedControllerEC31";
                public const string Sil2 = "Sil2";
                public const string Fkit = "Fkit";
                public const string EmbeddedController = "EmbeddedController";
                public const string EmPci104 = "EmPci104";
                public const string EmPc = "EmPC";
                public const string ExpansionModule = "ExpansionModule";
                public const string ExplosionPartition = "ExplosionPartition";
                public const string DistanceModule = "DistanceModule";
                public const string BrakeControl = "BrakeControl";
                public const string FrequencyConverterFailsafe = "FrequencyConverterFailsafe";
                public const string PowermodulePmdFX1 = "PowermodulePmdFX1";
                public const string Standard = "Standard";
                public const string Interfacmodule151HighFeature = "Interfacmodule151HighFeature";
                public const string SoftwareController = "SoftwareController";
                public const string Interfacmodule151Standard = "Interfacmodule151Standard";
                public const string PowerSupply = "PowerSupply";
                public const string RemoteTerminalUnit = "RemoteTerminalUnit";
                public const string LoadingStation = "LoadingStation";
                public const string Logo8 = "Logo8";
                public const string LogoCmr = "LogoCmr";
                public const string LogoKnx = "LogoKnx";
                public const string StarterKit = "StarterKit";
                public const string PowerModule24V = "PowerModule24V";
                public const string Powermodule24V48Vdc = "Powermodule24V48Vdc";
                public const string PowerOverEthernet = "PowerOverEthernet";
                public const string Powermodule24V48Vdc230Vac = "Powermodule24V48Vdc230Vac";
                public const string SoftStarter = "SoftStarter";
                public const string InterfacemoduleCompact = "InterfacemoduleCompact";
                public const string TMPmdF1_2 = "TMPmdF1_2";
                public const string SerialInterface = "SerialInterface";
                public const string ModbusRtu = "ModbusRtu";
                public const string Interfacmodule151Fo = "Interfacmodule151Fo";
                public const string Interfacemodule151PnFCpu = "Interfacemodule151PnFCpu";
                public const string Interfacemodule151PnCpu = "Interfacemodule151PnCpu";
                public const string InterfacemoduleNoFailsafe = "InterfacemoduleNoFailsafe";
                public const string InternalAndExternalCurrentCombined = "InternalAndExternalCurrentCombined";
                public const string NeedsDistancemodule = "NeedsDistancemodule";
                public const string AvailableForIm1513PNHighSpeed = "AvailableForIm1513PNHighSpeed";
                public const string AdditionalTerminal = "AdditionalTerminal";
                /// <summary>
                /// PS holds the same text as PowerSupply. Other pairs with one shared text are PR
                /// and Rack, BA and BusAdapter, BU and BaseUnit, PME and PowermoduleElectronic, IM
                /// and Interfacemodule, SB and Signalboard, and TM and TechnologyModule. A value
                /// equal to one member of a pair equals both.
                /// </summary>
                public const string PS = "PowerSupply";
                public const string RedundancyModule = "RedundancyModule";
                public const string SelectivityModule = "SelectivityModule";
                /// <summary>
                /// The two selectivity texts join two words with an underscore. SelectivityModules
                /// below yields exactly these two.
                /// </summary>
                public const string SelectivityModuleSingleChannel = "SelectivityModule_SingleChannel";
                public const string SelectivityModuleSumChannel = "SelectivityModule_SumChannel";
                public const string PowerSupply230V = "PowerSupply230V";
                public const string Rack = "Rack";
                public const string CableSynchModule = "CableSynchModule";
                public const string Switch = "Switch";
                public const string SynchModule = "SynchModule";

                public const string CpuCompact = "CpuCompact";
                /// <summary>
                /// Cp340 holds "CP340" in upper case; only the constant's text matches.
                /// </summary>
                public const string Cp340 = "CP340";

                public const string Im1532 = "Im1532";
                public const string BusModule = "BusModule";
                public const string BusAdapter = "BusAdapter";
                public const string DigitalInput326Ex = "DigitalInput326Ex";
                public const string CableCell = "CableCell";
                public const string Im1531 = "Im1531";
                public const string RedundantBundle = "RedundantBundle";
                public const string ImBasic = "ImBasic";
                public const string ImStandard = "ImStandard";
                public const string NotForBasicInterfaceModule = "NotForBasicInterfaceModule";
                public const string NotForStandardInterfacemodule = "NotForStandardInterfacemodule";
                public const string NotWithS7500FControllerCompatible = "NotWithS7500FControllerCompatible";
                public const string SeparatorModuleRequired = "SeparatorModuleRequired";
                public const string DummyModule = "DummyModule";
                public const string PowermoduleMotorstarter = "PowermoduleMotorstarter";
                public const string PowermodulePmeFpp = "PowermodulePmeFpp";
                public const string ElectronicModuleFailsafe = "ElectronicModuleFailsafe";
                public const string DpMasterInterface = "DpMasterInterface";
                public const string Profibus = "Profibus";
                public const string DeviceNet = "DeviceNet";
                public const string AvailableForDeviceNet = "AvailableForDeviceNet";
                public const string EthernetIp = "EthernetIp";
                public const string AvailableForEthernetIp = "AvailableForEthernetIp";
                public const string ScalanceW = "ScalanceW";
                public const string ScalanceM = "ScalanceM";
                public const string ScalanceS = "ScalanceS";
                /// <summary>
                /// Six upper-case texts joined by an underscore, with mixed-case identifiers.
                /// Matching is against the text, not the identifier.
                /// </summary>
                public const string ScalanceW720 = "SCALANCE_W720";
                public const string ScalanceW730 = "SCALANCE_W730";
                public const string ScalanceW740 = "SCALANCE_W740";
                public const string ScalanceW760 = "SCALANCE_W760";
                public const string ScalanceW770 = "SCALANCE_W770";
                public const string ScalanceW780 = "SCALANCE_W780";

                public const string PowermodulePmeFpm = "PowermodulePmeFpm";
                public const string ContactMultiplier = "ContactMultiplier";
                public const string PowermoduleConnectionPmx = "PowermoduleConnectionPmx";
                public const string PowermodulePmdF3 = "PowermodulePmdF3";
                public const string PowermodulePmdF5 = "PowermodulePmdF5";
                public const string FunctionModule = "FunctionModule";
                public const string AvailableForPmeF = "AvailableForPmeF";
                public const string PowermodulePmdFprofisafe = "PowermodulePmdFprofisafe";
                public const string PowermodulePmdF2 = "PowermodulePmdF2";
                public const string PowermodulePmdF1 = "PowermodulePmdF1";
                public const string PowermodulePmdF4 = "PowermodulePmdF4";
                public const string PowermoduleElectronicRo = "PowermoduleElectronicRo";
                public const string Profinet = "Profinet";
                public const string NotWithS712001500ControllerCompatible = "NotWithS712001500ControllerCompatible";
                public const string PseudoArticle = "PseudoArticle";
                public const string Infeed = "Infeed";
                public const string NoInfeed = "NoInfeed";
                public const string FunctionExtender = "FunctionExtender";
                public const string PoePortExtender = "PoePortExtender";
                public const string ClockSynchronousOnlyIm = "ClockSynchronousOnlyIm";
                public const string ActiveBackplaneBus = "ActiveBackplaneBus";
                public const string AdaptingCable = "AdaptingCable";
                public const string AdjustableAddressSpace = "AdjustableAddressSpace";
                /// <summary>
                /// AI, AIO and AO hold full words. These three texts form AnalogModules and also
                /// appear in the input, output and signal sets at the end of this struct.
                /// </summary>
                public const string AI = "AnalogInput";
                public const string AIO = "AnalogInputOutput";
                public const string AO = "AnalogOutput";
                public const string Accessory = "Accessory";
                public const string AsiMaster = "AsiMaster";
                public const string AsiModule = "AsiModule";
                public const string AsInterface = "AsInterface";
                public const string BA = "BusAdapter";
                public const string BU = "BaseUnit";
                public const string BaseUnitCover = "BaseUnitCover";
                public const string BridgePlug = "BridgePlug";
                public const string CCL = "ColorCodeLabel";
                public const string CM1542_5 = "CM1542_5";
                public const string CommunicationProcessor = "CommunicationProcessor";
                public const string ConnectionBox = "ConnectionBox";
                public const string ConnectionBoxPlus = "ConnectionBoxPlus";
                public const string ConnectionModule = "ConnectionModule";
                public const string CountModule = "CountModule";
                /// <summary>
                /// CPU holds "Cpu" in mixed case, unlike its identifier.
                /// </summary>
                public const string CPU = "Cpu";
                public const string ImWithCpu = "ImWithCpu";
                public const string CpuTechnology = "CpuTechnology";
                public const string NoMotion = "NoMotion";
                public const string OpenController = "OpenController";
                public const string Cpu1211C = "Cpu1211C";
                public const string Cpu1212C = "Cpu1212C";
                public const string Cpu1214C = "Cpu1214C";
                public const string Cpu1215C = "Cpu1215C";
                public const string CpuOpenDevelopmentKit = "CpuOpenDevelopmentKit";
                public const string DataDecouplingModule = "DataDecouplingModule";
                public const string Derating = "Derating";
                public const string Derating4Channel = "Derating4Channel";
                public const string Derating2Channel = "Derating2Channel";
                /// <summary>
                /// DI and DIO, together with DO further down, hold full words and make up the
                /// digital part of the module sets below.
                /// </summary>
                public const string DI = "DigitalInput";
                public const string DIO = "DigitalInputOutput";
                public const string DirectStarter = "DirectStarter";
                public const string DisconnectionModule = "DisconnectionModule";
                public const string ElectronicMotorStarter = "ElectronicMotorStarter";
                public const string EtConnectionM8 = "EtConnectionM8";
                public const string ExtenderModule = "ExtenderModule";
                public const string RacksOrientationVertical = "RacksOrientationVertical";
                public const string ExtensionCable = "ExtensionCable";
                public const string Failsafe = "Failsafe";
                public const string FrontConnectorWithCable = "FrontConnectorWithCable";
                public const string FrontConnectorPushIn = "FrontConnectorPushIn";
                public const string FrontplugModule = "FrontplugModule";
                public const string CommunicationCable = "CommunicationCable";
                public const string ExternalLightCable = "ExternalLightCable";
                public const string ExternalLightHolder = "ExternalLightHolder";
                public const string CommunicationCableAccessory = "CommunicationCableAccessory";
                public const string CommunicationModule = "CommunicationModule";
                public const string CommunicationModuleRf120C = "CommunicationModuleRf120C";

                public const string CommunicationModuleAsm456 = "CommunicationModuleAsm456";
                public const string CommunicationModuleAsm475 = "CommunicationModuleAsm475";

                public const string CommunicationPlug = "CommunicationPlug";
                public const string DiDoCable = "DiDoCable";
                public const string ExternalLight = "ExternalLight";
                public const string Fan = "Fan";
                public const string FanRecommend = "FanRecommend";
                public const string FanIncluded = "FanIncluded";
                public const string Filter = "Filter";
                public const string FrequencyConverter = "FrequencyConverter";
                /// <summary>
                /// FSwitch holds "Fswitch" with a lower-case s. It is in InputOutputModules,
                /// InputModules and OutputModules, but in none of the signal sets and not in
                /// DigitalModules.
                /// </summary>
                public const string FSwitch = "Fswitch";
                /// <summary>
                /// HighlyAvailable holds "HighlyAvailableCpu", a longer text than its identifier.
                /// </summary>
                public const string HighlyAvailable = "HighlyAvailableCpu";
                public const string Housing = "Housing";
                public const string HybridCable = "HybridCable";
                public const string HybridCableAccessory = "HybridCableAccessory";
                public const string HybridPlug = "HybridPlug";
                public const string InternalLight = "InternalLight";
                public const string WithInfeed500V = "WithInfeed500V";
                /// <summary>
                /// The two plug identifiers hold cable texts with underscores and a 2x2 or 4x2
                /// part.
                /// </summary>
                public const string FcPlug2X2 = "IE_FC_Cable_2x2";
                public const string FcPlug4X2 = "IE_FC_Cable_4x2";
                public const string IdentAccessory = "IdentAccessory";
                public const string IgnoredInMlfbConverter = "IgnoredInMlfbConverter";
                /// <summary>
                /// DO holds "DigitalOutput" and completes the three digital texts used by
                /// DigitalModules and the input/output sets.
                /// </summary>
                public const string DO = "DigitalOutput";
                public const string DigitalOutputRelay = "DigitalOutputRelay";
                public const string ElectronicModule = "ElectronicModule";
                /// <summary>
                /// IM holds the same text as Interfacemodule further down.
                /// </summary>
                public const string IM = "Interfacemodule";
                public const string IoLinkMaster = "IoLinkMaster";
                public const string Label = "Label";
                public const string Lens = "Lens";
                /// <summary>
                /// LS holds "Labelstrip" as one word, distinct from Label above.
                /// </summary>
                public const string LS = "Labelstrip";
                public const string LensAccessory = "LensAccessory";
                public const string LensCover = "LensCover";
                public const string MobileCodeReader = "MobileCodeReader";
                public const string MotorStarter = "MotorStarter";
                public const string MotorStarterBaseUnit = "MotorStarterBaseUnit";
                public const string MountingAccessory = "MountingAccessory";
                public const string PatGenius = "PatGenius";
                public const string PME = "PowermoduleElectronic";
                public const string PdmSoftware = "PdmSoftware";
                public const string PowerCableM8 = "PowerCableM8";
                public const string PreconfiguredIdentAccessory = "PreconfiguredIdentAccessory";
                public const string PreferredPackagingUnit = "PreferredPackagingUnit";
                public const string Rfid = "Rfid";
                public const string Plug = "Plug";
                public const string Plug8PinM12Male = "Plug8PinM12Male";
                public const string Plug9PinSubminDm = "Plug9PinSubminDm";
                public const string PluggableAccessory = "PluggableAccessory";
                public const string PowerCable = "PowerCable";
                public const string PowerCableAccessory = "PowerCableAccessory";
                public const string Powermodule = "Powermodule";
                public const string PowermoduleElectronic = "PowermoduleElectronic";
                public const string PowermoduleOut = "PowermoduleOut";
                public const string PowerPlug = "PowerPlug";
                public const string PowerOutputModule = "PowerOutputModule";
                /// <summary>
                /// PR holds the same text as Rack above.
                /// </summary>
                public const string PR = "Rack";
                public const string HandheldReader = "HandheldReader";
                public const string Reader = "Reader";
                public const string ReaderRf680 = "ReaderRf680";
                public const string ReaderRf685 = "ReaderRf685";
                public const string ReaderMv420 = "ReaderMv420";
                public const string ReaderMv440 = "ReaderMv440";
                public const string ReaderRf200 = "ReaderRf200";
                public const string ReaderRf210M = "ReaderRf210M";
                public const string ReaderRf300 = "ReaderRf300";
                public const string ReaderRf600 = "ReaderRf600";
                public const string ReaderSideAssembledCable = "ReaderSideAssembledCable";
                public const string RepairSwitch = "RepairSwitch";
                public const string RepairSwitchSaftyLocal = "RepairSwitchSaftyLocal";
                /// <summary>
                /// RO holds "RelayOutputModule"; it is not part of any of the module sets below.
                /// </summary>
                public const string RO = "RelayOutputModule";
                public const string Rs485Coupler = "Rs485Coupler";
                public const string ReverseStarter = "ReverseStarter";
                public const string SB = "Signalboard";
                public const string BatteryBoard = "BatteryBoard";
                /// <summary>
                /// CommunicationBoard holds "Communicationboard" with a lower-case b.
                /// </summary>
                public const string CommunicationBoard = "Communicationboard";
                public const string ScalanceWithoutAcCable = "ScalanceWithoutAcCable";
                public const string SpecialLensAccessory = "SpecialLensAccessory";
                public const string StandaloneModule = "StandaloneModule";
                public const string SupportsVoltageUpTo230V = "SupportsVoltageUpTo230V";
                public const string SupportsPmeFInfeed = "SupportsPmeFInfeed";
                public const string TerminationImpediance = "TerminationImpediance";
                public const string TimModule = "TimModule";
                public const string Transponder = "Transponder";
                public const string UnassembledCableForReaderSwitch = "UnassembledCableForReaderSwitch";
                public const string Uses4PinPowerPlug = "Uses4PinPowerPlug";
                public const string SfpModule = "SfpModule";
                public const string Wlc711W78xC = "SCALANCE_WLC711_W78xC";
                public const string W786Rj45W786Sfp = "SCALANCE_W786RJ45_W786SFP";
                public const string W788M12W788Rj45 = "SCALANCE_W788M12_W788RJ45";
                public const string WebInterfaceCable = "WebInterfaceCable";
                /// <summary>
                /// Four antenna group texts that share a prefix with the text of Keys.AntennaGroup.
                /// </summary>
                public const string AntennaGroup1 = "AntennaGroup1";
                public const string AntennaGroup2 = "AntennaGroup2";
                public const string AntennaGroup3 = "AntennaGroup3";
                public const string AntennaGroup4 = "AntennaGroup4";
                public const string Siplus = "Siplus";
                public const string Sirius = "Sirius";
                public const string SparePart = "SparePart";
                public const string SupplyPlug = "SupplyPlug";
                public const string TM = "TechnologyModule";
                public const string TechnologyModulePulse = "TechnologyModulePulse";
                public const string Terminalblock = "Terminalblock";
                /// <summary>
                /// TerminalModule holds "Terminalmodule"; the TerminalModule* members below keep an
                /// upper-case M in their texts.
                /// </summary>
                public const string TerminalModule = "Terminalmodule";
                public const string TerminalModuleElectronic = "TerminalModuleElectronic";
                public const string TerminalModuleFastConnect = "TerminalModuleFastConnect";
                public const string TerminalModuleInterface = "TerminalModuleInterface";
                public const string TerminalModulePowerModule = "TerminalModulePowerModule";
                public const string TerminalModuleInterfaceElectronic = "TerminalModuleInterfaceElectronic";
                public const string TerminalModulePowerSupply = "TerminalModulePowerSupply";
                public const string TerminalModuleRelay = "TerminalModuleRelay";
                public const string TerminalModuleScrewContacts = "TerminalModuleScrewContacts";
                public const string TerminalModuleSpringContacts = "TerminalModuleSpringContacts";
                public const string TextGenius = "TextGenius";
                public const string TextGeniusPlus = "TextGeniusPlus";
                public const string ValveTerminal = "ValveTerminal";
                public const string ValveTerminalCpv10 = "ValveTerminalCpv10";
                public const string ValveTerminalCpv14 = "ValveTerminalCpv14";
                public const string VeriGenius = "VeriGenius";
                /// <summary>
                /// Rack size groups carry a "Rack" prefix, unlike the texts in Values.RackHeight,
                /// so RackSmall ("RackSmall") never equals RackHeight.Small ("Small").
                /// </summary>
                public const string RackWide = "RackWide";
                public const string RackSmall = "RackSmall";
                public const string RackSmallCompact = "RackSmallCompact";
                public const string RackWideCompact = "RackWideCompact";
                public const string Cable = "Cable";
                public const string CableGroups = "CableGroups";
                public const string Redundant = "Redundant";
                public const string RackUr2h = "RackUr2h";
                public const string SeparatorModule = "SeparatorModule";
                public const string ConnectionCableIm360Im361 = "ConnectionCableIm360Im361";

                public const string FrontConnectorSpringContacts = "FrontConnectorSpringContacts";
                public const string FrontConnectorScrewContacts = "FrontConnectorScrewContacts";
                public const string FrontConnectorCrimpContacts = "FrontConnectorCrimpContacts";
                public const string FrontConnector = "FrontConnector";
                public const string ActivationModule = "ActivationModule";
                public const string MemoryCard = "MemoryCard";
                public const string Cp3425 = "Cp342_5";
                public const string Im365 = "Im365";
                public const string Im361 = "Im361";
                public const string Im360 = "Im360";
                public const string Im4610 = "Im4610";
                public const string Im4600 = "Im4600";
                public const string Im4611 = "Im4611";
                public const string Im4601 = "Im4601";
                public const string Im4613 = "Im4613";
                public const string Im4603 = "Im4603";
                public const string NoExtensionRacks = "NoExtensionRacks";
                public const string Reservemodule = "Reservemodule";
                public const string Watchdog = "Watchdog";
                public const string Module230V = "Module230V";
                public const string Module400V = "Module400V";
                public const string Module500V = "Module500V";
                /// <summary>
                /// InterfaceModuleWlan holds "InterfacemoduleWlan" with a lower-case m.
                /// </summary>
                public const string InterfaceModuleWlan = "InterfacemoduleWlan";
                public const string BaseUnit = "BaseUnit";
                public const string BaseUnitForEnergyMeter = "BaseUnitForEnergyMeter";
                public const string EnergyTransformer = "EnergyTransformer";
                public const string CurrentMeasuring = "CurrentMeasuring";
                public const string CurrentVoltageMeasuring = "CurrentVoltageMeasuring";
                public const string CurrentVoltageMeasuring2 = "CurrentVoltageMeasuring2";

                public const string DigitalModule = "DigitalModule";
                public const string EarthFaultModule = "EarthFaultModule";
                public const string MultifunctionModule = "MultifunctionModule";
                public const string TemperatureModule = "TemperatureModule";
                public const string AnalogModule = "AnalogModule";
                public const string Power24V = "Power24V";
                public const string Power110220V = "Power110220V";
                public const string Monostabil = "Monostabil";
                public const string Bistabil = "Bistabil";
                public const string Display = "Display";
                public const string Decoupler = "Decoupler";
                public const string InitializationModule = "InitializationModule";
                public const string YCable = "YCable";
                public const string AddressingPlug = "AddressingPlug";
                public const string Profisafe = "Profisafe";
                
                public const string ForeignProduct = "ForeignProduct";
                public const string UnpublishedProduct = "UnpublishedProduct ";

                public const string Panel = "Panel";

                public const string Cms2000VibMuxModule = "Cms2000VibMuxModule";
                /// <summary>
                /// The identifiers end in "Group" but the texts do not.
                /// </summary>
                public const string Ur1Rack18SlotsGroup = "Ur1Rack18Slots";
                public const string Ur2Rack9SlotsGroup = "Ur2Rack9Slots";
                public const string Layer3Integrated = "Layer3Integrated";
                public const string SumCurrentSpecific = "SumCurrentSpecific";
                public const string SumCurrentSpecific4A = "SumCurrentSpecific4A";
                public const string Interfacemodule = "Interfacemodule";
                public const string InputSize = "InputSize";
                public const string ScalanceWithNetworkCable = "ScalanceWithNetworkCable";
                public const string TechnologyModule = "TechnologyModule";
                public const string Sitop = "Sitop";
                /// <summary>
                /// Main-module texts for 20 A and 40 A, the same current suffixes as the
                /// LoadCurrent20A and LoadCurrent40A keys.
                /// </summary>
                public const string SitopPsu8600MainModule20A = "SitopPsu8600MainModule20A";
                public const string SitopPsu8600MainModule40A = "SitopPsu8600MainModule40A";
                public const string SitopPsu8600BufferModule = "SitopPsu8600BufferModule";
                public const string SitopPsu8600ExtensionModule = "SitopPsu8600ExtensionModule";
                public const string SinemaRemoteConnect = "SinemaRemoteConnect";
                public const string WithoutSumCurrent = "WithoutSumCurrent";
                public const string BusAdapterLc = "BusAdapterLc";

                /// <summary>
                /// Each get runs a new iterator. The body yields lazily, nothing is cached, and
                /// every enumeration yields the same two texts in the same order.
                /// </summary>
                public static IEnumerable<string> SelectivityModules {
                    get {
                        yield return SelectivityModuleSingleChannel;
                        yield return SelectivityModuleSumChannel;
                    }
                }

                /// <summary>
                /// Three texts in the order AI, AIO, AO. IsAnalogModule below searches exactly this
                /// set.
                /// </summary>
                public static IEnumerable<string> AnalogModules {
                    get {
                        yield return AI;
                        yield return AIO;
                        yield return AO;
                    }
                }

                /// <summary>
                /// Four texts: the three digital module texts plus FunctionModule, so a function
                /// module counts as digital for IsDigitalModule and for SignalModules.
                /// </summary>
                public static IEnumerable<string> DigitalModules {
                    get {
                        yield return DI;
                        yield return DIO;
                        yield return DO;
                        yield return FunctionModule;
                    }
                }

                /// <summary>
                /// Seven texts: all six analog and digital input/output texts plus FSwitch.
                /// FunctionModule, which DigitalModules has, is not here.
                /// </summary>
                public static IEnumerable<string> InputOutputModules {
                    get {
                        yield return DI;
                        yield return DO;
                        yield return AI;
                        yield return AO;
                        yield return DIO;
                        yield return AIO;
                        yield return FSwitch;
                    }
                }

                /// <summary>
                /// Five texts: everything with an input side (DI, AI, DIO, AIO) plus FSwitch. The
                /// mixed DIO and AIO appear in both this set and OutputModules.
                /// </summary>
                public static IEnumerable<string> InputModules {
                    get {
                        yield return DI;
                        yield return AI;
                        yield return DIO;
                        yield return AIO;
                        yield return FSwitch;
                    }
                }

                /// <summary>
                /// Mirror of InputModules for the output side: DO, AO, the two mixed texts and
                /// FSwitch, five in all.
                /// </summary>
                public static IEnumerable<string> OutputModules {
                    get {
                        yield return DO;
                        yield return AO;
                        yield return DIO;
                        yield return AIO;
                        yield return FSwitch;
                    }
                }

                /// <summary>
                /// InputModules without FSwitch, four texts.
                /// </summary>
                public static IEnumerable<string> SignalInputModules {
                    get {
                        yield return DI;
                        yield return AI;
                        yield return DIO;
                        yield return AIO;
                    }
                }

                /// <summary>
                /// Concat is deferred, so neither part is enumerated until the result is. It yields
                /// AnalogModules first and then DigitalModules: AI, AIO, AO, DI, DIO, DO,
                /// FunctionModule, seven texts, with FSwitch not included.
                /// </summary>
                public static IEnumerable<string> SignalModules {
                    get { return AnalogModules.Concat(DigitalModules); }
                }

                /// <summary>
                /// OutputModules without FSwitch, four texts.
                /// </summary>
                public static IEnumerable<string> SignalOutputModules {
                    get {
                        yield return DO;
                        yield return AO;
                        yield return DIO;
                        yield return AIO;
                    }
                }

                /// <summary>
                /// Walks AnalogModules and stops at the first equal text. String == is ordinal and
                /// case-sensitive, so "AnalogInput" returns true while "analoginput" returns false,
                /// and null returns false because none of the three texts is null.
                /// </summary>
                public static bool IsAnalogModule( string articleGroup ) {
                    return AnalogModules.Any( m => m == articleGroup );
                }

                /// <summary>
                /// The same check against DigitalModules. "FunctionModule" returns true, while
                /// "Fswitch" returns false because FSwitch is not in that set, even though it is in
                /// InputOutputModules.
                /// </summary>
                public static bool IsDigitalModule( string articleGroup ) {
                    return DigitalModules.Any( m => m == articleGroup );
                }
            }

            /// <summary>
            /// Each kind has a one-letter code and a full-word text (Module holds "M", ModuleType
            /// holds "Module"). The two forms never compare equal, so a comparison has to use the
            /// form the stored value is in.
            /// </summary>
            public struct ArticleTypes {
                public const string Accessory = "A";
                public const string AccessoryType = "Accessory";
                public const string Module = "M";
                public const string ModuleType = "Module";
                public const string Rack = "R";
                public const string RackType = "Rack";
            }

            /// <summary>
            /// bool constants, not strings. IsAux is true and IsNotAux is false, so comparing
            /// against them is the same as testing the bool directly.
            /// </summary>
            public struct AuxTerminal {
                public const bool IsAux = true;
                public const bool IsNotAux = false;
            }

            /// <summary>
            /// Texts are upper case, for example Ms1 holds "MS1"; matching is against the
            /// upper-case text.
            /// </summary>
            public struct BaseUnitType {
                public const string A1 = "A1";
                public const string A0 = "A0";

                public const string Ms1 = "MS1";
                public const string Ms2 = "MS2";
                public const string Ms3 = "MS3";
                public const string Ms4 = "MS4";
                public const string Ms5 = "MS5";
                public const string Ms6 = "MS6";
            }

            /// <summary>
            /// Five distinct texts. BuAndModule, Bu and NoBuAndNoModule follow one naming pattern
            /// and WithBaseUnit and WithoutBaseUnit another.
            /// </summary>
            public struct ConfigurationControl {
                public const string BuAndModule = "BuAndModule";
                public const string Bu = "Bu";
                public const string NoBuAndNoModule = "NoBuAndNoModule";
                public const string WithBaseUnit = "WithBaseUnit";
                public const string WithoutBaseUnit = "WithoutBaseUnit";
            }

            /// <summary>
            /// Upper-case texts, unlike Values.NetworkInterfaceType and Values.ArticleGroup, which
            /// spell the same words in mixed case. Under ordinal comparison "PROFIBUS" and
            /// "Profibus" are unequal. The struct shares its name with Keys.CpuSettings.
            /// </summary>
            public struct CpuSettings {
                public const string Profibus = "PROFIBUS";
                public const string Profinet = "PROFINET";
            }

            /// <summary>
            /// The numbers in each text add up to eight: 8, 6 plus 2 counters, or 6 plus 2
            /// frequency meters.
            /// </summary>
            public struct DigitalInputChannelUsage {
                public const string DigitalInput8 = "DigitalInput8";
                public const string DigitalInput6Counter2 = "DigitalInput6Counter2";
                public const string DigitalInput6FrequencyMeter2 = "DigitalInput6FrequencyMeter2";
            }

            /// <summary>
            /// Holds "Relay", while DigitalOutputType below holds "Relais"; the two texts are not
            /// interchangeable.
            /// </summary>
            public struct DigitalOutputCurrent {
                public const string Relay = "Relay";
            }

            /// <summary>
            /// Single text "Relais", which differs from DigitalOutputCurrent.Relay and
            /// VoltageType.Relay.
            /// </summary>
            public struct DigitalOutputType {
                public const string Relais = "Relais";
            }

            /// <summary>
            /// Exactly two texts. No constant here stands for a missing value.
            /// </summary>
            public struct Einspeisung {
                public const string Mit = "Mit";
                public const string Ohne = "Ohne";
            }

            /// <summary>
            /// Two texts for the connection type; one-phase and three-phase are the only options
            /// defined.
            /// </summary>
            public struct EnergyTransformerConnectionType {
                public const string OnePhase = "OnePhase";
                public const string ThreePhase = "ThreePhase";
            }

            /// <summary>
            /// "Sil2" is the same string as ArticleGroup.Sil2, and "None" the same as
            /// AddressSpacePowerModule.None.
            /// </summary>
            public struct FailsafeType {
                public const string Sil2 = "Sil2";
                public const string Sil3 = "Sil3";
                public const string None = "None";
            }

            /// <summary>
            /// Two texts only. No constant here covers a third maker.
            /// </summary>
            public struct Maker {
                public const string Siemens = "Siemens";
                public const string Other = "Other";
            }

            /// <summary>
            /// Every member has an explicit number from 0 to 23 with no gaps, 24 in all, so adding
            /// or reordering members does not shift existing values. Null is 0 and is therefore the
            /// value of an unassigned field or default(MotionPerformance). Casting an int outside
            /// 0–23 gives a value with no name, which Enum.IsDefined reports as false.
            /// </summary>
            public enum MotionPerformance {
                Null = 0,
                Fulfilled = 1,
                Critical = 2,
                NotFulfilledEnabled = 3,
                NotFulfilledDisabled = 4,
                NoMotionSupport = 5,
                CreditSystemNotFulfilledDisabled = 6,
                CamDiscUsageNotFulfilledDisabled = 7,
                // The motion status calculation returns the names from Deactivated to CpuLoadNotFulFilled; the catalogue
                // filter and the motion rule read the names from BetterThanExpected to Disabled.
                Deactivated = 8,
                NotSuitabled = 9,
                CreditSystemLimitExceeded = 10,
                CamDiscUsageNotFulFilled = 11,
                Undefined = 12,
                Optimal = 13,
                CpuLoad = 14,
                CpuLoadNotFulFilled = 15,
                BetterThanExpected = 16,
                EqualToSpec = 17,
                WorstThanSpec = 18,
                WorstThanSpecBlockingIntegrated = 19,
                WorstThanSpecBlockingIntegratedWithError = 20,
                WorstThanSpecCamDiscUsageNotFulfilled = 21,
                NotIntegrated = 22,
                Disabled = 23,
            }

            /// <summary>
            /// IndustrialEthernet holds "Ethernet", not its identifier. Profinet and Profibus hold
            /// the same mixed-case texts as the ArticleGroup members of those names.
            /// </summary>
            public struct NetworkInterfaceType {
                public const string Profinet = "Profinet";
                public const string Profibus = "Profibus";
                public const string IndustrialEthernet = "Ethernet";
            }

            /// <summary>
            /// Auto plus four sizes. Auto is the same text as RackLength.Auto, and the size texts
            /// lack the "Rack" prefix of the ArticleGroup rack texts.
            /// </summary>
            public struct RackHeight {
                public const string Auto = "Auto";
                public const string Small = "Small";
                public const string Wide = "Wide";
                public const string SmallCompact = "SmallCompact";
                public const string WideCompact = "WideCompact";
            }

            /// <summary>
            /// Only "Auto" is defined here.
            /// </summary>
            public struct RackLength {
                public const string Auto = "Auto";
            }

            /// <summary>
            /// No explicit numbers, so members count from 0 in order: Undefine 0, E 1, C 2, Invalid
            /// 3, ERow 4, CRow 5, EW 6, CW 7. Inserting a member shifts every later number, and
            /// Undefine is the default value.
            /// </summary>
            public enum RowTypes {
                Undefine,
                E,
                C,
                Invalid,
                ERow,
                CRow,
                EW,
                CW
            }

            /// <summary>
            /// Tx holds "TX" in upper case; T1 holds text equal to its identifier.
            /// </summary>
            public struct SiplusRail {
                public const string T1 = "T1";
                public const string Tx = "TX";
            }

            /// <summary>
            /// Two-character texts, not numbers. They compare as strings, so "12" does not equal
            /// "012" or the integer 12.
            /// </summary>
            public struct SpecificationText {
                public const string LongGermanOnly = "12";
                public const string LongAllLanguage = "11";
                public const string ShortGermanOnly = "22";
                public const string ShortAllLanguage = "21";
            }

            /// <summary>
            /// The identifier spells TM in upper case while the key is TmOperationMode. Both texts
            /// start with "TmMode".
            /// </summary>
            public struct TMOperationMode {
                public const string TmModeMotionControl = "TmModeMotionControl";
                public const string TmModeStandard = "TmModeStandard";
            }

            /// <summary>
            /// bool constants: WithOutTemperatureCapture is false and WithTemperatureCapture is
            /// true.
            /// </summary>
            public struct TemperatureCapture {
                public const bool WithOutTemperatureCapture = false;
                public const bool WithTemperatureCapture = true;
            }

            /// <summary>
            /// Four contact texts. ScrewContact and SpringContact are the same strings as in the
            /// terminal module struct below, so those values cannot be told apart by text alone.
            /// </summary>
            public struct TiaPortalAccessoryFrontPlug {
                public const string PushIn = "PushIn";
                public const string ScrewContact = "ScrewContact";
                public const string SpringContact = "SpringContact";
                public const string CrimpContact = "CrimpContact";
            }

            /// <summary>
            /// FastConnect is the only text here that is not in the front plug set above.
            /// </summary>
            public struct TiaPortalAccessoryTerminalModule {
                public const string SpringContact = "SpringContact";
                public const string ScrewContact = "ScrewContact";
                public const string FastConnect = "FastConnect";
            }

            /// <summary>
            /// Two selector texts that differ only in the voltage part.
            /// </summary>
            public struct UserSelectorAccessoryChooser {
                public const string EnergyTransformer400VSelector = "EnergyTransformer400VSelector";
                public const string EnergyTransformer480VSelector = "EnergyTransformer480VSelector";
            }

            /// <summary>
            /// Voltages as digit strings. Compared as text, "24" does not equal "24.0" or " 24",
            /// and they must be parsed before any arithmetic.
            /// </summary>
            public struct Voltage {
                public const string V24 = "24";
                public const string V48 = "48";
                public const string V120 = "120";
                public const string V230 = "230";
            }

            /// <summary>
            /// Each text joins the current type and the voltage, for example DC24V holds "Dc24".
            /// These texts never equal the bare digits in Voltage.
            /// </summary>
            public struct VoltagePowerSupply {
                public const string DC24V = "Dc24";
                public const string DC48V = "Dc48";
                public const string AC24V = "Ac24";
                public const string AC48V = "Ac48";
                public const string AC120V = "Ac120";
                public const string AC230V = "Ac230";
            }

            /// <summary>
            /// AcDc holds "AC/DC" with a slash, and Relay holds "Relay", the same text as
            /// DigitalOutputCurrent.Relay.
            /// </summary>
            public struct VoltageType {
                public const string Ac = "AC";
                public const string AcDc = "AC/DC";
                public const string Dc = "DC";
                public const string Uc = "UC";
                public const string Relay = "Relay";
            }

            /// <summary>
            /// Lower-case texts; "Male" or "Female" with a capital letter would not match.
            /// </summary>
            public struct WlanConnectionDesign {
                public const string Male = "male";
                public const string Female = "female";
            }

            /// <summary>
            /// Connector texts contain spaces and a hyphen, and each must match exactly, including
            /// "R-SMA".
            /// </summary>
            public struct WlanConnectionTypes {
                public const string NConnector = "N-Connector";
                public const string QmaConnector = "QMA Connector";
                public const string RsmaConnector = "R-SMA Connector";
            }

            /// <summary>
            /// Three generic lines followed by model texts. Most model texts join a model code and
            /// a line with an underscore, such as "W780_Outdoor", while W710Controller holds only
            /// "W710".
            /// </summary>
            public struct WlanProductLine {
                public const string Indoor = "Indoor";
                public const string Outdoor = "Outdoor";
                public const string Cabinet = "Cabinet";

                public const string W710Controller = "W710";
                public const string W720Cabinet = "W720_Cabinet";
                public const string W730Cabinet = "W730_Cabinet";
                public const string W740Cabinet = "W740_Cabinet";
                public const string W740Indoor = "W740_Indoor";
                public const string W760Cabinet = "W760_Cabinet";
                public const string W770Cabinet = "W770_Cabinet";
                public const string W780Cabinet = "W780_Cabinet";
                public const string W780Indoor = "W780_Indoor";
                public const string W780Outdoor = "W780_Outdoor";
            }
        }
    }
}
