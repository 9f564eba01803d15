/*
 * Supplies the string names and permitted string values that configurator code uses to read and
 * write device properties and user selections, plus one fixed list of device type names.
 * Everything is a compile-time constant, except the rack type list, which is a static iterator
 * property. The nested structs have no instance members and only group related names, so a key is
 * written as a path such as DeviceProperties.Keys.Failsafe. A key from Keys usually pairs with a
 * same-named struct under Values that lists what that property may hold.
 */
using System.Collections.Generic;

namespace Cyravex.Business.SelectionTool.Model
{
	/// <summary>
	///     Defines special Key Ids which are used for the configurator logic
	/// </summary>
	public static class DeviceProperties
	{
		/// <summary>
		///     Simatic device types which are used in the configurator and which have a rail
		/// </summary>
		public struct DeviceFactoryTypes
		{
		    /// <summary>
		    /// Each read of this property starts a new lazy iterator that produces the same 15
		    /// names in the same order. Nothing is cached, so a membership test such as
		    /// Enumerable.Contains walks the sequence from the start every time.
		    /// </summary>
		    public static IEnumerable<string> WithRack
		    {
		        get
		        {
                    // The names are produced one by one as the caller advances the enumerator. A
                    // caller that stops at the first match never reaches the later names.
                    yield return "S7_1200";
		            yield return "S7_1500";
		            yield return "S7_300";
		            yield return "S7_400";
		            yield return "ET200_M";
		            yield return "ET200_AL";
		            yield return "ET200_ECO";
		            yield return "ET200_ECOPN";
		            yield return "ET200_ISP";
		            yield return "ET200_MP";
		            yield return "ET200_PRO";
		            yield return "ET200_S";
		            yield return "ET200_SP";
		            yield return "AsInterface";
		            yield return "IoLink";
		        }
		    }
		}

		/// <summary>
		///     DeviceProperties key names
		/// </summary>
		public struct Keys
		{
			/// <summary>
			/// Each value here is a const, so C# copies the string into every assembly that
			/// references it at compile time. After changing a value, every dependent assembly must
			/// be rebuilt, or it keeps comparing against the old text.
			/// </summary>
			public const string ArticleMovedByRepairer = "ArticleMovedByRepairer";

            public const string AdditionalIpcOption = "AdditionalIpcOption";

		    public const string SizerConfiguration = "SizerConfiguration";
			public const string SizerDeviceName = "SizerDeviceName";

			public const string SizerBasisCpuMlfb = "SizerBasisCpuMlfb";
			public const string SupplyVoltage230V277Vac = "SupplyVoltage230V277Vac";
			public const string SizerDeviceCount = "SizerDeviceCount";
			public const string ActiveBackplaneBus = "ActiveBackplaneBus";
			public const string AutomatikRack = "AutomatikRack";
			public const string CalculateSumCurrent = "CalculateSumCurrent";
			public const string ColorCodeLabel = "ColorCodeLabel";
			public const string ConfigurationControl = "ConfigurationControl";
			public const string ConfigurationControlReserve = "ConfigurationControlReserve";
			public const string ConfigurationIncomplete = "ConfigurationIncomplete";
			/// <summary>
			/// The stored key text contains a dot and does not match the field name. For example,
			/// this field stores "DistanceBetweenRacks.Value", so lookups must use the field rather
			/// than its name.
			/// </summary>
			public const string DistanceBetweenRacksValue = "DistanceBetweenRacks.Value";
			public const string EditArticlesGeneratedByMultiplier = "EditArticlesGeneratedByMultiplier";
			public const string ExZone = "ExZone";
			public const string Failsafe = "Failsafe";
			public const string FailsafeType = "FailsafeType";
			public const string MotionEnabled = "MotionEnabled";
			public const string Motion = "Motion";
			public const string RotationAxisNumber = "RotationAxisNumber";
			public const string PositionAxisNumber = "PositionAxisNumber";
			public const string SynchronizationAxisNumber = "SynchronizationAxisNumber";
			public const string SynchronizationFunctionality = "SynchronizationFunctionality";
			public const string CamDiscNumber = "CamDiscNumber";
			public const string ExternalEncoderNumber = "ExternalEncoderNumber";
			public const string MeasuringInputNumber = "MeasuringInputNumber";
			public const string OutputCam = "OutputCam";
			public const string CamTrackNumber = "CamTrackNumber";
			public const string CamOcNumber = "CamOcNumber";
			public const string MotionTakt = "MotionTakt";
			public const string GsdFile = "GsdFile";
			/// <summary>
			/// The field name and its value differ: GsdFileForImport holds "GsdFilesImport", with
			/// an s after Gsd.
			/// </summary>
			public const string GsdFileForImport = "GsdFilesImport";

			public const string HideInAssistent = "HideInAssistent";

			public const string HideInDeviceTypesList = "HideInDeviceTypesList";
			public const string HideInProductSearch = "HideInProductSearch";
			/// <summary>
			/// The values for both high-availability keys are dotted paths ending in S7_400H, while
			/// the field names omit that suffix.
			/// </summary>
			public const string HighlyAvailableCpu = "HighlyAvailable.Cpu.S7_400H";
			public const string HighlyAvailableIo = "HighlyAvailable.Io.S7_400H";
			public const string InsertInto19InchCabinet = "InsertInto19InchCabinet";
			public const string InstallationPosition = "InstallationPosition";
			public const string IsSymmetric = "IsSymmetric";
			/// <summary>
			/// The value is capitalized as "IWlanProductLine", unlike the field name
			/// IwlanProductLine. An ordinal comparison against a hand-typed "IwlanProductLine"
			/// would therefore fail.
			/// </summary>
			public const string IwlanProductLine = "IWlanProductLine";
			public const string IntegrationToEngineeringSystem = "IntegrationToEngineeringSystem";
			public const string MaxDeviceWidth = "MaxDeviceWidth";
			public const string NeedArticleForDeviceCreationInProductSearch = "NeedArticleForDeviceCreationInProductSearch";
			public const string OriginalDeviceType = "OriginalDeviceType";
			public const string RackWithFixSlots = "RackWithFixSlots";
			public const string AdressSpacePack = "AdressSpacePack";
			public const string GsdFileProfibus = "GsdFileProfibus";
			public const string RedundantInterfacemodule = "RedundantInterfacemodule";
			public const string RedundantPowerSupply = "RedundantPowerSupply";
            public const string ReferenceLabel = "ReferenceLabel";

            public const string IsBlockedByRedundancy = "IsBlockedByRedundancy";
			public const string IsHiddenByRedundancyBlocking = "IsHiddenByRedundancyBlocking";
			public const string ShowDeviceDetails = "ShowDeviceDetails";
			public const string DeviceDetailsType = "DeviceDetailsType";
			public const string SlotsIntegratedInRack = "SlotsIntegratedInRack";
			public const string ShipBuilding = "ShipBuilding";
			public const string RuntimeOptions = "RuntimeOptions";
			public const string TemperatureMax = "TemperatureMax";
			public const string TemperatureMin = "TemperatureMin";
			public const string TerminalElement = "TerminalElement";
			/// <summary>
			/// The three fields ending in PropertyName store shorter text than their names suggest:
			/// "Kmat", "DtSavedData" and "IsDtCompleted".
			/// </summary>
			public const string KmatPropertyName = "Kmat";
			public const string SavedDatePropertyName = "DtSavedData";
			public const string SpecificDeviceType = "SpecificDeviceType";
			public const string IsCompletedPropertyName = "IsDtCompleted";
			public const string IsRedundancyDisabled = "IsRedundancyDisabled";
			public const string AdvancedEnvironmentalConditions = "AdvancedEnvironmentalConditions";
			public const string SiplusExtremeRail = "SiplusExtremeRail";
			/// <summary>
			/// This value is the SiplusExtremeRail key text followed by ".T1TX". The field name
			/// does not reflect that shared prefix.
			/// </summary>
			public const string SiplusRailT1Tx = "SiplusExtremeRail.T1TX";
			public const string ConformalCoating = "ConformalCoating";
			public const string InstallationHeight = "InstallationHeight";
			public const string SimaticCatalog = "SimaticCatalog";
			public const string SiplusCatalog = "SiplusCatalog";
			public const string LastRedundanyModuleCountFromAutoRule = "LastRedundanyModuleCountFromAutoRule";
			public const string Dc24VoltConcurrencyFactor = "Dc24VoltConcurrencyFactor";
			public const string DeviceType = "DeviceType";
			public const string DeviceWithSpecialText = "DeviceWithSpecialText";
			public const string HasAutoRedundancy = "HasAutoRedundancy";
			public const string InputVoltageType = "InputVoltageType";
			public const string LoadCurrentReserve = "LoadCurrentReserve";
			public const string CreatedByDc24VoltConfigurator = "CreatedByDc24VoltConfigurator";
            public const string WlanConfigurationComplete = "WlanConfigurationComplete";
            public const string NetworkingGroupId = "NetworkingGroupId";
            public const string CompatibleWithSoftwareController = "CompatibleWithSoftwareController";
            public const string CompatibleWithFailsafeSoftwareController = "CompatibleWithFailsafeSoftwareController";
            public const string DefaultMlfbForPcSystemProfibus = "DefaultMlfbForPcSystemProfibus";
            public const string DefaultMlfbForPcSystemProfinet = "DefaultMlfbForPcSystemProfinet";
            public const string DisplayCompatibleWithSoftwareController = "DisplayCompatibleWithSoftwareController";
            public const string OtherDeviceNominalCurrent = "OtherDeviceNominalCurrent";
            public const string OtherDevicePeakCurrent = "OtherDevicePeakCurrent";
            public const string OtherDeviceGraphic = "OtherDeviceGraphic";
            public const string UseArticleDescriptionInDeviceDetails = "UseArticleDescriptionInDeviceDetails";
            public const string ShowNoArticlesWarning = "ShowNoArticlesWarning";
        }

        /// <summary>
        /// Keys that are used in the UserSelections that contain a prefix
        /// </summary>
        public struct UserSelectionsKeys
        {

            /// <summary>
            /// keys for the ident configurator
            /// </summary>
            public struct IdentConfigurator
            {
                /// <summary>
                /// Prefix ends with a dot, so appending a bare name from this struct gives a dotted
                /// path. Only three of the six bare names have ready-made prefixed forms in
                /// WithPrefix.
                /// </summary>
                public const string Prefix = "RfidConfigurator.CommunicationPage.";
                public const string IdentTransponderDevice = "IdentTransponderDevice";
                public const string IdentCommunicationDevice = "IdentCommunicationDevice";
                public const string DirectSwitchConnection = "DirectSwitchConnection";
                public const string IoLinkMasterModuleMlfb = "IoLinkMasterModuleMlfb";
                public const string IoLinkPort = "IoLinkPort";
                public const string ReaderCommunicationType = "ReaderCommunicationType";
                /// <summary>
                /// These concatenations are evaluated at compile time, so the results are constants
                /// too. For example, IoLinkPortPrefix becomes
                /// "RfidConfigurator.CommunicationPage.IoLinkPort".
                /// </summary>
                public struct WithPrefix
                {
                    /// <summary>
                    /// The other bare names (IdentTransponderDevice, DirectSwitchConnection,
                    /// ReaderCommunicationType) have no prefixed form here. Their prefixed text
                    /// must be built by joining Prefix and the name.
                    /// </summary>
                    public const string IdentCommunicationDevicePrefix = Prefix + IdentCommunicationDevice;
                    public const string IoLinkMasterModuleMlfbPrefix = Prefix + IoLinkMasterModuleMlfb;
                    public const string IoLinkPortPrefix = Prefix + IoLinkPort;
                }
            }
           
            /// <summary>
            /// keys for the simatic net software configurator
            /// </summary>
            public struct SimaticNetSoftware
            {
                /// <summary>
                /// Unlike the ident keys, these already contain their full dotted path.
                /// ExistingIpcCp stores text ending in "ExistingIpc", without the Cp of the field
                /// name.
                /// </summary>
                public const string ExistingIpcCp = "SimaticNetSoftwareConfigurator.MainPage.ExistingIpc";
                public const string Software = "SimaticNetSoftwareConfigurator.MainPage.Software";
                public const string ExistingProcessors = "SimaticNetSoftwareConfigurator.MainPage.ExistingProcessors";
                public const string Connection = "SimaticNetSoftwareConfigurator.MainPage.Connection";
                /// <summary>
                /// This key uses the "Connection" segment in place of "MainPage", so it does not
                /// share the MainPage path of the keys around it.
                /// </summary>
                public const string ConnectionWithDevice = "SimaticNetSoftwareConfigurator.Connection.WithDevice";

                /// <summary>
                /// These two have no path and are plain names, unlike the other keys in this
                /// struct.
                /// </summary>
                public const string SoftwareChosen = "SoftwareChosen";
                public const string SoftwareMlfb = "SoftwareMlfb";

                /// <summary>
                /// This key follows the same MainPage path as the keys above.
                /// </summary>
                public const string AllSoftware = "SimaticNetSoftwareConfigurator.MainPage.AllSoftware";
            }
           
        }

		/// <summary>
		///     DeviceProperties values
		/// </summary>
		public struct Values
		{
			/// <summary>
			/// These are the values for Keys.DeviceDetailsType.
			/// </summary>
			public struct DeviceDetailsTypes
			{
				public const string Default = "Default";
				public const string Ident = "Ident";
			}

			/// <summary>
			/// These are the values for Keys.Failsafe. The text "Standard" also appears in
			/// TemperatureExtended, so a stored "Standard" is only meaningful together with the key
			/// it was stored under.
			/// </summary>
			public struct Failsafe
			{
				public const string Standard = "Standard";
				public const string StandardAndFailsafe = "StandardAndFailsafe";
			}

			/// <summary>
			/// ProfiSafeAndSolutionLocal is a separate literal, not a join of ProfiSafe and
			/// SolutionLocal. Code that needs either part must test for the combined value
			/// explicitly.
			/// </summary>
			public struct FailsafeType
			{
				public const string Sil2 = "Sil2";
				public const string ProfiSafe = "ProfiSafe";
				public const string Sil3 = "Sil3";
				public const string SolutionLocal = "SolutionLocal";
				public const string ProfiSafeAndSolutionLocal = "ProfiSafeAndSolutionLocal";
			}

			public struct InstallationPosition
			{
				/// <summary>
				/// These two values are lowercase, unlike every other value in this class. Ordinal
				/// comparisons must use exactly this case.
				/// </summary>
				public const string Horizontal = "horizontal";
				public const string Vertical = "vertical";
			}

			public struct IntegrationToEngineeringSystem
			{
				public const string NoChoice = "NoChoice";
				public const string IntegrationOverGsdOrGsdmlFile = "IntegrationOverGsdOrGsdmlFile";
				public const string IntegrationOverStep7V5xNativeOrHsp = "IntegrationOverStep7V5xNativeOrHsp";
				public const string IntegrationOverTiaPortalNativeOrHsp = "IntegrationOverTiaPortalNativeOrHsp";
			}

			/// <summary>
			/// The texts "True" and "False" match what bool.ToString() returns in .NET. A bool can
			/// therefore be stored with ToString and compared against these constants.
			/// </summary>
			public struct MotionEnabled
			{
				public const string True = "True";
				public const string False = "False";
			}

			/// <summary>
			/// ExtremeRail holds the same text as the Keys.SiplusExtremeRail key name. That string
			/// can appear both as a key and as a value.
			/// </summary>
			public struct SiplusExtremeRail
			{
				public const string None = "None";
				public const string ExtremeRail = "SiplusExtremeRail";
				/// <summary>
				/// The value text "EN50155" is uppercase, while the field name is En50155.
				/// </summary>
				public const string En50155 = "EN50155";
			}

			/// <summary>
			/// These are the values for Keys.SupplyVoltage230V277Vac.
			/// </summary>
			public struct SupplyVoltage230V277Vac
			{
				public const string Ac230 = "Ac230";
				public const string Ac277 = "Ac277";
			}

			/// <summary>
			/// The prefix is the Keys.SynchronizationFunctionality text plus a dot. Each value
			/// therefore begins with its own key name, e.g. Relative is
			/// "SynchronizationFunctionality.Relative".
			/// </summary>
			public struct SynchronizationFunctionality
			{
				public const string SynchronizationFunctionalityPrefix = "SynchronizationFunctionality.";
				public const string Relative = SynchronizationFunctionalityPrefix + "Relative";
				/// <summary>
				/// The prefix is concatenated at compile time, so Absolute is the constant
				/// "SynchronizationFunctionality.Absolute".
				/// </summary>
				public const string Absolute = SynchronizationFunctionalityPrefix + "Absolute";
			}

			/// <summary>
			/// This is the only value group that has no same-named key in Keys.
			/// </summary>
			public struct TemperatureExtended
			{
				public const string Standard = "Standard";
				public const string Siplus = "Siplus";
			}
		}
	}
}
