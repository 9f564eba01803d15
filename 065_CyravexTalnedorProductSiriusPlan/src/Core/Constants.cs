/*
 * Holds the configurator's fixed lookup data: string keys, opaque option IDs, resource keys for UI
 * text, numeric bounds, and tables that map product categories to lists of option IDs. Many option
 * IDs appear both as a named constant and inside a table or key/value pair, so changing one copy
 * without the others splits them apart. Combinations maps a load feeder resource key plus a flag
 * to a switch-type option ID and a 3RA2x article prefix. GetLoadFeederType reads those prefixes
 * back into the LoadFeeder enum. Nested types group more resource keys, plus the names of hideable
 * elements for each product kind.
 */
using System;
using System.Collections.Generic;

namespace Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core
{
  /// <summary>
  /// Every member is static or const. Const strings are copied into calling assemblies at compile
  /// time, while static readonly fields are read at run time, so a change to a const only reaches
  /// callers after they are rebuilt.
  /// </summary>
  public static class Constants
  {
    /// <summary>
    /// Keys in the PMD_ form for size, connection type and current values. They are plain strings
    /// with no checking, so a lookup matches only when a caller uses them exactly.
    /// </summary>
    public const string SiriusSizeKey = "PMD_AAB109_001_000";
    public const string ProtectorSizeKey = "PMD_AAA381_001_000";
    public const string SiriusConnectionTypeKey = "PMD_AAD322_001_000";
    public const string ProtectorConnectionTypeKey = "PMD_AAD322_001_000";
    public const string Current_IEC_400V_Key = "PMD_AAG649_001_000";
    public const string CurrentOverloadReleaseInitialKey = "PMD_AAE928_001_000";
    public const string CurrentOverloadReleaseFullScaleKey = "PMD_AAG160_001_000";
    /// <summary>
    /// Path in the WPF pack component form: assembly name, then ;component, then a folder. The
    /// trailing slash lets an icon file name be appended directly.
    /// </summary>
    public const string IconPath = "/Talnedor.Product.SiriusPlantConfigurator;component/Configurator/Views/Icons/";
    /// <summary>
    /// Same text as the name that SiriusPlantConfiguratorModule registers and matches, and the same
    /// as the first segment of the resource keys below.
    /// </summary>
    public const string ConfiguratorPrefix = "SiriusPlantConfigurator";
    /// <summary>
    /// The normally-open and normally-closed contact counts share the same bounds, 0 to 999.
    /// </summary>
    public const int MinNumberOfNoContacts = 0;
    public const int MaxNumberOfNoContacts = 999;
    public const int MinNumberOfNcContacts = 0;
    public const int MaxNumberOfNcContacts = 999;
    /// <summary>
    /// Target current bounds run from 0.0 to 999.0, paired with DecimalPlaces = 1.
    /// </summary>
    public const double MinTargetCurrent = 0.0;
    public const double MaxTargetCurrent = 999.0;
    public const int DecimalPlaces = 1;
    /// <summary>
    /// Resource keys for user-facing text, each written out with the SiriusPlantConfigurator prefix
    /// and a dot rather than built from ConfiguratorPrefix.
    /// </summary>
    public const string WaitingPopupTitle = "SiriusPlantConfigurator.WaitingPopupTitle";
    public const string WaitingPopupText = "SiriusPlantConfigurator.WaitingPopupText";
    public const string RootProjectNameId = "SiriusPlantConfigurator.RootProjectNameId";
    /// <summary>
    /// Opaque option and category IDs. Several of them reappear verbatim in the tables and
    /// key/value pairs below, so an ID has to be changed in every place it occurs.
    /// </summary>
    public const string ContactorClosersCatId = "hnrlMCAbmXA1GFrc";
    public const string ElectronicOverloadRelaisTrippingClassCatId = "uANNKSfJtRF3FcaS";
    public const string MotorStarterProtectorSizeOption = "Sm3Sxyhf5TWoUHSY";
    public const string MotorStarterProtectorConnectionTypeOption = "aIg1sXY83ZdmwLeT";
    public const string ContactorSizeOption = "1mPA4yl7hnbTO6zi";
    public const string ContactorConnectionTypeOption = "aSkpEGFCC6hWgt3y";
    public const string ContactorNumberOfPoles = "NvrJV8q3hGdHxp4K";
    public const string ContactorSurgeSuppressorDesign = "MxJjcSy8SAhJN3No";
    public const string ContactorMountingPosition = "yLtOvn5ksOlcxJTy";
    /// <summary>
    /// The three load feeder resource keys. The same strings fill the LoadFeederType list and form
    /// the first half of every Combinations key.
    /// </summary>
    public const string LoadFeederTypeDirect = "SiriusPlantConfigurator.GlobalSettingsPage.LoadFeederType_Direct";
    public const string LoadFeederTypeTurningSwitch = "SiriusPlantConfigurator.GlobalSettingsPage.LoadFeederType_TurningSwitch";
    public const string LoadFeederTypeStarTriangle = "SiriusPlantConfigurator.GlobalSettingsPage.LoadFeederType_StarTriangle";
    /// <summary>
    /// OverloadRelayTypeNone is a plain word, not a resource key like the two entries after it.
    /// OverloadRelayType lists all three in the order none, thermic, electric.
    /// </summary>
    public const string OverloadRelayTypeNone = "without";
    public const string OverloadRelayTypeThermic = "SiriusPlantConfigurator.GlobalSettingsPage.OverloadRelayType_Thermic";
    public const string OverloadRelayTypeElectric = "SiriusPlantConfigurator.GlobalSettingsPage.OverloadRelayType_Electric";
    /// <summary>
    /// TypeOfSwitchId is the Key of both TypeOfSwitch key/value pairs further down.
    /// </summary>
    public const string TypeOfSwitchId = "WtF9kS1YSZajHyrT";
    /// <summary>
    /// These three current option IDs reappear as the single values of TargetCurrent.
    /// CombinationCurrentOptionId is also the first Combination entry in
    /// CurrentsExceptMotorCircuitBreaker.
    /// </summary>
    public const string ElectronicOverloadRelayCurrentOptionId = "3spBLYlbvD3lmXm8";
    public const string ThermalOverloadRelayCurrentOptionId = "WWNJjYHA7dCfMpIZ";
    public const string CombinationCurrentOptionId = "jXnHwGP1kqEoMOH6";
    public const string ElectronicOverloadRelayCurrentRangeOptionId = "jEGl5MLGfHvS6fSa";
    public const string ThermalOverloadRelayCurrentRangeOptionId = "CdZdLVQlfgVCDbNG";
    /// <summary>
    /// Used as a category name inside ControlSupplyVoltageTypeValues, beside Combination, under the
    /// short AC, AC/DC and DC keys.
    /// </summary>
    public const string ControlSupplyVoltageTypeDummy = "ControlSupplyVoltageTypeDummy";
    /// <summary>
    /// TypeOfSwitchOptionId is Item1 of Combinations, and the four option IDs after it are the
    /// first parts of its dictionary values.
    /// </summary>
    public const string TypeOfSwitchOptionId = "H9JDAh7RcywkESLi";
    public const string TypeOfSwitchDirectStarterOptionId = "hKTcQe3tFTXLknsU";
    public const string TypeOfSwitchReversingStarterOptionId = "uKDHlBj2Co2RgepL";
    public const string TypeOfSwitchReversingCombinationOptionId = "tpndDa42hyt1DcfL";
    public const string TypeOfSwitchStarTriangleOptionId = "7TpHeCAhCNnWppco";
    /// <summary>
    /// Same ID as the only entry of CurrentsForMotorCircuitBreaker.
    /// </summary>
    public const string MotorStarterProtector_TargetCurrent = "EC5OXdenkWi5Kfhv";
    public const string ThermalOverloadTrigger = "PwzbfkGL7ATDnlPR";
    /// <summary>
    /// Item1 is TypeOfSwitchOptionId. The dictionary maps a load feeder key and a flag to a switch
    /// option ID and an article prefix. Example: (Direct, true) gives
    /// TypeOfSwitchDirectStarterOptionId and 3RA21, which GetLoadFeederType maps to DirectStarter.
    /// TurningSwitch gives 3RA22 with true and 3RA23 with false, and StarTriangle gives 3RA24
    /// either way. (Direct, false) has no entry, so the indexer throws KeyNotFoundException for it
    /// and TryGetValue returns false.
    /// </summary>
    public static Tuple<string, Dictionary<Tuple<string, bool>, Tuple<string, string>>> Combinations = new Tuple<string, Dictionary<Tuple<string, bool>, Tuple<string, string>>>("H9JDAh7RcywkESLi", new Dictionary<Tuple<string, bool>, Tuple<string, string>>(){ { new Tuple<string, bool>("SiriusPlantConfigurator.GlobalSettingsPage.LoadFeederType_Direct", true), new Tuple<string, string>("hKTcQe3tFTXLknsU", "3RA21") }, { new Tuple<string, bool>("SiriusPlantConfigurator.GlobalSettingsPage.LoadFeederType_StarTriangle", true), new Tuple<string, string>("7TpHeCAhCNnWppco", "3RA24") }, { new Tuple<string, bool>("SiriusPlantConfigurator.GlobalSettingsPage.LoadFeederType_StarTriangle", false), new Tuple<string, string>("7TpHeCAhCNnWppco", "3RA24") }, { new Tuple<string, bool>("SiriusPlantConfigurator.GlobalSettingsPage.LoadFeederType_TurningSwitch", false), new Tuple<string, string>("tpndDa42hyt1DcfL", "3RA23") }, { new Tuple<string, bool>("SiriusPlantConfigurator.GlobalSettingsPage.LoadFeederType_TurningSwitch", true), new Tuple<string, string>("uKDHlBj2Co2RgepL", "3RA22") } });
    /// <summary>
    /// readonly fixes only the field reference. The list itself stays mutable, and it is shared by
    /// every user of this class.
    /// </summary>
    public static readonly List<string> LoadFeederType = new List<string>() { "SiriusPlantConfigurator.GlobalSettingsPage.LoadFeederType_Direct", "SiriusPlantConfigurator.GlobalSettingsPage.LoadFeederType_TurningSwitch", "SiriusPlantConfigurator.GlobalSettingsPage.LoadFeederType_StarTriangle" };
    public static readonly List<string> OverloadRelayType = new List<string>() { "without", "SiriusPlantConfigurator.GlobalSettingsPage.OverloadRelayType_Thermic", "SiriusPlantConfigurator.GlobalSettingsPage.OverloadRelayType_Electric" };
    /// <summary>
    /// These tables map a category name (Contactor, MotorCircuitBreaker, Combination,
    /// ThermalOverloadRelay or ElectronicOverloadRelay) to that category's option IDs. No table
    /// holds every category, so looking up a missing one with the indexer throws
    /// KeyNotFoundException.
    /// </summary>
    public static readonly Dictionary<string, List<string>> CategoryAndVoltage = new Dictionary<string, List<string>>() { { "Contactor", new List<string>() { "WclRwvGdorQMiVKB", "VEk64LwgeUyOUV9k" } }, { "MotorCircuitBreaker", new List<string>() { "zjhFCghsdiGouKUn", "SAcYaX69ll1Ngauk" } } };
    public static readonly Dictionary<string, List<string>> ControlSupplyVoltageType = new Dictionary<string, List<string>>() { { "Contactor", new List<string>() { "yHHVK6ykvXxlA4Ny" } }, { "Combination", new List<string>() { "tjNcJSnzbpxtcgG3", "ma8UiaEWXy2lrWcg" } } };
    /// <summary>
    /// Each list holds one ID, equal in turn to ThermalOverloadRelayCurrentOptionId,
    /// ElectronicOverloadRelayCurrentOptionId and CombinationCurrentOptionId.
    /// </summary>
    public static readonly Dictionary<string, List<string>> TargetCurrent = new Dictionary<string, List<string>>() { { "ThermalOverloadRelay", new List<string>() { "WWNJjYHA7dCfMpIZ" } }, { "ElectronicOverloadRelay", new List<string>() { "3spBLYlbvD3lmXm8" } }, { "Combination", new List<string>() { "jXnHwGP1kqEoMOH6" } } };
    public static readonly Dictionary<string, List<string>> ControlSupplyVoltage = new Dictionary<string, List<string>>() { { "Contactor", new List<string>() { "rmubbBE9Ve3CwyKr", "G6sbzbMrS9N9hHPc", "JQoVSBvY36hlntuI", "UKpAOfFnflnzbC1I", "zuVO54PdgTFwfbVY", "w2TqVfDtslhhby1M" } }, { "Combination", new List<string>() { "Dc1hQXoLj6JolC9l", "weXH3kuudVffzpqh" } } };
    /// <summary>
    /// This table leaves out MotorCircuitBreaker. That category's only current ID sits in
    /// CurrentsForMotorCircuitBreaker and equals MotorStarterProtector_TargetCurrent.
    /// </summary>
    public static readonly Dictionary<string, List<string>> CurrentsExceptMotorCircuitBreaker = new Dictionary<string, List<string>>() { { "Contactor", new List<string>() { "CgVbmrzzD7xFDSVb", "WMR6p6cBvQO4A9ws", "RCuh74zumxFVj2c1" } }, { "Combination", new List<string>() { "jXnHwGP1kqEoMOH6", "ah2wDppWC4TmUM6E" } } };
    public static readonly Dictionary<string, List<string>> CurrentsForMotorCircuitBreaker = new Dictionary<string, List<string>>() { { "MotorCircuitBreaker", new List<string>() { "EC5OXdenkWi5Kfhv" } } };
    /// <summary>
    /// MotorCircuitBreaker lists eight power IDs, Contactor three and Combination two.
    /// </summary>
    public static readonly Dictionary<string, List<string>> Powers = new Dictionary<string, List<string>>() { { "Contactor", new List<string>() { "yyznIThkrHKYU1x8", "HqWe9WTLWrKX9sLf", "2hL4TuqsnxJjqnAM" } }, { "MotorCircuitBreaker", new List<string>() { "sKnF3hhyPa8XKVU7", "bC8R3RfWw4GAIZAB", "igp6mkEE5c2bwmkj", "QMiOOwm12JD2ZSeb", "T7t5A3DrwW4322Zj", "tUUOyhgnia2BoBDW", "dT76E2cSlh9JiVCl", "WFLPylVe7vyf2lYu" } }, { "Combination", new List<string>() { "C4AV9LJfbXmtgNgo", "xwegME8PQfVKRrK4" } } };
    /// <summary>
    /// Contactor's first ID equals ContactorConnectionTypeOption, and MotorCircuitBreaker's only ID
    /// equals MotorStarterProtectorConnectionTypeOption. Every category except Contactor has
    /// exactly one ID.
    /// </summary>
    public static readonly Dictionary<string, List<string>> ConnectionType = new Dictionary<string, List<string>>() { { "Contactor", new List<string>() { "aSkpEGFCC6hWgt3y", "nfjdqFHcWxEzf2MO" } }, { "MotorCircuitBreaker", new List<string>() { "aIg1sXY83ZdmwLeT" } }, { "ThermalOverloadRelay", new List<string>() { "saulVjTsihfV5UlB" } }, { "ElectronicOverloadRelay", new List<string>() { "CjpjeAbgLG2IHPWG" } }, { "Combination", new List<string>() { "o34z1GABjNDV2GbB" } } };
    /// <summary>
    /// Two-level map: voltage resource key, then category, then value ID. Only the AC3, ULCSA and
    /// AC3_500V keys carry a MotorCircuitBreaker entry, and AC3_500V has no Contactor entry, so
    /// both levels must be checked. For example, AC3_400V with MotorCircuitBreaker resolves, but
    /// AC1_400V with MotorCircuitBreaker does not.
    /// </summary>
    public static readonly Dictionary<string, Dictionary<string, string>> CategoryAndVoltageValues = new Dictionary<string, Dictionary<string, string>>() { { "MainArticleSelection.VoltageIEC.AC1_230V", new Dictionary<string, string>() { { "Contactor", "GVcrgGhxDGOdsTFe" } } }, { "MainArticleSelection.VoltageIEC.AC1_400V", new Dictionary<string, string>() { { "Contactor", "x2NR5cEACtv2S1nD" } } }, { "MainArticleSelection.VoltageIEC.AC1_690V", new Dictionary<string, string>() { { "Contactor", "gpuWFa2HjUmEbqFA" } } }, { "MainArticleSelection.VoltageIEC.AC3_230V", new Dictionary<string, string>() { { "Contactor", "2WuOmi4inKlNZcml" }, { "MotorCircuitBreaker", "mgSfTYJgtwdjZwLN" } } }, { "MainArticleSelection.VoltageIEC.AC3_400V", new Dictionary<string, string>() { { "Contactor", "8Bu25SdlfCkkrgCA" }, { "MotorCircuitBreaker", "hTqFUX7Wde85sesz" } } }, { "MainArticleSelection.VoltageIEC.AC3_690V", new Dictionary<string, string>() { { "Contactor", "b6r1GSOD5BtZLsYP" }, { "MotorCircuitBreaker", "lbdQlxyGixBS1DWm" } } }, { "MainArticleSelection.VoltageIEC.DC1_110V_1Bahn", new Dictionary<string, string>() { { "Contactor", "gAl8v6BXiFKrsRqb" } } }, { "MainArticleSelection.VoltageIEC.DC1_110V_2Bahn", new Dictionary<string, string>() { { "Contactor", "FOOX6YFbmd1pmM6E" } } }, { "MainArticleSelection.VoltageIEC.DC1_110V_3Bahn", new Dictionary<string, string>() { { "Contactor", "QFX8YkG4WvveIRBt" } } }, { "MainArticleSelection.VoltageIEC.DC1_24V_1Bahn", new Dictionary<string, string>() { { "Contactor", "HWQKmz1xjuN1dTEz" } } }, { "MainArticleSelection.VoltageIEC.DC1_24V_2Bahn", new Dictionary<string, string>() { { "Contactor", "wiNM9JiJPA8oQsAz" } } }, { "MainArticleSelection.VoltageIEC.DC1_24V_3Bahn", new Dictionary<string, string>() { { "Contactor", "9QfRdedJfyX3mUGs" } } }, { "MainArticleSelection.VoltageIEC.DC3_110V_1Bahn", new Dictionary<string, string>() { { "Contactor", "g8iI47d8Bz7gCb6E" } } }, { "MainArticleSelection.VoltageIEC.DC3_110V_2Bahn", new Dictionary<string, string>() { { "Contactor", "3YadtVAzJSxwOEtk" } } }, { "MainArticleSelection.VoltageIEC.DC3_110V_3Bahn", new Dictionary<string, string>() { { "Contactor", "URE6CUPFekghySi3" } } }, { "MainArticleSelection.VoltageIEC.DC3_24V_1Bahn", new Dictionary<string, string>() { { "Contactor", "GTlXdG5QslpFaZNY" } } }, { "MainArticleSelection.VoltageIEC.DC3_24V_2Bahn", new Dictionary<string, string>() { { "Contactor", "G7Oe8YGXPd7nG6b2" } } }, { "MainArticleSelection.VoltageIEC.DC3_24V_3Bahn", new Dictionary<string, string>() { { "Contactor", "zJkh4arH6xQwEOuT" } } }, { "MainArticleSelection.VoltageULCSA.208V", new Dictionary<string, string>() { { "Contactor", "CpT4hbSZBuj9Nomf" }, { "MotorCircuitBreaker", "kWhvacRB9iDfGHZs" } } }, { "MainArticleSelection.VoltageULCSA.240V", new Dictionary<string, string>() { { "Contactor", "gqhDxSsPUsabgHHr" }, { "MotorCircuitBreaker", "8rLSiWhhMnUcFq71" } } }, { "MainArticleSelection.VoltageULCSA.480V", new Dictionary<string, string>() { { "Contactor", "sHKGk3Tis6uqYfew" }, { "MotorCircuitBreaker", "AMO5zwxX4fFJFWgm" } } }, { "MainArticleSelection.VoltageULCSA.600V", new Dictionary<string, string>() { { "Contactor", "eTKdnK6cCyiBrxPj" }, { "MotorCircuitBreaker", "mrN8mVHX8DaYwm4A" } } }, { "MainArticleSelection.NetzspannungIEC.AC3_500V", new Dictionary<string, string>() { { "MotorCircuitBreaker", "saTUz1zTzf9cgcyd" } } } };
    /// <summary>
    /// Outer keys come in two forms. The MainArticleSelection resource keys hold only a Contactor
    /// entry, while the plain texts AC, AC/DC and DC hold Combination and
    /// ControlSupplyVoltageTypeDummy entries. A Contactor lookup therefore needs the long keys and
    /// a Combination lookup the short ones.
    /// </summary>
    public static readonly Dictionary<string, Dictionary<string, string>> ControlSupplyVoltageTypeValues = new Dictionary<string, Dictionary<string, string>>() { { "MainArticleSelection.ControlSupplyVoltageType.AC", new Dictionary<string, string>() { { "Contactor", "StbBNVVClW93oXDe" } } }, { "MainArticleSelection.ControlSupplyVoltageType.ACDC", new Dictionary<string, string>() { { "Contactor", "JelAsZPHPLqEgDxU" } } }, { "MainArticleSelection.ControlSupplyVoltageType.DC", new Dictionary<string, string>() { { "Contactor", "6BghELQ5H7l3RHab" } } }, { "AC", new Dictionary<string, string>() { { "Combination", "FlewfJU5Bz55Jcjt" }, { "ControlSupplyVoltageTypeDummy", "mbFccxhkG2TZoiyn" } } }, { "AC/DC", new Dictionary<string, string>() { { "Combination", "iZKwWGm9k6trCNm7" }, { "ControlSupplyVoltageTypeDummy", "Ri8UdyfhOP9Tg6Q7" } } }, { "DC", new Dictionary<string, string>() { { "Combination", "TeIpK1PRS3lhDGiD" }, { "ControlSupplyVoltageTypeDummy", "JWItI5ENxfsAeYzt" } } } };
    /// <summary>
    /// In most of these pairs the Key is an option ID and the Value is that same ID followed by a
    /// value text. In TripClass, the Key equals ElectronicOverloadRelaisTrippingClassCatId and the
    /// Value appends CLASS 10E to it.
    /// </summary>
    public static readonly KeyValuePair<string, string> TripClass = new KeyValuePair<string, string>("uANNKSfJtRF3FcaS", "uANNKSfJtRF3FcaSCLASS 10E");
    /// <summary>
    /// Both switch-type pairs use TypeOfSwitchId as their Key and differ only in Value.
    /// </summary>
    public static readonly KeyValuePair<string, string> TypeOfSwitchForNoOverloadRelay = new KeyValuePair<string, string>("WtF9kS1YSZajHyrT", "DRXcnvLJcqllGkUA");
    public static readonly KeyValuePair<string, string> TypeOfSwitchForOverloadRelay = new KeyValuePair<string, string>("WtF9kS1YSZajHyrT", "vbX6pRymgIdXNjNH");
    /// <summary>
    /// The default and Single mounting pairs share one Key for each relay kind and differ only in
    /// the text appended to the Value.
    /// </summary>
    public static readonly KeyValuePair<string, string> ElectronicOverloadRelayMountingTypeDefault = new KeyValuePair<string, string>("saMTnAR8F6AIvYJH", "saMTnAR8F6AIvYJHDirektanbau");
    public static readonly KeyValuePair<string, string> ThermalOverloadRelayMountingTypeDefault = new KeyValuePair<string, string>("fkBeyD6OtWQiMRzp", "fkBeyD6OtWQiMRzpDirektanbau");
    public static readonly KeyValuePair<string, string> ElectronicOverloadRelayMountingTypeSingle = new KeyValuePair<string, string>("saMTnAR8F6AIvYJH", "saMTnAR8F6AIvYJHEinzelaufstellung");
    public static readonly KeyValuePair<string, string> ThermalOverloadRelayMountingTypeSingle = new KeyValuePair<string, string>("fkBeyD6OtWQiMRzp", "fkBeyD6OtWQiMRzpEinzelaufstellung");
    /// <summary>
    /// Unlike its neighbours, this Value is a separate ID rather than the Key with text appended.
    /// </summary>
    public static readonly KeyValuePair<string, string> ElectronicOverloadRelayIntegratedResetDefault = new KeyValuePair<string, string>("oHM9QftSnh7L7jS3", "T3GwnO2HX9Wq4tLd");
    /// <summary>
    /// ContactorSizeDefault's Key equals ContactorSizeOption, and MotorCircuitBreakerSizeDefault's
    /// Key equals MotorStarterProtectorSizeOption. Each size Value is its Key with S00 appended.
    /// </summary>
    public static readonly KeyValuePair<string, string> ContactorSizeDefault = new KeyValuePair<string, string>("1mPA4yl7hnbTO6zi", "1mPA4yl7hnbTO6ziS00");
    public static readonly KeyValuePair<string, string> MotorCircuitBreakerSizeDefault = new KeyValuePair<string, string>("Sm3Sxyhf5TWoUHSY", "Sm3Sxyhf5TWoUHSYS00");
    public static readonly KeyValuePair<string, string> ThermalOverloadRelaySizeDefault = new KeyValuePair<string, string>("1ghxpt9gDWTHYG6M", "1ghxpt9gDWTHYG6MS00");
    public static readonly KeyValuePair<string, string> ElectronicOverloadRelaySizeDefault = new KeyValuePair<string, string>("MloNAR4t6OEG36Du", "MloNAR4t6OEG36DuS00");
    /// <summary>
    /// static readonly rather than const, so its value is read at run time. ContactorOptionsToClear
    /// yields it third.
    /// </summary>
    public static readonly string NumberNoContacts = "G1Ra4wMlCWJcPlby";

    /// <summary>
    /// Maps an article number to a LoadFeeder by its start, reversing the prefixes in Combinations.
    /// For example, 3RA2110 gives DirectStarter, 3RA2310 gives ReversingCombination, and any other
    /// start, including an empty string, gives Unknown. The four prefixes are distinct and all five
    /// characters long, so the order of the tests does not change the result. A null argument
    /// throws NullReferenceException at the first StartsWith.
    /// </summary>
    public static Constants.LoadFeeder GetLoadFeederType(string articleMlfb)
    {
      if (articleMlfb.StartsWith("3RA21"))
        return Constants.LoadFeeder.DirectStarter;
      if (articleMlfb.StartsWith("3RA22"))
        return Constants.LoadFeeder.ReversingStarter;
      if (articleMlfb.StartsWith("3RA23"))
        return Constants.LoadFeeder.ReversingCombination;
      // The final test is inverted: a 3RA24 prefix gives StarDeltaStarter, and everything else
      // gives Unknown.
      return !articleMlfb.StartsWith("3RA24") ? Constants.LoadFeeder.Unknown : Constants.LoadFeeder.StarDeltaStarter;
    }

    /// <summary>
    /// Iterator property: each enumeration runs the getter again and yields the same six IDs in
    /// this order, without allocating a list.
    /// </summary>
    public static IEnumerable<string> ContactorOptionsToClear
    {
      get
      {
        yield return Constants.ContactorNumberOfPoles;
        yield return Constants.ContactorSurgeSuppressorDesign;
        yield return Constants.NumberNoContacts;
        yield return Constants.ContactorClosersCatId;
        yield return Constants.ContactorMountingPosition;
        yield return Constants.ContactorSizeOption;
      }
    }

    /// <summary>
    /// Unknown is the last member, so default(LoadFeeder) is DirectStarter, not Unknown. An unset
    /// state has to be assigned Unknown explicitly.
    /// </summary>
    public enum LoadFeeder
    {
      DirectStarter,
      ReversingStarter,
      ReversingCombination,
      StarDeltaStarter,
      Unknown,
    }

    /// <summary>
    /// These nested structs only group constants and hold no instance data.
    /// </summary>
    public struct ErrorMessages
    {
      public const string CalculationError = "SiriusPlantConfigurator.CalculationError";
    }

    public struct MainArticleSelection
    {
      /// <summary>
      /// These three keys match the AC3 outer keys of CategoryAndVoltageValues.
      /// </summary>
      public struct VoltageIec
      {
        public const string Ac3400V = "MainArticleSelection.VoltageIEC.AC3_400V";
        public const string Ac3230V = "MainArticleSelection.VoltageIEC.AC3_230V";
        public const string Ac3690V = "MainArticleSelection.VoltageIEC.AC3_690V";
      }
    }

    /// <summary>
    /// MotorCircuitBreaker and Contactor share the Norm text Standard, while Combination splits it
    /// by the 3RA21/3RA22 and 3RA23/3RA24 prefixes.
    /// </summary>
    public static class Hideables
    {
      public static class MotorCircuitBreaker
      {
        public const string Norm = "Standard";
        public const string TrippingClass = "Ausloeseklasse";
        public const string NumberOfSwitchers = "NumberSwitchers";
        public const string Current = "Current";
      }

      public static class Contactor
      {
        public const string Norm = "Standard";
        public const string AmountOfPoles = "Polzahl";
      }

      public static class Combination
      {
        public const string Norm2122 = "Standard_(3RA21/3RA22)";
        public const string Norm2324 = "Standard_(3RA23/3RA24)";
        /// <summary>
        /// This is the text TypeOfSwitch, and it is separate from the outer LoadFeederType list
        /// field despite sharing its name.
        /// </summary>
        public const string LoadFeederType = "TypeOfSwitch";
      }
    }
  }
}
