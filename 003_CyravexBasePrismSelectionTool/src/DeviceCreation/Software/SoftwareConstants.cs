/*
 * Holds fixed key strings for configuration-wizard selections and a lookup table that turns each
 * key into a 16-character identifier. The nested structs only group the string constants by
 * software area. The dictionary at the end is built from those same constants, so callers can take
 * a key and look up its identifier. Every constant declared in the nested structs appears as a key
 * in the table. The strings are compared exactly, so a key that differs in case or in any dotted
 * segment will not be found.
 */
using System.Collections.Generic;

namespace Cyravex.Base.Prism.SelectionTool.DeviceCreation.Software
{
	/// <summary>
	/// Used only as a container for nested constant groups and the shared lookup table; it has no
	/// instance fields, so creating a value of it carries no data.
	/// </summary>
	public struct SoftwareConstants
	{
		/// <summary>
		/// Keys for the Step7 part of the wizard. Each key is a dotted path whose last segment
		/// names one choice, and choices that belong together share every segment before it.
		/// </summary>
		public struct Step7
		{
			/// <summary>
			/// This pair differs only in its last segment, so code that needs to tell the two
			/// answers apart must compare the whole string, not a prefix.
			/// </summary>
			public const string UpgradeSoftware = "ConfigurationWizard.Software.STEP7V14.STEP7V14.STEP7vorhanden.vorhanden";
			public const string NewSoftware = "ConfigurationWizard.Software.STEP7V14.STEP7V14.STEP7vorhanden.nichtvorhanden";

			/// <summary>
			/// The three source types share the prefix ending in UrsprungsSWTyp. The edition and
			/// version keys below append the chosen type to that segment name, for example
			/// UrsprungsSWTypSTEP7V5 for the V5 editions.
			/// </summary>
			public const string TiaPortal = "ConfigurationWizard.Software.STEP7V14.UpgradeES.UrsprungsSWTyp.STEP7TIA";
			public const string Combo = "ConfigurationWizard.Software.STEP7V14.UpgradeES.UrsprungsSWTyp.STEP7Combo";
			public const string V5 = "ConfigurationWizard.Software.STEP7V14.UpgradeES.UrsprungsSWTyp.STEP7V5";

			/// <summary>
			/// The edition keys for V5 and TIA sit under different parent segments, so each edition
			/// is a separate key even where the last segment looks alike.
			/// </summary>
			public const string V5Professional = "ConfigurationWizard.Software.STEP7V14.UpgradeES.UrsprungsSWTypSTEP7V5.STEP7V5Professional";
			public const string V5Standard = "ConfigurationWizard.Software.STEP7V14.UpgradeES.UrsprungsSWTypSTEP7V5.STEP7V5Standard";

			public const string TiaPortalProfessional = "ConfigurationWizard.Software.STEP7V14.UpgradeES.UrsprungsSWTypSTEP7TIA.STEP7Professional";
			public const string TiaPortalBasic = "ConfigurationWizard.Software.STEP7V14.UpgradeES.UrsprungsSWTypSTEP7TIA.STEP7Basic";

			/// <summary>
			/// Version keys under UrsprungsSWVersionV5. The last segments mix forms, such as
			/// 20062010, LT_2006, V5455 and LT_V54, so they cannot be sorted or parsed as numbers.
			/// </summary>
			public const string V520062010 = "ConfigurationWizard.Software.STEP7V14.UpgradeES.UrsprungsSWVersionV5.20062010";
			public const string V52006 = "ConfigurationWizard.Software.STEP7V14.UpgradeES.UrsprungsSWVersionV5.LT_2006";
			public const string V5455 = "ConfigurationWizard.Software.STEP7V14.UpgradeES.UrsprungsSWVersionV5.V5455";
			public const string V54 = "ConfigurationWizard.Software.STEP7V14.UpgradeES.UrsprungsSWVersionV5.LT_V54";

			public const string Combo2010V13 = "ConfigurationWizard.Software.STEP7V14.UpgradeES.UrsprungsSWVersionCombo.V142010";
			public const string Combo2010V1112 = "ConfigurationWizard.Software.STEP7V14.UpgradeES.UrsprungsSWVersionCombo.V11V132010";

			public const string TiaPortalV14 = "ConfigurationWizard.Software.STEP7V14.UpgradeES.UrsprungsSWVersionTIA.V14";
			public const string TiaPortalV1113 = "ConfigurationWizard.Software.STEP7V14.UpgradeES.UrsprungsSWVersionTIA.V11V13";
			public const string TiaPortalV105 = "ConfigurationWizard.Software.STEP7V14.UpgradeES.UrsprungsSWVersionTIA.V105";

			/// <summary>
			/// Delivery-form keys for the upgrade path. The new-purchase keys below use the same
			/// last segments, OSD and DVD, but sit under NeuES instead of UpgradeES, so a caller
			/// must choose the key that matches the path.
			/// </summary>
			public const string UpgradeDownload = "ConfigurationWizard.Software.STEP7V14.UpgradeES.Lieferform.OSD";
			public const string UpgradeDvd = "ConfigurationWizard.Software.STEP7V14.UpgradeES.Lieferform.DVD";

			public const string NewDownload = "ConfigurationWizard.Software.STEP7V14.NeuES.Lieferform.OSD";
			public const string NewDvd = "ConfigurationWizard.Software.STEP7V14.NeuES.Lieferform.DVD";

			/// <summary>
			/// Both keys stand for the no-SUS choice but come from different parents, one under the
			/// V5 upgrade branch and one under SUSES, so they map to different identifiers.
			/// </summary>
			public const string NoSusV5 = "ConfigurationWizard.Software.STEP7V14.UpgradeES.UrsprungsSWVersionV5SUSvorhanden.NeinNUS";
			public const string NoSus = "ConfigurationWizard.Software.STEP7V14.SUSES.Auswahl.keinSUS";

			/// <summary>
			/// These keys carry no choice segment at the end, unlike the option keys around them.
			/// </summary>
			public const string UpgradeLicenseCount = "ConfigurationWizard.Software.STEP7V14.UpgradeES.AnzahlLizenzen";
			public const string NewLicenseCount = "ConfigurationWizard.Software.STEP7V14.NeuES.AnzahlLizenzen";

			public const string ConfigureStep7 = "ConfigurationWizard.Software.STEP7V14.STEP7V14.AuswahlKonfiguration.STEP7";

			/// <summary>
			/// These CPU-type keys use STEP7V13 in their path, while the other Step7 keys use
			/// STEP7V14. Building one of these keys from the V14 prefix would not match.
			/// </summary>
			public const string S71200 = "ConfigurationWizard.Software.STEP7V13.STEP7V13.STEP7CPUTypauswahl.Controller-1200";
			public const string S71500 = "ConfigurationWizard.Software.STEP7V13.STEP7V13.STEP7CPUTypauswahl.Controller-1500";
			public const string S7300 = "ConfigurationWizard.Software.STEP7V13.STEP7V13.STEP7CPUTypauswahl.Controller-300";
			public const string S7400 = "ConfigurationWizard.Software.STEP7V13.STEP7V13.STEP7CPUTypauswahl.Controller-400";
			public const string S7SoftwareController = "ConfigurationWizard.Software.STEP7V13.STEP7CPUTypauswahl.Controller-1500SW";

			/// <summary>
			/// Failsafe yes and no differ only in the last segment, F-CPUJA versus F-CPUNEIN.
			/// </summary>
			public const string WithFailsafe = "ConfigurationWizard.Software.STEP7V14.STEP7V14.STEP7F-CPUAuswahl.F-CPUJA";
			public const string WithoutFailsafe = "ConfigurationWizard.Software.STEP7V14.STEP7V14.STEP7F-CPUAuswahl.F-CPUNEIN";
		}

		/// <summary>
		/// Safety keys start at PlantConfiguration instead of ConfigurationWizard, so code that
		/// filters keys by root segment will treat this group apart from the others.
		/// </summary>
		public struct Step7Safety
		{
			/// <summary>
			/// The upgrade and new choices here end in Ja and Nein, unlike the vorhanden and
			/// nichtvorhanden endings used by the Step7 and WinCc groups.
			/// </summary>
			public const string UpgradeSoftware = "PlantConfiguration.Software.STEP7V13.SafetyAdvanced.Safetyvorhanden.Ja";
			public const string NewSoftware = "PlantConfiguration.Software.STEP7V13.SafetyAdvanced.Safetyvorhanden.Nein";

			public const string V13 = "PlantConfiguration.Software.STEP7V13.SafetyAdvanced.UrsprungsSWSafety.V13";
			public const string V1112 = "PlantConfiguration.Software.STEP7V13.SafetyAdvanced.UrsprungsSWSafety.V11V12";
			public const string V54 = "PlantConfiguration.Software.STEP7V13.SafetyAdvanced.UrsprungsSWSafety.V54";

			/// <summary>
			/// A single license-count key serves this group, while Step7 and WinCc each have
			/// separate upgrade and new count keys.
			/// </summary>
			public const string LicenseCount = "PlantConfiguration.Software.STEP7V13.SafetyAdvanced.AnzahlLizenzenSafety";

			public const string Download = "PlantConfiguration.Software.STEP7V13.SafetyAdvanced.Lieferform.OSD";
			public const string Dvd = "PlantConfiguration.Software.STEP7V13.SafetyAdvanced.Lieferform.DVD";

			public const string NoSus = "PlantConfiguration.Software.STEP7V13.SafetyAdvanced.SUSLieferform.keinSUS";
		}

		/// <summary>
		/// Keys for the WinCc part of the wizard, laid out like the Step7 group with new keys under
		/// ESNeu and upgrade keys under ESUpgrade.
		/// </summary>
		public struct WinCc
		{
			/// <summary>
			/// The four HMI panel types share the WinCCHMITypen parent and differ only in their
			/// last segment.
			/// </summary>
			public const string BasicPanel = "ConfigurationWizard.Software.WinCCV14.WinCCV14.WinCCHMITypen.BasicPanels";
			public const string BasicPanel2Nd = "ConfigurationWizard.Software.WinCCV14.WinCCV14.WinCCHMITypen.BasicPanels2ndGen";
			public const string ComfortPanel = "ConfigurationWizard.Software.WinCCV14.WinCCV14.WinCCHMITypen.ComfortPanels";
			public const string MobilePanel2Nd = "ConfigurationWizard.Software.WinCCV14.WinCCV14.WinCCHMITypen.MobilePanels2ndGen";

			/// <summary>
			/// The only key here under WinCCESRTOptionen.
			/// </summary>
			public const string SelectEngineeringSystem = "ConfigurationWizard.Software.WinCCV14.WinCCV14.WinCCESRTOptionen.ES";

			/// <summary>
			/// The existing-software answer uses the same vorhanden and nichtvorhanden endings as
			/// Step7.UpgradeSoftware and Step7.NewSoftware, but under the WinCCV14 path.
			/// </summary>
			public const string UpgradeSoftware = "ConfigurationWizard.Software.WinCCV14.WinCCV14.WinCCvorhanden.vorhanden";
			public const string NewSoftware = "ConfigurationWizard.Software.WinCCV14.WinCCV14.WinCCvorhanden.nichtvorhanden";

			public const string WinCcFlexible = "ConfigurationWizard.Software.WinCCV14.ESUpgrade.UrsprungsSWTyp.WinCCflexible";
			public const string WinCcTia = "ConfigurationWizard.Software.WinCCV14.ESUpgrade.UrsprungsSWTyp.WinCCTIA";

			public const string VersionPre2008 = "ConfigurationWizard.Software.WinCCV14.ESUpgrade.UrsprungsSWWinCCflexibleVersion.LT_2008";
			public const string Version2008 = "ConfigurationWizard.Software.WinCCV14.ESUpgrade.UrsprungsSWWinCCflexibleVersion.2008";

			public const string FlexibleCompact = "ConfigurationWizard.Software.WinCCV14.ESUpgrade.UrsprungsSWWinCCflexibleEdition.Compact";
			public const string FlexibleStandard = "ConfigurationWizard.Software.WinCCV14.ESUpgrade.UrsprungsSWWinCCflexibleEdition.Standard";
			public const string FlexibleAdvanced = "ConfigurationWizard.Software.WinCCV14.ESUpgrade.UrsprungsSWWinCCflexibleEdition.Advanced";

			/// <summary>
			/// In the table, VersionV11V12 and VersionV11V13 map to the same identifier, and so do
			/// VersionV13 and VersionV14. Looking a key up from its identifier can therefore return
			/// either key of a pair.
			/// </summary>
			public const string VersionV11V12 = "ConfigurationWizard.Software.WinCCV14.ESUpgrade.UrsprungsSWWinCCTIAVersion.V11V12";
			public const string VersionV11V13 = "ConfigurationWizard.Software.WinCCV14.ESUpgrade.UrsprungsSWWinCCTIAVersion.V11V13";
			public const string VersionV13 = "ConfigurationWizard.Software.WinCCV14.ESUpgrade.UrsprungsSWWinCCTIAVersion.V13";
			public const string VersionV14 = "ConfigurationWizard.Software.WinCCV14.ESUpgrade.UrsprungsSWWinCCTIAVersion.V14";

			public const string TiaBasic = "ConfigurationWizard.Software.WinCCV14.ESUpgrade.UrsprungsSWWinCCTIAEdition.Basic";
			public const string TiaComfort = "ConfigurationWizard.Software.WinCCV14.ESUpgrade.UrsprungsSWWinCCTIAEdition.Comfort";
			public const string TiaAdvanced = "ConfigurationWizard.Software.WinCCV14.ESUpgrade.UrsprungsSWWinCCTIAEdition.Advanced";
			/// <summary>
			/// TiaProfessional4096 is keyed by the last segment Professional4k, so the constant
			/// name and its key text do not match word for word.
			/// </summary>
			public const string TiaProfessional512 = "ConfigurationWizard.Software.WinCCV14.ESUpgrade.UrsprungsSWWinCCTIAEdition.Professional512";
			public const string TiaProfessional4096 = "ConfigurationWizard.Software.WinCCV14.ESUpgrade.UrsprungsSWWinCCTIAEdition.Professional4k";
			public const string TiaProfessionalMax = "ConfigurationWizard.Software.WinCCV14.ESUpgrade.UrsprungsSWWinCCTIAEdition.ProfessionalMax";

			public const string NewDownload = "ConfigurationWizard.Software.WinCCV14.ESNeu.Lieferform.OSD";
			public const string NewDvd = "ConfigurationWizard.Software.WinCCV14.ESNeu.Lieferform.DVD";
			public const string NewLicenseCount = "ConfigurationWizard.Software.WinCCV14.ESNeu.AnzahlLizenzen";

			public const string UpgradeDownload = "ConfigurationWizard.Software.WinCCV14.ESUpgrade.Lieferform.OSD";
			public const string UpgradeDvd = "ConfigurationWizard.Software.WinCCV14.ESUpgrade.Lieferform.DVD";
			public const string UpgradeLicenseCount = "ConfigurationWizard.Software.WinCCV14.ESUpgrade.AnzahlLizenzen";

			public const string NoSus = "ConfigurationWizard.Software.WinCCV14.ESSUS.Auswahl.keinSUS";

			/// <summary>
			/// Shorter path with WinCCV13 and no further group segments.
			/// </summary>
			public const string Pcscada = "ConfigurationWizard.Software.WinCCV13.Pcscada";

			/// <summary>
			/// These two keys do not start with ConfigurationWizard, so code that expects that root
			/// will not match them.
			/// </summary>
			public const string V13_OrderAsPackageWithIpc = "WinCCV13.OrderAsPackageWithIpc";
			public const string V73_OrderAsPackageWithIpc = "WinCCV73.OrderAsPackageWithIpc";
		}
		/// <summary>
		/// Built once when the type is first used, by calling Add for each pair in order. A
		/// duplicate key would throw during type initialization, so a new key must be unique.
		/// Different keys may share an identifier, as the WinCc version pairs do. The readonly
		/// modifier only fixes the reference, so entries can still be changed at runtime. The
		/// indexer throws KeyNotFoundException for an unknown key, while TryGetValue returns false.
		/// </summary>
		public static readonly Dictionary<string, string> IdMapping = new Dictionary<string, string>()
		{
			#region SoftwareMappings



			#region WCS-3229 Step7

			{Step7.TiaPortal, "pN6hpLqUa9gchedg"},
			{Step7.Combo, "bevkfEUzUPGC3IT7"},
			{Step7.V5, "9sVN9Ba2gbQZ4c91"},
			{Step7.V5Professional, "Y3aypu7EjwB5hO1d"},
			{Step7.V5Standard, "TyKIs5ZE5zOCpkV6"},
			{Step7.TiaPortalProfessional, "pIEWKhhb4QAOWURl"},
			{Step7.TiaPortalBasic, "AGQzh1FsAVNOS9fj"},
			{Step7.V520062010, "sDiLrPcUVTAvZ6FN"},
			{Step7.V52006, "iEziyCLGeU873sAx"},
			{Step7.V5455, "7W26N5uxwhyLbvP7"},
			{Step7.V54, "oy8cSuM7dwKLrJUp"},
			{Step7.Combo2010V13, "kDhOjvsDPrRgp475"},
			{Step7.Combo2010V1112, "wJCYTx1MxetMhdzI"},
			{Step7.TiaPortalV14, "lSk24MOEjEWI3hv6"},
			{Step7.TiaPortalV1113, "nk6lyrLpYUFuMKn5"},
			{Step7.TiaPortalV105, "VshtEYB12Cvo68wA"},
			{Step7.UpgradeDownload, "jJK8NAkciBqhBIrz"},
			{Step7.UpgradeDvd, "I7hghUvOjT1RWs5p"},
			{Step7.NewDownload, "UFbkfBCQ4lMiTLX8"},
			{Step7.NewDvd, "phdjoSEunqlU4RyR"},
			{Step7.NoSusV5, "wnZeLSryGf112rcE"},
			{Step7.NoSus, "pg6txWQvc3XFgPZs"},
			{Step7.UpgradeLicenseCount, "aR1RtQ2H3ctEa8Nq"},
			{Step7.NewLicenseCount, "91HLNAjer12ycBeQ"},
			#endregion

			#region WCS-3228 Step7

			{Step7.S71200, "C3T2wXZAWKBLhj9n"},
			{Step7.S71500, "8EaGYZe6oXjQfcUp"},
			{Step7.S7300, "Oo31IGz9tMnRpUMO"},
			{Step7.S7400, "yvumeG28sbx5U7EQ"},
			{Step7.S7SoftwareController, "A3GbR65LgfP3GVBy"},
			{Step7.UpgradeSoftware, "h9oTbgRc2jUzlhCJ"},
			{Step7.NewSoftware, "fIbawR3z6CBE8pLE"},
			{Step7.WithoutFailsafe, "CveKWBreUXpq1xgq"},
			{Step7.ConfigureStep7, "iAxNu2buql6Jbm6S"},
			{Step7.WithFailsafe, "o6D6tsiPIDef4bei"},
			#endregion

			#region WCS-3233 Step7 Safety

			{Step7Safety.UpgradeSoftware, "RXwj56dxtBE3PSq7"},
			{Step7Safety.NewSoftware, "VGzliPTYT3fKF6fJ" },
			{Step7Safety.V13, "ewHIa65UOlSP54rD" },
			{Step7Safety.V1112, "wJvyHAlLPFC34Mcy" },
			{Step7Safety.V54, "EfIH76nujlZAjRNK" },
			{Step7Safety.LicenseCount, "VPLjxfQrSIQ4WE4f" },
			{Step7Safety.Download, "q2zRyA7hwkoZm3sX" },
			{Step7Safety.Dvd, "evFDg6VPBQp87O4S" },
			{Step7Safety.NoSus, "UZYTXgi7XKTg7VXN" }, 
			#endregion

			#region WCS-3226 WinCCv14
			
			{WinCc.BasicPanel, "WyQLKyOzXmz3xeXY"},
			{WinCc.BasicPanel2Nd, "sssdf4RB8CcdT3O9"},
			{WinCc.ComfortPanel, "5uLfp1mQHMkNb4dV"},
			{WinCc.MobilePanel2Nd, "kYuPdzpi1K93XjSr"},
			{WinCc.SelectEngineeringSystem, "q2DsaX7enAoBC2Ov"},
			{WinCc.UpgradeSoftware, "VIOVpEebDndvZd2c"},
			{WinCc.NewSoftware, "BYY2WpSHbbJZJiGh"},
			{WinCc.WinCcFlexible, "c3lhItMkGohG9T3o"},
			{WinCc.WinCcTia, "yaHkCrslTdYcvGuz"},
			{WinCc.VersionPre2008, "6b5IEyrGhgswBHyk"},
			{WinCc.Version2008, "QwwGlKPuGgPBCfJP"},
			{WinCc.FlexibleCompact, "9TDHvcy6z4nnUZja"},
			{WinCc.FlexibleStandard, "2NdBgFjCSGW955jf"},
			{WinCc.FlexibleAdvanced, "VISP1AKd17Cpabwq"},
			{WinCc.VersionV11V12, "d6e29heoHKFTMsZ2"},
			{WinCc.VersionV11V13, "d6e29heoHKFTMsZ2"},
			{WinCc.VersionV13, "SkTMH4WlcJ4ko2ob"},
			{WinCc.VersionV14, "SkTMH4WlcJ4ko2ob"},
			{WinCc.TiaBasic, "Bz8WuTgvxnmJTlOS"},
			{WinCc.TiaComfort, "rzYpWpbqkbEuH5Vw"},
			{WinCc.TiaAdvanced, "UrrT7Kpwsg9X1s7G"},
			{WinCc.TiaProfessional512, "tdPjnSGG3Pfb9XJw"},
			{WinCc.TiaProfessional4096, "auz51rdU1qEgwg4z"},
			{WinCc.TiaProfessionalMax, "1J9h3u6GEFWKpnM8"},
			{WinCc.NewDownload, "jP2BdlAon354mJB9"},
			{WinCc.NewDvd, "WOpt4jPa9aCHqPxV"},
			{WinCc.NewLicenseCount, "duIjbgNF5AM6Tik9"},
			{WinCc.UpgradeDownload, "vJs1IPGTdq5hztSS"},
			{WinCc.UpgradeDvd, "axRYbGhGoj9s9qXA"},
			{WinCc.UpgradeLicenseCount, "fOftyUjUoBkW6UWg"},
			{WinCc.NoSus, "6eN4Jhxr7xxuvvnq"}, 
			#endregion

			#region WCS-3225 WinCCv13
			{WinCc.Pcscada, "tncQVgTHSIrCPsfJ"},
			{WinCc.V13_OrderAsPackageWithIpc, "HDBJTrazArbhpo9B"},
			{WinCc.V73_OrderAsPackageWithIpc, "NLGQG45HGWPlkCOo" }
			#endregion

			#endregion
		};
	}
}
