/*
 * Collects hardware article-number strings as constants grouped into nested structs, together with
 * a few static lookup tables, fixed subsets exposed as sequences, and helpers that test or reshape
 * article-number text. The dictionaries pair one article string with a related one:
 * GetMappedBaseUnitMlfbByInfeed reads one table in both directions, and
 * GetMappedEt200AlPreAssembledTwice reads another from key to value. Check and IsValidMlfb apply
 * two different position-by-position character tests, and FormatMlfbForTst inserts hyphens and
 * then asks Check whether to keep them. GetRacksForDeviceType queries an IProductService and
 * resolves one through ServiceLocator when none is passed. Apart from the static dictionaries,
 * which are built before first use and shared by every caller, nothing here holds state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.ServiceLocation;

namespace Cyravex.Business.SelectionTool.Model
{
    /// <summary>
    /// Every member of this class is static, const or a nested struct, so the class is used only
    /// through its type name and an instance would carry nothing. The nested structs declare no
    /// instance fields either; they act as named groups, so a constant reads like
    /// Et200Sp.BaseUnit.C0Divided at the call site. Several constants in different groups hold the
    /// same string, so a string comparison cannot tell which group a value came from.
    /// </summary>
    public class Mlfbs
    {
/// <summary>
        /// The MLFB mapping is used to determine the corresponding base unit depending on whether or not a power supply is used.
        /// </summary>
        public static readonly Dictionary<string, string> MlfbMappingInfeedNoInfeed = new Dictionary<string, string>
                                                                                      {
                                                                                          {"6ES7193-6BP20-0DA0", "6ES7193-6BP20-0BA0"},
                                                                                          {"6ES7193-6BP00-0DA0", "6ES7193-6BP00-0BA0"},
                                                                                          {"6ES7193-6BP40-0DA1", "6ES7193-6BP40-0BA1"},
                                                                                          {"6ES7193-6BP00-0DA1", "6ES7193-6BP00-0BA1"},
                                                                                          {"6ES7193-6BP20-0DC0", "6ES7193-6BP20-0BC1"},
                                                                                          {"3RK1908-0AP00-0DP0", "3RK1908-0AP00-0AP0"},
                                                                                          {"3RK1908-0AP00-0FP0", "3RK1908-0AP00-0AP0"},
                                                                                      };

        /// <summary>
        /// Holds two pairs, which by their strings match the Et200Sp.Motorstarters constants:
        /// BaseUnitMs2 to BaseUnitMs4 and BaseUnitMs5 to BaseUnitMs6. Both values are also keys of
        /// MlfbMappingInfeedNoInfeed, where each maps to BaseUnit.Ms1AcdcDivided. Looking up
        /// "3RK1908-0AP00-0CP0" here gives "3RK1908-0AP00-0DP0", and passing that to
        /// GetMappedBaseUnitMlfbByInfeed gives "3RK1908-0AP00-0AP0". A duplicate key in this or any
        /// other dictionary initializer in the class would throw during static initialization, so
        /// the first use of Mlfbs would fail with a TypeInitializationException.
        /// </summary>
        public static readonly Dictionary<string, string> MlfbMappingFailsafeMotorstarterBaseUnits = new Dictionary<string, string>
            {
                {"3RK1908-0AP00-0CP0", "3RK1908-0AP00-0DP0"},
                {"3RK1908-0AP00-0EP0", "3RK1908-0AP00-0FP0"},
            };
        
        /// <summary>
        /// The field is typed only as a sequence of pairs, so callers can enumerate it or search it
        /// with LINQ but get no keyed lookup through it. All eleven keys are
        /// Et200Sp.Electronicmodule or Et200Sp.BaseUnit constants, and each value is the constant
        /// of the same name ending in 10Pcs. For example, DigitalInput8Dc24VBa "6ES7131-6BF00-0AA0"
        /// pairs with DigitalInput8Dc24VBa10Pcs "6ES7131-6BF00-2AA0". The object behind the field
        /// is still a Dictionary, so its keys are unique.
        /// </summary>
        public static readonly IEnumerable<KeyValuePair<string, string>> MlfbMappingOptimizedOrderQuantityEt200Sp
            = new Dictionary<string, string>
                  {
                      {"6ES7131-6BF00-0AA0", "6ES7131-6BF00-2AA0"},
                      {"6ES7131-6BF00-0BA0", "6ES7131-6BF00-2BA0"},
                      {"6ES7131-6BH00-0BA0", "6ES7131-6BH00-2BA0"},
                      {"6ES7132-6BD20-0BA0", "6ES7132-6BD20-2BA0"},
                      {"6ES7132-6BF00-0BA0", "6ES7132-6BF00-2BA0"},
                      {"6ES7132-6BF00-0AA0", "6ES7132-6BF00-2AA0"},
                      {"6ES7132-6BH00-0BA0", "6ES7132-6BH00-2BA0"},
                      {"6ES7193-6BP00-0BA0", "6ES7193-6BP00-2BA0"},
                      {"6ES7193-6BP00-0DA0", "6ES7193-6BP00-2DA0"},
                      {"6ES7193-6BP20-0BA0", "6ES7193-6BP20-2BA0"},
                      {"6ES7193-6BP20-0DA0", "6ES7193-6BP20-2DA0"},
                  };

        /// <summary>
        /// Each key is an Et200Al.Accessories constant whose name contains Once, and each value is
        /// the Twic constant with the same cable kind and length. For example, PowerCableOnce2M
        /// "6ES7194-2LH20-1AC0" maps to PowerCableTwic2M "6ES7194-2LH20-1AA0".
        /// GetMappedEt200AlPreAssembledTwice reads the table only from key to value, so a Twic
        /// string passed in is not translated back.
        /// </summary>
        public static readonly IDictionary<string, string> MlfbMappingPreAssembledTwice
            = new Dictionary<string, string>
                  {
                      {"6ES7194-2LH20-1AC0", "6ES7194-2LH20-1AA0"},
                      {"6ES7194-2LH50-1AC0", "6ES7194-2LH50-1AA0"},
                      {"6ES7194-2LN10-1AC0", "6ES7194-2LN10-1AA0"},
                      {"6ES7194-2LH20-0AC0", "6ES7194-2LH20-0AA0"},
                      {"6ES7194-2LH50-0AC0", "6ES7194-2LH50-0AA0"},
                      {"6ES7194-2LN10-0AC0", "6ES7194-2LN10-0AA0"},
                  };

        /// <summary>
        /// Maps each of the three ForeignProducts article strings to one of the three
        /// ThirdPartyProduct strings, in declaration order: SiCaNopen to ThirdPartyProduct1,
        /// CmCaNopen to ThirdPartyProduct2 and StepDrive to ThirdPartyProduct3. The referenced
        /// members are constants, so their values are fixed at compile time, and declaring
        /// ForeignProducts further down has no effect on this initializer.
        /// </summary>
        public static readonly IDictionary<string, string> MlfbMappingForeignProducts
            = new Dictionary<string, string>
                  {
                      {ForeignProducts.SiCaNopen, ForeignProducts.ThirdPartyProduct1},
                      {ForeignProducts.CmCaNopen, ForeignProducts.ThirdPartyProduct2},
                      {ForeignProducts.StepDrive, ForeignProducts.ThirdPartyProduct3},
                  };

        /// <summary>
        /// Looks a base-unit string up in MlfbMappingInfeedNoInfeed in both directions. Found as a
        /// key, it returns the paired value; found as a value, it returns the key paired with it;
        /// otherwise it returns null. A null argument reaches Dictionary.ContainsKey, which throws
        /// ArgumentNullException. For example, "6ES7193-6BP20-0DC0" (BaseUnit.C0Divided) gives
        /// "6ES7193-6BP20-0BC1" (BaseUnit.C1Bridged), and passing "6ES7193-6BP20-0BC1" gives
        /// "6ES7193-6BP20-0DC0" back.
        /// </summary>
        public static string GetMappedBaseUnitMlfbByInfeed(string mlfb)
        {
            // The key test runs first. No string in the table is currently both a key and a value,
            // so swapping the two tests would change no present result, but a later entry that is
            // both would be resolved as a key.
            if (MlfbMappingInfeedNoInfeed.ContainsKey(mlfb))
            {
                // ContainsKey has already confirmed the key exists, so the GetKeyValue extension
                // is only reached for a key that is present.
                return MlfbMappingInfeedNoInfeed.GetKeyValue(mlfb);
            }

            // Values are not indexed, so ContainsValue scans all seven pairs, and the
            // FirstOrDefault below scans them again.
            if (MlfbMappingInfeedNoInfeed.ContainsValue(mlfb))
            {
                // ContainsValue guaranteed at least one match, so FirstOrDefault does not fall
                // back to the default pair. Two keys, BaseUnit.Ms4XBridged and
                // BaseUnit.Ms6XBridgedFailsafe, share the value "3RK1908-0AP00-0AP0". For that
                // input only the key of the first matching pair in the dictionary's enumeration
                // order comes back.
                return MlfbMappingInfeedNoInfeed.FirstOrDefault(x => x.Value == mlfb).Key;
            }

            // Null means the string is neither a key nor a value here, for example any
            // Et200Sp.Electronicmodule constant.
            return null;
        }

        /// <summary>
        /// Translates an Et200Al.Accessories Once cable string into its Twic counterpart through
        /// MlfbMappingPreAssembledTwice. For example, BusCableOnce5M "6ES7194-2LH50-0AC0" gives
        /// "6ES7194-2LH50-0AA0" (BusCableTwic5M). Unlike GetMappedBaseUnitMlfbByInfeed, it neither
        /// tests ContainsKey first nor searches the values, so the result for an absent key is
        /// whatever GetKeyValue yields.
        /// </summary>
        public static string GetMappedEt200AlPreAssembledTwice(string mlfb)
        {
            // This guard returns null for both null and "" before GetKeyValue or the dictionary
            // sees them.
            if (string.IsNullOrEmpty(mlfb))
            {
                return null;
            }

            return MlfbMappingPreAssembledTwice.GetKeyValue(mlfb);
        }

        /// <summary>
        /// Groups the Et200M article constants. Besides its nested structs it exposes one sequence,
        /// InterfaceRedundanzBundles.
        /// </summary>
        public struct Et200M
        {
            /// <summary>
            /// An iterator property: each read creates a fresh sequence, which yields the single
            /// string InterfaceModules.RedundanzBundle when enumerated. Callers can therefore use
            /// Contains on it in the same way as on the larger lists.
            /// </summary>
            public static IEnumerable<string> InterfaceRedundanzBundles
            {
                get
                {
                    yield return InterfaceModules.RedundanzBundle;
                }
            }

            /// <summary>
            /// Ten bus-module constants. The sequences below pick different subsets of them, and a
            /// string may belong to more than one subset.
            /// </summary>
            public struct ActivBusModules
            {
                // Interface
                public const string ActivBusModuleForSvAndIm153 = "6ES7195-7HA00-0XA0";
                public const string ActivBusModuleFor2Modules40Mm = "6ES7195-7HB00-0XA0";
                public const string ActivBusModuleFor1Module80Mm = "6ES7195-7HC00-0XA0";
                public const string ActivBusModuleFor2Im1532Hf = "6ES7195-7HD10-0XA0";
                public const string SiplusBusmodulForSvAndIm153 = "6AG1195-7HA00-2XA0";
                public const string SiplusBusmodulFor2Modules40Mm = "6AG1195-7HB00-7XA0";
                public const string SiplusBusmodulFor1Module80Mm = "6AG1195-7HC00-2XA0";
                public const string SiplusBusmodulFor2Im = "6AG1195-7HD10-2XA0";
                public const string SiplusTrennbusmodulF = "6AG1195-7HG00-2XA0";

                // Trennung
                public const string TrennbusmodulforTrennbaugruppe = "6ES7195-7HG00-0XA0";

                /// <summary>
                /// Yields each of the ten constants of this struct once, in declaration order. A
                /// constant added above stays out of this list until a yield for it is added here.
                /// </summary>
                public static IEnumerable<string> GetAllActivBusModules
                {
                    get
                    {
                        yield return ActivBusModuleForSvAndIm153;
                        yield return ActivBusModuleFor2Modules40Mm;
                        yield return ActivBusModuleFor1Module80Mm;
                        yield return ActivBusModuleFor2Im1532Hf;
                        yield return SiplusBusmodulForSvAndIm153;
                        yield return SiplusBusmodulFor2Modules40Mm;
                        yield return SiplusBusmodulFor1Module80Mm;
                        yield return SiplusBusmodulFor2Im;
                        yield return SiplusTrennbusmodulF;
                        yield return TrennbusmodulforTrennbaugruppe;
                    }
                }

                /// <summary>
                /// Yields the four constants whose names mention Im, alternating each standard name
                /// with its Siplus-prefixed counterpart.
                /// </summary>
                public static IEnumerable<string> GetBusModulesForIm
                {
                    get
                    {
                        yield return ActivBusModuleForSvAndIm153;
                        yield return SiplusBusmodulForSvAndIm153;
                        yield return ActivBusModuleFor2Im1532Hf;
                        yield return SiplusBusmodulFor2Im;
                    }
                }

                /// <summary>
                /// Yields two constants, the Siplus one first. The order matters only to callers
                /// that take the first element.
                /// </summary>
                public static IEnumerable<string> GetBusUnitForSingle80MmModule
                {
                    get
                    {
                        yield return SiplusBusmodulFor1Module80Mm;
                        yield return ActivBusModuleFor1Module80Mm;
                    }
                }

                /// <summary>
                /// Follows the same pattern as GetBusUnitForSingle80MmModule, for the 40Mm pair.
                /// </summary>
                public static IEnumerable<string> GetBusUnitsForTwo40MmModules
                {
                    get
                    {
                        yield return SiplusBusmodulFor2Modules40Mm;
                        yield return ActivBusModuleFor2Modules40Mm;
                    }
                }
            }

            /// <summary>
            /// Eight constants but only seven distinct strings: SiwarexUWaegeelektronik and
            /// SiwarexUWeighingDualChannel both hold "7MH4950-2AA01", so code that compares strings
            /// treats them as one article.
            /// </summary>
            public struct SiwarexModules
            {
                /// <summary>
                /// This string is also yielded by S7MEc.Ec31SupportedModules, so changing it
                /// affects that list as well.
                /// </summary>
                public const string SiwarexFtcWeighingElectronic = "7MH4900-3AA01";
                public const string SiwarexWp231WeighingElectronic = "7MH4960-2AA01";
                public const string SiwarexUWaegeelektronik = "7MH4950-2AA01";
                public const string SiwarexFtaWeighing = "7MH4900-2AA01";
                public const string SiwarexCfTransmitter = "7MH4920-0AA01";
                public const string SiwarexCsWeighingElectronic = "7MH4910-0AA01";
                public const string SiwarexUWeighingSingleChannel = "7MH4950-1AA01";
                public const string SiwarexUWeighingDualChannel = "7MH4950-2AA01";

                /// <summary>
                /// Yields four constants, and each of them also appears in
                /// GetIncompatibleWithS71500.
                /// </summary>
                public static IEnumerable<string> GetIncompatibleWithS71200
                {
                    get
                    {
                        yield return SiwarexFtaWeighing;
                        yield return SiwarexFtcWeighingElectronic;
                        yield return SiwarexUWeighingSingleChannel;
                        yield return SiwarexUWeighingDualChannel;
                    }
                }

                /// <summary>
                /// Yields six entries but only five distinct strings, because
                /// SiwarexUWaegeelektronik and SiwarexUWeighingDualChannel share a value. Count()
                /// returns 6 while Distinct().Count() returns 5; Contains is unaffected.
                /// </summary>
                public static IEnumerable<string> GetIncompatibleWithS71500
                {
                    get
                    {
                        yield return SiwarexUWaegeelektronik;
                        yield return SiwarexUWeighingSingleChannel;
                        yield return SiwarexUWeighingDualChannel;
                        yield return SiwarexCsWeighingElectronic;
                        yield return SiwarexFtcWeighingElectronic;
                        yield return SiwarexFtaWeighing;
                    }
                }
            }

            public struct CableCells
            {
                public const string CableCellForEx = "6ES7393-4AA00-0AA0";
            }

            /// <summary>
            /// Asm475 holds the same string as S7300.Communication.MobyAsm475 and is also yielded
            /// by S7MEc.Ec31SupportedModules.
            /// </summary>
            public struct CommunicationModules
            {
                public const string Asm475 = "6GT2002-0GA10";
            }

            /// <summary>
            /// RedundanzBundle is the one value behind InterfaceRedundanzBundles.
            /// </summary>
            public struct InterfaceModules
            {
                public const string RedundanzBundle = "6ES7153-2AR04-0XA0";
                public const string HighFeatureRedundant = "6ES7153-2BA10-0XB0";
            }

            /// <summary>
            /// These strings recur in other groups. Rack160Mm equals S7300.Racks.Default; Rack480Mm
            /// equals S7300.Racks.Rack480 and Et200Isp.Racks.Lenght480; Rack480MmActivBus equals
            /// both ActiveBackplaneBus constants in S7300.Racks.
            /// </summary>
            public struct Racks
            {
                public const string Rack480MmActivBus = "6ES7195-1GA00-0XA0";
                public const string Rack160Mm = "6ES7390-1AB60-0AA0";
                public const string Rack480Mm = "6ES7390-1AE80-0AA0";
            }
        }

        /// <summary>
        /// Groups the Et200S constants. Its one sequence combines the two PenBlocks structs.
        /// </summary>
        public struct Et200S
        {
            /// <summary>
            /// Yields four strings: PenBlocks65 before PenBlocks45, and within each the Infeed
            /// constant before WithoutInfeed.
            /// </summary>
            public static IEnumerable<string> GetAllPenBlocks
            {
                get
                {
                    yield return PenBlocks65.Infeed;
                    yield return PenBlocks65.WithoutInfeed;
                    yield return PenBlocks45.Infeed;
                    yield return PenBlocks45.WithoutInfeed;
                }
            }

            public struct ElectronicModules
            {
                public const string SimaticDpElektronicModuleF = "6ES7138-4FB04-0AB0";
            }

            public struct Fkits
            {
                /// <summary>
                /// These strings have only thirteen characters, but Check still accepts them. Check
                /// reads only the first eight positions after its nine-character length test: '3',
                /// 'R', 'K', '1', three digits and then '-'.
                /// </summary>
                public const string Directstarter = "3RK1903-1CA00";
                public const string Reversierstarter = "3RK1903-1CA01";
            }

            public struct HighSpeedIMs
            {
                public const string Im1513Pn = "6ES7151-3BA60-0AB0";
            }

            /// <summary>
            /// GetAllPenBlocks consumes this struct together with PenBlocks65.
            /// </summary>
            public struct PenBlocks45
            {
                public const string Infeed = "3RK1903-2AA00";
                public const string WithoutInfeed = "3RK1903-2AA10";
            }

            public struct PenBlocks65
            {
                public const string Infeed = "3RK1903-2AC00";
                public const string WithoutInfeed = "3RK1903-2AC10";
            }

            public struct PowerBusJumper15
            {
                public const string L1L2L3 = "3RK1903-0AE00";
            }

            public struct PowermoduleMotorStart
            {
                public const string PmdStandard = "3RK1903-0BA00";
            }

            
            /// <summary>
            /// A flat list of constants. The #region blocks and group comments only arrange the
            /// source, and no sequence enumerates this struct, so callers compare against single
            /// constants.
            /// </summary>
            public struct Terminalmodules
            {
                public const string SiplusUtmScrewContactsWithAux5 = "6AG1193-4CA40-2AA0";
                public const string SiplusUtmSpringContactsForAux5 = "6AG1193-4CA50-2AA0";
                public const string SiplusTmScrewContactsForAux = "6AG1193-4CD20-2AA0";
                public const string SiplusTmSpringContactsForAux = "6AG1193-4CD30-2AA0";

                #region non-latest feature module

                public const string TmScrewContactsWithAux5 = "6ES7193-4CA20-0AA0";
                public const string TmSpringContactsWithAux5 = "6ES7193-4CA30-0AA0";
                public const string UtmScrewContactsWithAux = "6ES7193-4CA40-0AA0";
                public const string UtmSpringContactsWithAux = "6ES7193-4CA50-0AA0";
                public const string TmFastConnectWithAux5 = "6ES7193-4CA70-0AA0";
                public const string UtMFastConnectWithAux5 = "6ES7193-4CA80-0AA0";
                public const string Tm120ScrewContacts5 = "6ES7193-4CB00-0AA0";
                public const string Tm120SpringContacts5 = "6ES7193-4CB10-0AA0";
                public const string Tm132ScrewContacts5 = "6ES7193-4CB20-0AA0";
                public const string Tm132SpringContacts5 = "6ES7193-4CB30-0AA0";
                public const string Tm142FastConnect5 = "6ES7193-4CB60-0AA0";
                public const string Tm162FastConnect5 = "6ES7193-4CB70-0AA0";

                // failsafe
                public const string TmPmScrewContactsWithAux = "6ES7193-4CC20-0AA0";
                public const string TmPmScrewContactsWithAux5 = "6ES7193-4CC20-1AA0";
                public const string TmPmSpringContactsWithAux = "6ES7193-4CC30-0AA0";
                public const string TmPmSpringContactsWithAux5 = "6ES7193-4CC30-1AA0";
                public const string TmPmFastConnectWithAux = "6ES7193-4CC70-0AA0";

                // Start
                public const string TmScrewContactsForAux = "6ES7193-4CD20-0AA0";
                public const string TmScrewContactsForAux5 = "6ES7193-4CD20-1AA0";
                public const string TmSpringContactsForAux = "6ES7193-4CD30-0AA0";
                public const string TmSpringContactsForAux5 = "6ES7193-4CD30-1AA0";
                public const string TmFastConnectForAux = "6ES7193-4CD70-0AA0";

                // Start, Fail-Safe
                public const string TmScrewContactsWithoutAux = "6ES7193-4CE00-0AA0";
                public const string TmScrewContactsWithoutAux5 = "6ES7193-4CE00-1AA0";
                public const string TmSpringContactsWithoutAux = "6ES7193-4CE10-0AA0";
                public const string TmSpringContactsWithoutAux5 = "6ES7193-4CE10-1AA0";
                public const string TmFastConnectWithoutAux = "6ES7193-4CE60-0AA0";

                //30MM
                public const string Tm30MmScrewContactsAux = "6ES7193-4CF40-0AA0";
                public const string Tm30MmSpringContactsAux = "6ES7193-4CF50-0AA0";

                // 30mm ohne Auxclamp
                public const string Tm30MmScrewContacts = "6ES7193-4CG20-0AA0";
                public const string Tm30MmSpringContacts = "6ES7193-4CG30-0AA0";

                // ProfiSafe
                public const string TmProfiSafeScrewContacts = "6ES7193-4CK20-0AA0";
                public const string TmProfiSafeSpringContacts = "6ES7193-4CK30-0AA0";

                #endregion
                #region latest feature module

                // Modul to start
                public const string TmDirectStarterInfeed = "3RK1903-0AB00";
                public const string TmDirectStarterNonInfeed = "3RK1903-0AB10";
                public const string TmDirectStarterFInfeed = "3RK1903-3AC00";
                public const string TmDirectStarterFNonInfeed = "3RK1903-3AC10";

                public const string TmReverseStarterInfeed = "3RK1903-0AC00";
                public const string TmReverseStarterNonInfeed = "3RK1903-0AC10";
                public const string TmReverseStarterFInfeed = "3RK1903-3AD00";
                public const string TmReverseStarterFNonInfeed = "3RK1903-3AD10";

                public const string TmWendeStarterInfeed = "3RK1903-0AL00";
                public const string TmWendeStarterNonInfeed = "3RK1903-0AL10";
                public const string TmDirectSoftStarterInfeed = "3RK1903-0AK00";
                public const string TmDirectSoftStarterNonInfeed = "3RK1903-0AK10";

                /// <summary>
                /// Infeed and NoInfeed constants come in pairs whose strings differ only in the
                /// last block, as with the starter constants above.
                /// </summary>
                public const string PmdF4Infeed = "3RK1903-1AC00";
                public const string PmdF4NoInfeed = "3RK1903-1AC10";

                #endregion
            }
        }

        /// <summary>
        /// Some strings here are shared with other groups: LightningProtection equals
        /// Iwlan.LightningProtection.N2, PanelFeedthrough equals Iwlan.CabinetBushing.Nconnect, and
        /// KPlugLayer3 equals Xr500.KeyPlugLayer3.
        /// </summary>
        public struct IndustrialCommunication
        {
            public const string LightningProtection = "6GK5798-2LP10-2AA6";
            public const string PanelFeedthrough = "6GK5798-2PP00-2AA6";
            public const string ScalanceW7611Rj45Row = "6GK5761-1FC00-0AA0";
            public const string ScalanceW7611Rj45Usa = "6GK5761-1FC00-0AB0";
            public const string ScalanceW7211Rj45Row = "6GK5721-1FC00-0AA0";
            public const string ScalanceW7211Rj45Usa = "6GK5721-1FC00-0AB0";
            /// <summary>
            /// This value does not have the shape of an article number. Check returns false because
            /// the first character is a letter. IsValidMlfb strips the hyphen to
            /// "IndustrialEthernet", finds a leading letter and no accepted prefix, and also
            /// returns false.
            /// </summary>
            public const string IndustrialEthernet = "Industrial-Ethernet";
            public const string KPlug = "6GK5904-0PA00"; // Stecker K
            public const string KPlugLayer3 = "6GK5905-0PA00"; // Stecker KL3
            public const string Cplug = "6GK1900-0AB00"; // Stecker C
            public const string CplugCc = "6GK1900-0AQ00"; // Stecker C  
            public const string SinemaRemoteConnectVirtualAppliance = "6GK1720-1AH01-0BV0";
            public const string SinemaRemoteConnectClient = "6GK1721-1XG01-0AA0";

            // SCALANCE XR300WG only Feldgeräte
            public const string SclanceXr300WgOnlyCable = "6GK5324-0BA00-3AR3";
            public const string SclanceXr300WgOnlyPs = "6GK5324-0BA00-2AR3";

            /// <summary>
            /// Yields the two Sinema constants above, in declaration order.
            /// </summary>
            public static IEnumerable<string> SinemaRemoteMlfbs
            {
                get
                {
                    yield return SinemaRemoteConnectVirtualAppliance;
                    yield return SinemaRemoteConnectClient;
                }
            }

            /// <summary>
            /// Xm408_4CWithL3 equals Xm400.Xm4084CWithL3; the other two strings appear only here.
            /// </summary>
            public struct Racks
            {
                public const string Xm408_4CWithL3 = "6GK5408-4GQ00-2AM2";
                public const string XM408_8CWithL3 = "6GK5408-8GR00-2AM2";
                public const string XM416_4CWithL3 = "6GK5416-4GR00-2AM2";
            }
        }

        public struct S71200
        {
            public const string Cpu1211CDcDc = "6ES7211-1AE40-0XB0";
            public const string Cpu1211CRelaisAc = "6ES7211-1BE40-0XB0";
            public const string Cpu1211CRelaisDc = "6ES7211-1HE40-0XB0";
            public const string Cpu1212CDcDcDc =  "6ES7212-1AE40-0XB0";
            public const string Cpu1212CAcDcRly = "6ES7212-1BE40-0XB0";
            public const string Cpu1212CDcDcRly = "6ES7212-1HE40-0XB0";
            public const string PowerSupply = "6EP1332-1SH71";
            public const string Cp12431Dnp3 = "6GK7243-1JX30-0XE0";
            public const string Cp12431Iec = "6GK7243-1PX30-0XE0";
            public const string Cp12431 = "6GK7243-1BX30-0XE0";

            /// <summary>
            /// Yields four CPU constants in this order. A CPU constant declared above belongs to
            /// this set only if it is listed here.
            /// </summary>
            public static IEnumerable<string> Cpus
            {
                get
                {
                    yield return Cpu1211CDcDc;
                    yield return Cpu1211CRelaisAc;
                    yield return Cpu1211CRelaisDc;
                    yield return Cpu1212CDcDcRly;
                }
            }

            public struct Accessories
            {
                public const string ExpansionCable2M = "6ES7290-6AA30-0XA0";
            }

            public struct Communication
            {
                public const string AsInterfaceMaster = "3RK7243-2AA30-0XB0";
                public const string AsInterfaceMasterDataDecoupling = "3RK7271-1AA30-0AA0";
                public const string ProfibusDpMaster = "6GK7243-5DX30-0XE0";
                public const string Rf120C = "6GT2002-0LA00";
            }

            public struct SignalBoard
            {
                public const string SiplusSigbo = "6AG1232-4HA30-5XB0";
            }

            public struct Signalmodule
            {
                public const string Do8Relais = "6ES7222-1HF32-0XB0";
                public const string Do16Relais = "6ES7222-1HH32-0XB0";
                public const string Dido8Di24Vdc8Da = "6ES7223-1BH32-0XB0";
                public const string Ai4Ai13Bit = "6ES7231-4HD32-0XB0";
                public const string Di16Di24Vdc = "6ES7221-1BH32-0XB0";
                public const string Di8Di24Vdc = "6ES7221-1BF32-0XB0";
                public const string Aiao4Ai2Ao = "6ES7234-4HE32-0XB0";
                public const string Ao4Ao14Bit = "6ES7232-4HD32-0XB0";
            }

            public struct Switch
            {
                public const string CompactSwitchModule = "6GK7277-1AA10-0AA0";
            }
        }

        /// <summary>
        /// Im365 at this level holds the same string as ActivationModules.Im365Siplus, not
        /// ActivationModules.Im365, so the two Im365 names resolve to different articles depending
        /// on the path used.
        /// </summary>
        public struct S7300
        {
            public const string SeparatorModule = "6ES7195-7KF00-0XA0";
            public const string Cpu1 = "6ES7315-2EH14-0AB0";
            public const string Cpu2 = "6ES7315-2FJ14-0AB0";
            public const string Cpu3 = "6ES7317-2EK14-0AB0";
            public const string Cpu4 = "6ES7317-2FK14-0AB0";
            public const string Cpu5 = "6ES7318-3EL01-0AB0";
            public const string Cpu6 = "6ES7318-3FL01-0AB0";
            public const string Im365 = "6AG1365-0BA01-2AA0";
            public const string DummyModule = "6ES7370-0AA01-0AA0";
            public const string ExTrennwand = "6ES7195-1KA00-0XA0";

            /// <summary>
            /// Yields three literal strings that have no named constant in this class. They can be
            /// matched only through this sequence or by repeating the literal.
            /// </summary>
            public static IEnumerable<string> Bit64Modules
            {
                get
                {
                    yield return "6ES7321-1BP00-0AA0";
                    yield return "6ES7322-1BP00-0AA0";
                    yield return "6ES7322-1BP50-0AA0";
                }
            }

            /// <summary>
            /// Yields Cpu1 through Cpu6 in order, one each.
            /// </summary>
            public static IEnumerable<string> CpuList
            {
                get
                {
                    yield return Cpu1;
                    yield return Cpu2;
                    yield return Cpu3;
                    yield return Cpu4;
                    yield return Cpu5;
                    yield return Cpu6;
                }
            }

            public struct ActivationModules
            {
                // Interface ...
                public const string Im360 = "6ES7360-3AA01-0AA0";
                public const string Im361 = "6ES7361-3CA01-0AA0";
                public const string Im365 = "6ES7365-0BA01-0AA0";
                /// <summary>
                /// Im365Siplus holds the same string as S7300.Im365 one level up.
                /// </summary>
                public const string Im365Siplus = "6AG1365-0BA01-2AA0";

                public struct Cables
                {
                    public const string Cable100Cm = "6ES7368-3BB01-0AA0";
                    public const string Cable250Cm = "6ES7368-3BC51-0AA0";
                    public const string Cable500Cm = "6ES7368-3BF01-0AA0";
                    public const string Cable1000Cm = "6ES7368-3CB01-0AA0";
                }
            }

            public struct Communication
            {
                public const string Cp3425ProfibusDp = "6GK7342-5DA03-0XE0";
                public const string Cp3432AsInterface = "6GK7343-2AH01-0XA0";
                public const string Cp3431Ethernet = "6GK7343-1EX30-0XE0";
                /// <summary>
                /// MobyAsm475 holds the same string as Et200M.CommunicationModules.Asm475.
                /// </summary>
                public const string MobyAsm475 = "6GT2002-0GA10";
            }

            public struct MicroMemoryCards
            {
                public const string MemoryCard64K = "6ES7953-8LF31-0AA0";
            }

            public struct PowerSupplies
            {
                public const string Ps307Ac2302A = "6ES7307-1BA01-0AA0";
            }

            /// <summary>
            /// DefaultForActiveBackplaneBus and Rack480ForActiveBackplaneBus hold one and the same
            /// string, which is also Et200M.Racks.Rack480MmActivBus. Default equals
            /// Et200M.Racks.Rack160Mm.
            /// </summary>
            public struct Racks
            {
                public const string Default = "6ES7390-1AB60-0AA0";
                public const string DefaultForActiveBackplaneBus = "6ES7195-1GA00-0XA0";
                public const string Rack480 = "6ES7390-1AE80-0AA0";
                public const string Rack480ForActiveBackplaneBus = "6ES7195-1GA00-0XA0";
            }
        }

        public struct S7400
        {
            public const string Cpu1 = "6ES7412-2EK07-0AB0";
            public const string Cpu2 = "6ES7414-3EM07-0AB0";
            public const string Cpu3 = "6ES7416-3ES07-0AB0";
            public const string Syncmodule = "6ES7960-1AA06-0XA0";
            /// <summary>
            /// Unlike the iterator properties, this field is a single List built once during static
            /// initialization, and every reader receives that same instance.
            /// </summary>
            public static readonly IEnumerable<string> CpuList = new List<string> { Cpu1, Cpu2, Cpu3 };

            public struct ExpensionModules
            {
                /// <summary>
                /// These twelve-character strings pass Check in the same way as longer ones,
                /// because Check reads nothing after the hyphen at index 7.
                /// </summary>
                public const string Exm4381 = "6DD1607-0CA1";
                public const string Exm448 = "6DD1607-0EA0";
                public const string Exm4482 = "6DD1607-0EA2";

                /// <summary>
                /// Yields each of the three ExpensionModules constants once, in declaration order.
                /// </summary>
                public static IEnumerable<string> GetExpensionModules
                {
                    get
                    {
                        yield return Exm4381;
                        yield return Exm448;
                        yield return Exm4482;
                    }
                }
            }

            public struct ActivationModules
            {
                public const string Im4600 = "6ES7460-0AA01-0AB0";
                public const string Im4601 = "6ES7460-1BA01-0AB0";
                public const string Im4603 = "6ES7460-3AA01-0AB0";
                public const string Im4610 = "6ES7461-0AA01-0AA0";
                public const string Im4611 = "6ES7461-1BA01-0AA0";
                public const string Im4613 = "6ES7461-3AA01-0AA0";

                public struct Cables
                {
                    public const string Im4611Cable75Cm = "6ES7468-3AH50-0AA0";
                    public const string Im4611Cable150Cm = "6ES7468-3BB50-0AA0";
                    public const string ImCableKbus75Cm = "6ES7468-1AH50-0AA0";
                    public const string ImCableKbus150Cm = "6ES7468-1BB50-0AA0";
                    public const string ImCableKbus5M = "6ES7468-1BF00-0AA0";
                    public const string ImCableKbus10M = "6ES7468-1CB00-0AA0";
                    public const string ImCableKbus25M = "6ES7468-1CC50-0AA0";
                    public const string ImCableKbus50M = "6ES7468-1CF00-0AA0";
                    public const string ImCableKbus100M = "6ES7468-1DB00-0AA0";
                }
            }

            public struct Communication
            {
                public const string Cp4335ProfibusDp = "6GK7443-5DX05-0XE0";
                public const string Cp4431Ethernet = "6GK7443-1EX30-0XE0";
            }

            public struct FunctionModules
            {
                public const string Fm4581Dp = "6DD1607-0AA2";
            }

            public struct PowerSupplies
            {
                public const string Ps407Ac230V4A = "6ES7407-0DA02-0AA0";
                public const string Ps407Ac230V10A = "6ES7407-0KA02-0AA0";
                public const string Ps407Ac230V20A = "6ES7407-0RA02-0AA0";
                public const string Ps405Dc24V4A = "6ES7405-0DA02-0AA0";
                public const string Ps405Dc24V10A = "6ES7405-0KA02-0AA0";
                public const string Ps405Dc24V20A = "6ES7405-0RA02-0AA0";
            }

            /// <summary>
            /// Default and Ur1Rack18Slots are equal strings, so a comparison cannot tell which name
            /// was used.
            /// </summary>
            public struct Racks
            {
                public const string Default = "6ES7400-1TA01-0AA0";
                public const string Ur1Rack18Slots = "6ES7400-1TA01-0AA0";
                public const string Ur2Rack9Slots = "6ES7400-1JA01-0AA0";
            }
        }

        public struct S7MEc
        {
            /// <summary>
            /// Yields sixteen strings: fourteen literals and two constants taken from Et200M,
            /// SiwarexModules.SiwarexFtcWeighingElectronic and CommunicationModules.Asm475. Because
            /// Asm475 equals S7300.Communication.MobyAsm475, that S7300 constant also matches this
            /// list.
            /// </summary>
            public static IEnumerable<string> Ec31SupportedModules
            {
                get
                {
                    yield return "6ES7331-1KF02-0AB0";
                    yield return "6ES7331-7KF02-0AB0";
                    yield return "6ES7331-7KB02-0AB0";
                    yield return "6ES7332-5HD01-0AB0";
                    yield return "6ES7332-5HB01-0AB0";
                    yield return "6ES7332-5HF00-0AB0";
                    yield return "7ME4120-2DH20-0EA0";
                    yield return "7ME4120-2DH21-0EA0";
                    yield return "6ES7351-1AH02-0AE0";
                    yield return "6ES7355-2CH00-0AE0";
                    yield return "6ES7355-2SH00-0AE0";
                    yield return "6ES7350-2AH01-0AE0";
                    yield return Et200M.SiwarexModules.SiwarexFtcWeighingElectronic;
                    yield return "6ES7352-5AH01-0AE0";
                    yield return "6ES7352-5AH11-0AE0";
                    yield return Et200M.CommunicationModules.Asm475;
                }
            }
        }

        /// <summary>
        /// GetAll here is a method, not a property as in most other groups, so callers invoke it
        /// with parentheses. Each call returns a new, lazily run sequence.
        /// </summary>
        public struct Xb000
        {
            public const string Xb0041 = "6GK5004-1BD00-1AB2";
            public const string Xb0041Ld = "6GK5004-1BF00-1AB2";
            public const string Xb0041G = "6GK5004-1GL00-1AB2";
            public const string Xb0041Lgd = "6GK5004-1GM00-1AB2";
            public const string Xb0042 = "6GK5004-2BD00-1AB2";
            public const string Xb005 = "6GK5005-0BA00-1AB2";
            public const string Xb005G = "6GK5005-0GA00-1AB2";
            public const string Xb008 = "6GK5008-0BA00-1AB2";
            public const string Xb008G = "6GK5008-0GA00-1AB2";

            /// <summary>
            /// Each switch article is yielded once.
            /// </summary>
            public static IEnumerable<string> GetAll()
            {
                yield return Xb0041;
                yield return Xb0041Ld;
                yield return Xb0041G;
                yield return Xb0041Lgd;
                yield return Xb0042;
                yield return Xb005;
                yield return Xb005G;
                yield return Xb008;
                yield return Xb008G;
            }
        }

        /// <summary>
        /// The first five constants have no access modifier and are therefore private to this
        /// struct. Outside code reaches them only through GetAll, which yields exactly those five.
        /// The four public constants are not part of GetAll.
        /// </summary>
        public struct Xf200
        {
            const string Xf2001 = "6GK5208-0BA00-2AF2"; //Managed Unit - layer 2 IP67 - unmanaged switch 8 ports
            const string Xf2002 = "6GK5206-1BC00-2AF2"; //Managed Unit - layer 2 IP67 - managed switch 8 ports
            const string Xf2003 = "6GK5204-2BC00-2AF2"; //Managed Unit - layer 2 IP67 - managed switch 6 ports + SFP + fiber optics
            const string Xf2004 = "6GK5204-0BA00-2BF2"; //Unmanaged Unit - layer 2 IP67 - unmanaged switch 5 ports + SFP 
            // New added MLFBS for Xf200
            const string Xf2005 = "6GK5204-0BA00-2AF2"; // Unmanaged Unit - layer 2 IP67 - unmanaged switch 5 ports
            public const string Xf2013Pirt = "6GK5201-3BH00-2BD2"; // Pirt is here on purpose
            public const string Xf2022Pirt = "6GK5202-2BH00-2BD2"; // Pirt is here on purpose 
            public const string Xf2042Ba = "6GK5204-2AA00-2GF2"; //Layer 2 unmanaged IP20 switch 4 ports + SFP slot 1
            public const string Xf2042BaIrt = "6GK5204-2AA00-2BD2"; //Layer 2 unmanaged IP20 switch 4 ports IRT.
            

            /// <summary>
            /// Each call yields Xf2001 through Xf2005 in order.
            /// </summary>
            public static IEnumerable<string> GetAll()
            {
                yield return Xf2001;
                yield return Xf2002;
                yield return Xf2003;
                yield return Xf2004;
                yield return Xf2005;
            }
        }

        /// <summary>
        /// AccessoryFolder and Et200AlAccessoryFolder are folder names rather than article strings,
        /// and Check rejects both because their first character is a letter. BusAdapter2XRj45
        /// equals BusAdapter.Busadapter2Rj45.
        /// </summary>
        public struct Et200Sp
        {
            public const string AccessoryFolder = "ET200_SP_Accessory";
            public const string Et200AlAccessoryFolder = "Accessories_Folder";
            public const string Servermodul = "6ES7193-6PA00-0AA0";
            public const string ReferenceLabel = "6ES7193-6LF30-0AW0";
            public const string TerminalElement = "6ES7193-6SC00-1AM0";
            public const string BusAdapter2Fc = "6ES7193-6AF00-0AA0";
            public const string BusAdapter2XRj45 = "6ES7193-6AR00-0AA0";

            public struct Electronicmodule
            {
                public const string AnalogInput4U = "6ES7134-6GD00-0BA1";
                public const string AnalogOutput4U = "6ES7135-6HD00-0BA1";
                public const string AnalogInput4xI2Wire4Hart = "6ES7134-6TD00-0CA1";
                public const string DigitalInput16Dc24V = "6ES7131-6BH00-0BA0";
                /// <summary>
                /// Each constant in this struct ending in 10Pcs is the value that
                /// MlfbMappingOptimizedOrderQuantityEt200Sp pairs with the constant just above it.
                /// </summary>
                public const string DigitalInput16Dc24V10Pcs = "6ES7131-6BH00-2BA0";
                public const string DigitalInput8Dc24V = "6ES7131-6BF00-0BA0";
                public const string DigitalInput8Dc24V10Pcs = "6ES7131-6BF00-2BA0";
                public const string DigitalInput8Dc24VBa = "6ES7131-6BF00-0AA0";
                public const string DigitalInput8Dc24VBa10Pcs = "6ES7131-6BF00-2AA0";
                public const string DigitalOutput16Dc24V = "6ES7132-6BH00-0BA0";
                public const string DigitalOutput16Dc24V10Pcs = "6ES7132-6BH00-2BA0";
                public const string DigitalOutput4Dc24V = "6ES7132-6BD20-0BA0";
                public const string DigitalOutput4Dc24V10Pcs = "6ES7132-6BD20-2BA0";
                public const string DigitalOutput8Dc24V = "6ES7132-6BF00-0BA0";
                public const string DigitalOutput8Dc24V10Pcs = "6ES7132-6BF00-2BA0";
                public const string DigitalOutput8Dc24VBa = "6ES7132-6BF00-0AA0";
                public const string DigitalOutput8Dc24VBa10Pcs = "6ES7132-6BF00-2AA0";
                public const string DigitalOutput8Dc24VHf = "6ES7132-6BF00-0CA0";
                public const string FailsafeDigitalInput8Dc24V = "6ES7136-6BA00-0CA0";
                public const string FailsafeDigitalOutput4Dc24V = "6ES7136-6DB00-0CA0";
                public const string FailsafeOutputRelay = "6ES7136-6RA00-0BF0";
                public const string FailsafePowerModule24Vdc8A = "6ES7136-6PA00-0BC0";

                /// <summary>
                /// Yields five DigitalOutput8 strings, including the 10Pcs variants of
                /// DigitalOutput8Dc24V and DigitalOutput8Dc24VBa. The list therefore matches these
                /// articles both before and after the MlfbMappingOptimizedOrderQuantityEt200Sp
                /// mapping. DigitalOutput8Dc24VHf has no 10Pcs constant.
                /// </summary>
                public static IEnumerable<string> MaxCurrentSpecial
                {
                    get
                    {
                        yield return DigitalOutput8Dc24VBa;
                        yield return DigitalOutput8Dc24V;
                        yield return DigitalOutput8Dc24VHf;
                        yield return DigitalOutput8Dc24VBa10Pcs;
                        yield return DigitalOutput8Dc24V10Pcs;
                    }
                }
            }

            public struct AiEnergyMeter
            {
                public const string EnergyMeter400VacSt = "6ES7134-6PA01-0BD0";
                public const string EnergyMeter480VacSt = "6ES7134-6PA20-0BD0";
            }

            /// <summary>
            /// Several of these strings are keys or values of MlfbMappingInfeedNoInfeed and
            /// MlfbMappingOptimizedOrderQuantityEt200Sp. Renaming a constant leaves those tables
            /// working, but changing a string breaks lookups that go through them.
            /// </summary>
            public struct BaseUnit
            {
                public const string A016PushIn2InBridged = "6ES7193-6BP00-0BA0";
                public const string A016PushIn2InBridged10Pcs = "6ES7193-6BP00-2BA0";
                public const string A016PushIn2InDivided = "6ES7193-6BP00-0DA0";
                public const string A016PushIn2InDivided10Pcs = "6ES7193-6BP00-2DA0";
                public const string A010Aux16PushIn2InBridged = "6ES7193-6BP20-0BA0";
                public const string A010Aux16PushIn2InBridged10Pcs = "6ES7193-6BP20-2BA0";
                public const string A010Aux16PushIn2InDivided = "6ES7193-6BP20-0DA0";
                public const string A010Aux16PushIn2InDivided10Pcs = "6ES7193-6BP20-2DA0";
                public const string A116PushIn2InTemperatureBridged = "6ES7193-6BP00-0BA1";
                public const string A116PushIn2InTemperatureDivided = "6ES7193-6BP00-0DA1";
                public const string A116PushIn12InTemperatureBridged = "6ES7193-6BP40-0BA1";
                public const string A116PushIn12InTemperatureDivided = "6ES7193-6BP40-0DA1";
                public const string BuSend = "6ES7193-6BN00-0NE0";
                public const string B0Bridged = "6ES7193-6BP20-0BB0";
                public const string B1Divided = "6ES7193-6BP20-0BB1";
                public const string C0Divided = "6ES7193-6BP20-0DC0";
                public const string C1Bridged = "6ES7193-6BP20-0BC1";
                public const string D0Bridged = "6ES7193-6BP00-0BD0";
                public const string F0Divided = "6ES7193-6BP20-0BF0";
                public const string Ms1AcdcDivided = "3RK1908-0AP00-0AP0";
                public const string Ms2AcDivided = "3RK1908-0AP00-0CP0";
                public const string Ms3DcDivided = "3RK1908-0AP00-0BP0";
                /// <summary>
                /// Ms4XBridged and Ms6XBridgedFailsafe are the two keys of
                /// MlfbMappingInfeedNoInfeed that share the value Ms1AcdcDivided.
                /// </summary>
                public const string Ms4XBridged = "3RK1908-0AP00-0DP0";
                public const string Ms5AcDividedFailsafe = "3RK1908-0AP00-0EP0";
                public const string Ms6XBridgedFailsafe = "3RK1908-0AP00-0FP0";
            }

            public struct BaseUnitCover
            {
                public const string BaseUnitCover15Mm = "6ES7133-6CV15-1AM0";
                public const string BaseUnitCover20Mm = "6ES7133-6CV20-1AM0";
            }

            public struct BusAdapter
            {
                public const string Busadapter2Rj45 = "6ES7193-6AR00-0AA0";
            }

            public struct ColorCodeLabel
            {
                public const string Cc01 = "6ES7193-6CP01-2MA0";
            }

            public struct CommunicationModules
            {
                public const string FailsafeCmAsi = "3RK7136-6SC00-0BC1";
                public const string Cp1542Sp1Irc = "6GK7542-6VX00-0XE0";
            }

            public struct Cpus
            {
                public const string Cpu1510Sp1Pn = "6ES7510-1DJ01-0AB0";
                public const string Cpu1512Sp1Pn = "6ES7512-1DK01-0AB0";
            }

            /// <summary>
            /// ProfibusHighFeatureWithConnector and ProfibusHighFeature are the same string.
            /// </summary>
            public struct Interfacemodules
            {
                public const string ProfinetStandard = "6ES7155-6AU00-0BN0";
                public const string ProfinetStandardWithBusadapter = "6ES7155-6AA00-0BN0";
                public const string ProfibusHighFeatureWithConnector = "6ES7155-6BA00-0CN0";
                public const string InterfaceModuleBa155PnBa = "6ES7155-6AR00-0AN0";
                public const string ProfibusHighFeature = "6ES7155-6BA00-0CN0";
            }

            /// <summary>
            /// The BaseUnitMs constants repeat the strings of BaseUnit.Ms2AcDivided, Ms4XBridged,
            /// Ms5AcDividedFailsafe and Ms6XBridgedFailsafe. They are also the keys and values of
            /// MlfbMappingFailsafeMotorstarterBaseUnits.
            /// </summary>
            public struct Motorstarters
            {
                public const string SiriusSecurityEnablingCircuits3Plus1 = "3SK1122-2AB40";
                public const string Fan = "3RW4928-8VB00";
                public const string AdditionalMounting = "3RK1908-1EA00-1BP0";
                public const string DeviceAdditionalMounting = "8WA1805";
                public const string BaseUnitMs2 = "3RK1908-0AP00-0CP0";
                public const string BaseUnitMs4 = "3RK1908-0AP00-0DP0";
                public const string BaseUnitMs5 = "3RK1908-0AP00-0EP0";
                public const string BaseUnitMs6 = "3RK1908-0AP00-0FP0";
            }
        }

        /// <summary>
        /// Three of the nested groups expose a GetAll property that yields every constant of that
        /// group; the other groups hold constants only.
        /// </summary>
        public struct Telecontrol
        {
            public struct IpDslNetworkComponents
            {
                // Scalance M812-1 4-Port Router ADSL-Annex A, ME and H declaration for Germany
                public const string ScalanceM8121 = "6GK5812-1AA00-2AA2";

                // Scalance M812-1 4-Port Router ADSL-Annex B, Ethernet declaration = Swiss, no DT approval
                public const string ScalanceM8121Adsl = "6GK5812-1BA00-2AA2";

                // Scalance M816-1 8-Port Router ADSL-Annex A, ME and H declaration for Germany
                public const string ScalanceM8161 = "6GK5816-1AA00-2AA2";

                // Scalance M816-1 8-Port Router ADSL-Annex B, Ethernet declaration = Swiss, no DT approval
                public const string ScalanceM8161Adsl = "6GK5816-1BA00-2AA2";

                /// <summary>
                /// Yields all four constants of this group in declaration order.
                /// </summary>
                public static IEnumerable<string> GetAll
                {
                    get
                    {
                        yield return ScalanceM8121;
                        yield return ScalanceM8121Adsl;
                        yield return ScalanceM8161;
                        yield return ScalanceM8161Adsl;
                    }
                }
            }

            public struct IpWirelessNetworkComponents
            {
                // IRC-Router SCALANCE IRC4000, Type Rock-P
                public const string ScalanceRouterRock = "6GK5876-3AA02-2EA2";

                // IRC-Roundcube SCALANCE M874-2
                public const string ScalanceM8742 = "6GK5874-2AA00-2AA2";

                // SCALANCE M874-3
                public const string ScalanceM8743 = "6GK5874-3AA00-2AA2";

                // IRC-Roundcube SCALANCE M876-3
                public const string ScalanceM8763 = "6GK5876-3AA02-2BA2";

                // SCALANCE M876-4
                public const string ScalanceM8764 = "6GK5876-4AA00-2BA2";

                /// <summary>
                /// Yields all five constants of this group in declaration order.
                /// </summary>
                public static IEnumerable<string> GetAll
                {
                    get
                    {
                        yield return ScalanceRouterRock;
                        yield return ScalanceM8742;
                        yield return ScalanceM8743;
                        yield return ScalanceM8763;
                        yield return ScalanceM8764;
                    }
                }
            }

            public struct TelecontrolCables
            {
                // SIMATIC NET Connect K1 Cable 15 M
                public const string SimaticNetConnect = "6XV1875-5LE30";

                // SINEMA M12-14pole male to RJ45
                public const string SimaticNetConnectMale = "6XV1875-5LH10";

                // SINEMA M12-14pole male to RJ45 - SMA for Main-Antenna
                public const string SimaticNetConnectMaleMAntenna = "6XV1875-5LH20";

                //SINEMA M12-14 pole male to RJ45 Scalance M / MAntennas
                public const string SimaticNetConnectMaleScalanceMAntenna = "6XV1875-5LH50";

                /// <summary>
                /// Yields all four cable constants of this group in declaration order.
                /// </summary>
                public static IEnumerable<string> GetAll
                {
                    get
                    {
                        yield return SimaticNetConnect;
                        yield return SimaticNetConnectMale;
                        yield return SimaticNetConnectMaleMAntenna;
                        yield return SimaticNetConnectMaleScalanceMAntenna;
                    }
                }
            }

            public struct Antennas
            {
                //SCALANCE Wi-Fi-Antenna ANT 896 105 MHz - 2.5 GHz, 2 x 5,8-7 dBi horizontal 90°/ vertical 75°, angle adapter: 0,
                // SMA-plug serves max. 4 SMA-ports (IRC4000, M8x7U/C/M12, KX3xx/KX762-4 only!)
                public const string IrcAntennaAnt896 = "6GK5896-4MA00-0AA3";

                // IRC-Antenna SCALANCE ANT-8964 with 4 female N-connectors
                public const string IrcAntennaAnt8964Me = "6GK5896-4ME00-0AA0";

                // SCALANCE ANT-896-6MH
                public const string Ant8966Mh = "6GK5896-6MH00-0AA0";

                // SCALANCE ANT-896-6MM
                public const string Ant8966Mm = "6GK5896-6MM00-0AA0";

                // SCALANCE ANT 794-4MR
                public const string Ant7944Mr = "6NH9860-1AA00";

                // SCALANCE ANT 794-3M
                public const string Ant7943M = "6NH9870-1AA00";
            }

            public struct CommunicationProcessors
            {
                // SIMATIC NET Industrial Routing CP 1243-8 IRC
                public const string Cp12438Irc = "6GK7243-8RX30-0XE0";

                //SIMATIC NET Telecontrol CP 1243-7 LTE, for Europe,  onwards device version 3.0.0
                public const string Cp12437Lte = "6GK7243-7KX30-0XE0";

                //SIMATIC NET Telecontrol CP 1243-7 LTE, for USA/Canada 
                public const string Cp12437LteUs = "6GK7243-7SX30-0XE0";

                // SIMATIC NET Telecontrol-/Industrial-CP 1242-7 V2 for GSM/GPRS
                public const string Cp12427 = "6GK7242-7KX31-0XE0";
            }

            public struct DedicatedLineNetworkComponents
            {
                //Remote terminal unit SINAUT ST7sc type B Power supply: DC 20 … 31.2 V; AC 85 ... 264 V (configurable) 
                // Inputs/outputs: 16/16; 1 power supply; basic serial communications and CP 1542SP-1 IRC
                public const string Sinautst7 = "6NH7810-0AA20";
            }

            public struct SerialWirelessCommunicationNetworkComponents
            {
                //Modem MD720-3
                public const string Modemmd7202G = "6NH9720-3AA01-0XX0";
            }

            public struct ShdslNetworkComponents
            {
                // Scalance M825-2 2-Port Router 768 kbit/s – 2.3 Mbit/s
                public const string ScalanceM8262 = "6GK5826-2AB00-2AB2";
            }

            public struct TelephoneNetworkNetworkComponents
            {

                // Remote terminal unit SINAUT ST7BC type P for connection of radio networks and telephone
                public const string Sinautst7Md3 = "6NH7810-0AA30";
            }

            /// <summary>
            /// Dnp3.Tim4Rie and St7.Tim4Rie share a name but hold different strings. They equal
            /// TimModules.Tim4Riednp3 and TimModules.Tim4Rie respectively.
            /// </summary>
            public struct Tims
            {
                // 1TIM, 3V, 1 serial comm. channel with 1 sync.interface
                //Module for accessing DNP3 over serial
                public struct Dnp3
                {
                    public const string Tim3V = "6NH7803-3BA00-0AA0"; // 1 serial comm.channel with 1 sync.interface
                    public const string Tim4Rie = "6NH7803-4BA00-0AA0"; // Pure serial protocol converter
                }

                // Module for direct connection to another communications media
                public struct St7
                {
                    public const string Tim3Vie = "6NH7800-3BA00"; //Module for serial communication with the control center
                    public const string Tim3VieAdvanced = "6NH7800-3CA00"; //TIM3 Vie plus Siscon redirection license
                    public const string Tim4Rie = "6NH7800-4BA00";
                }
            }
        }

        /// <summary>
        /// EnergyCable "6XV1812-8A" has only ten characters. Check still accepts it, because after
        /// the nine-character length test it reads just the first eight positions.
        /// </summary>
        public struct Cables
        {
            public const string IeConnectingFcRj45 = "6XV1871-5BH10";
            public const string EnergyCable = "6XV1812-8A";
        }

        public struct CodeReadingSystems
        {
            public struct AccessoriesFilter
            {
                public const string BuiltinRinglight = "6GF3440-8CX3";
            }

            public struct Lens
            {
                public struct Covers
                {
                    public const string LensProtectionMv440 = "6GF3440-8AC12";
                }
            }
        }

        /// <summary>
        /// RackMlfb is a name, not an article string. Check rejects it at the first character.
        /// IsValidMlfb also rejects it: after hyphens are stripped, "ET200ALRack" starts with a
        /// letter and matches none of the accepted prefixes.
        /// </summary>
        public struct Et200Al
        {
            public const string RackMlfb = "ET-200AL-Rack";
            public const string Cm4Xiolink = "6ES7147-5JD00-0BA0";

            /// <summary>
            /// These twelve constants supply both sides of MlfbMappingPreAssembledTwice; no Twic
            /// constant is a key there.
            /// </summary>
            public struct Accessories
            {
                public const string PowerCableOnce2M = "6ES7194-2LH20-1AC0";
                public const string PowerCableOnce5M = "6ES7194-2LH50-1AC0";
                public const string PowerCableOnce10M = "6ES7194-2LN10-1AC0";
                public const string PowerCableTwic2M = "6ES7194-2LH20-1AA0";
                public const string PowerCableTwic5M = "6ES7194-2LH50-1AA0";
                public const string PowerCableTwic10M = "6ES7194-2LN10-1AA0";
                public const string BusCableOnce2M = "6ES7194-2LH20-0AC0";
                public const string BusCableOnce5M = "6ES7194-2LH50-0AC0";
                public const string BusCableOnce10M = "6ES7194-2LN10-0AC0";
                public const string BusCableTwic2M = "6ES7194-2LH20-0AA0";
                public const string BusCableTwic5M = "6ES7194-2LH50-0AA0";
                public const string BusCableTwic10M = "6ES7194-2LN10-0AA0";
            }
        }

        public struct Et200Eco
        {
            /// <summary>
            /// This is the same kind of rack name as Et200Al.RackMlfb, and Check rejects it for the
            /// same reason.
            /// </summary>
            public const string RackMlfb = "ET-200eco-Rack";

            public struct Electronicmodule
            {
                public const string DigitalInput8Dc24V = "6ES7141-3BF00-0XA0";
            }
        }

        public struct Et200EcoPn
        {
            public const string Rack = "6ES7194-6GA00-0AA0";

            public struct Electronicmodule
            {
                public const string DigitalInput8Dc24V = "6ES7141-6BF00-0AB0";
            }
        }

        public struct Et200Isp
        {
            public const string AccessoryFolder = "ET200_ISP_Accessory";
            public const string Rs485Coupler = "6ES7972-0AC80-0XA0";

            public struct Electronicmodule
            {
                public const string DigitalInput8Dc24V = "6ES7131-7RF00-0AB0";
                public const string DigitalOutput4Dc24V = "6ES7132-7GD00-0AB0";
                public const string AnalogInput4Failsafe = "6ES7138-7FA00-0AB0";
                public const string AnalogInput4U = "6ES7134-7SD00-0AB0";
                public const string AnalogOutput4U = "6ES7135-7TD00-0AB0";
                public const string DigitalOutputRelay2Do = "6ES7132-7HB00-0AB0";
                public const string Reservemodule = "6ES7138-7AA00-0AA0";
                public const string Watchdog = "6ES7138-7BB00-0AB0";
            }

            public struct Housing
            {
                public const string HousingWithoutInstallation = "6DL2804-0AD30";
            }

            public struct Interfacemodule
            {
                public const string ProfibusStandard = "6ES7152-1AA00-0AB0";
            }

            public struct PowerSupplies
            {
                public const string PowerSupplyDc24V = "6ES7138-7EA01-0AA0";
                public const string PowerSupplyAc120230V = "6ES7138-7EC00-0AA0";
            }

            /// <summary>
            /// Lenght480 equals S7300.Racks.Rack480 and Et200M.Racks.Rack480Mm.
            /// </summary>
            public struct Racks
            {
                public const string Lenght480 = "6ES7390-1AE80-0AA0";
                public const string Length530 = "6ES7390-1AF30-0AA0";
                public const string Length585 = "6ES7390-1AF85-0AA0";
                public const string Length830 = "6ES7390-1AJ30-0AA0";
                public const string Lenght885 = "6ES7390-1AJ85-0AA0";
            }

            public struct TerminalModule
            {
                public const string TerminalmodulTmEmEmScrewContacts = "6ES7193-7CA00-0AA0";
                public const string TerminalmodulTmEmEmSpringContacts = "6ES7193-7CA10-0AA0";
                public const string TerminalmodulTmImEmScrewContacts = "6ES7193-7AA00-0AA0";
                public const string TerminalmodulTmImEmSpringContacts = "6ES7193-7AA10-0AA0";
                public const string TerminalmodulTmImIm = "6ES7193-7AB00-0AA0";
                public const string TerminalmodulTmPsAucStandard = "6ES7193-7DA20-0AA0";
                public const string TerminalmodulTmPsBRedundand = "6ES7193-7DB10-0AA0";
                public const string TerminalmodulTmPsBucRedundand = "6ES7193-7DB20-0AA0";
                public const string TerminalmodulTmRmRm = "6ES7193-7CB00-0AA0";
            }
        }

        /// <summary>
        /// These five rack strings are identical, name for name, to S71500.Racks.
        /// </summary>
        public struct Et200Mp
        {
            public struct Racks
            {
                public const string Rack160Mm = "6ES7590-1AB60-0AA0";
                public const string Rack482Mm = "6ES7590-1AE80-0AA0";
                public const string Rack530Mm = "6ES7590-1AF30-0AA0";
                public const string Rack830Mm = "6ES7590-1AJ30-0AA0";
                public const string Rack2000Mm = "6ES7590-1BC00-0AA0";
            }
        }

        public struct Et200Pro
        {
            public struct BackplanebusModules
            {
                public const string FrequencyConverter = "6SL3260-2TA00-0AA0";
                public const string Motorstarter = "3RK1922-2BA00";
                public const string SafetyLocal = "3RK1922-2BA01";
            }

            public struct CommunicationModules
            {
                public const string Rf170C = "6GT2002-0HD01";
            }

            public struct DisconnectingModule
            {
                public const string Dis400V = "3RK1304-0HS00-8AA0";
            }

            public struct Electronicmodule
            {
                public const string DigitalInput8Dc24V = "6ES7141-4BF00-0AA0";
                public const string Dio4Do4 = "6ES7143-4BF00-0AA0";
            }

            public struct FSwitch
            {
                public const string ProfiSafe = "6ES7148-4FS00-0AB0";
            }

            public struct InterfaceModules
            {
                public const string Standard = "6ES7154-1AA01-0AB0";
            }

            public struct MotorStarter
            {
                public const string HighFeatureDirectStarter = "3RK1304-5KS40-2AA0";
            }

            public struct Plug
            {
                public const string BridgePlug = "3RK1922-2BQ00";
                public const string SupplyPlug = "3RK1911-2BE30";
            }

            public struct PowerModules
            {
                public const string Electronic = "6ES7148-4CA00-0AA0";
                public const string Out = "6ES7148-4CA60-0AA0";
            }

            public struct Racks
            {
                public const string RackSmall500 = "6ES7194-4GA00-0AA0";
            }

            public struct RepairSwitch
            {
                public const string Standard = "3RK1304-0HS00-6AA0";
                public const string SaftyLocal = "3RK1304-0HS00-7AA0";
            }

            public struct Terminalmodule
            {
                public const string TerminalModuleFSwitch = "6ES7194-4DA00-0AA0";
                public const string TerminalModulePowerModuleOut = "6ES7194-4BH00-0AA0";
                public const string TerminalModuleDirectConnectionDp = "6ES7194-4AC00-0AA0";
            }

            public struct Valve
            {
                public const string Cpv10 = "6ES7148-4EA00-0AA0";
                public const string Cpv14 = "6ES7148-4EB00-0AA0";
            }
        }

        /// <summary>
        /// The DummyArticle strings start like an article number and end with a "_Communication"
        /// suffix. Check returns true for them because it reads only the first eight characters.
        /// IsValidMlfb also returns true: stripping hyphens leaves
        /// "6BK19421AA000AA0_Communication", which has a digit first and letters at indices 1 and
        /// 2.
        /// </summary>
        public struct Et200SiplusHcs4200
        {
            public struct DummyArticle
            {
                public const string Hcs4200Communication = "6BK1942-1AA00-0AA0_Communication";
                public const string Hcs4200CommunicationProfibus = "6BK1942-1BA00-0AA0_Communication";
            }

            public struct Fans
            {
                public const string Fm4240 = "6BK1942-4AA00-0AA0";
            }
        }

        public struct Et200SiplusHcs4300
        {
            public struct DummyArticle
            {
                public const string Hcs4200CommunicationProfibus = "6BK1943-1BA00-0AA0_Communication";

                public const string Hcs4300Communication = "6BK1943-1AA00-0AA0_Communication";
            }

            public struct Fans
            {
                public const string FanSiplus = "6BK1700-2GA00-0AA0";
            }
        }

        /// <summary>
        /// Worked checks on these strings: Check rejects "020570-B" at the length test, since it
        /// has eight characters. Check rejects "1-STEP-DRIVE-5A-48V" because index 3 is not a
        /// digit. IsValidMlfb rejects "020570B" because index 1 is a digit, but accepts
        /// "1STEPDRIVE5A48V". "021620" fails both methods on length.
        /// </summary>
        public struct ForeignProducts
        {
            public const string SiCaNopen = "020570-B";
            public const string CmCaNopen = "021620";
            public const string StepDrive = "1-STEP-DRIVE-5A-48V";
            public const string ThirdPartyProduct1 = "ThirdPartyProduct_1";
            public const string ThirdPartyProduct2 = "ThirdPartyProduct_2";
            public const string ThirdPartyProduct3 = "ThirdPartyProduct_3";
        }

        public struct IndustrialControls
        {
            public const string ConnectionCable = "3UF7932-0AA00-0";
        }

        /// <summary>
        /// "ZNX" is one of the prefixes that IsValidMlfb accepts for strings failing its character
        /// test.
        /// </summary>
        public struct InterfaceModule
        {
            public const string HeadAssembly = "ZNX";
        }

        /// <summary>
        /// These are prefixes, not whole article strings, so they suit StartsWith tests rather than
        /// equality.
        /// </summary>
        public struct IoLink
        {
            public struct PrefixMlfb
            {
                public const string FunctionModules = "3RA27";
                public const string SiriusModules = "3RA6";
            }
        }

        /// <summary>
        /// ServiceOption and Plugs are prefixes that Check tests before any character rule, and
        /// IsValidMlfb accepts them too. ServiceOption begins with Plugs, so a StartsWith(Plugs)
        /// test also matches every string that starts with ServiceOption.
        /// </summary>
        public struct Ipc
        {
            public const string ServiceOption = "A5E00"; // Serviceoptionen
            public const string Plugs = "A5E0"; // Stecker, Hardware-Teilekits und Fernanzeige
            /// <summary>
            /// Check rejects "A5E3012699": it does not start with "A5E0", and index 0 is a letter.
            /// IsValidMlfb accepts it through its own prefix list.
            /// </summary>
            public const string IpcSparePart = "A5E3012699"; // IPC-Ersatzteil-Kit
        }

        public struct Iwlan
        {
            public const string StrippingTool = "6GK1901-1PH00"; // Abmantelungswerkzeug

            #region SCALANCE W700 Key-Plug + Montage

            public const string KeyPlugW780IFeatures = "6GK5907-8PA00";
            public const string KeyPlugClient = "6GK5907-4PA00";
            public const string KeyPlugSecurity = "6GK5907-0PA00";
            public const string CapRailMontageAdapter = "6GK5798-8ML00-0AB3";
            public const string Ms1MontageSet = "6GK5798-8MG00-0AA0";

            #endregion

            #region Power + Signal Cable Verbindung ANT-Coax Kabel

            public const string M12CableConnector = "6GK1907-0DC10-6AA3"; // 14polig M12-Stecker SCALANCE W
            public const string NconnectMontageCoupler = "6GK5798-0CP00-1AA0";
            public const string Attenuator = "6GK5798-0AP00-4CA0"; // Dämpfungsglied 20 dBm
            public const string AnkleAdapter = "6GK5798-1CS00-4AA0"; //Knöchel-Adapter (90° benötigt)
            public const string PowerSplitter = "6GK5798-0SN00-0EA0"; //Steckbare Leistungsweiche
            public const string OnSiteAssembly = "6GK5798-0CN00-0AA0";

            #endregion

            #region Antennen

            public struct Antennas
            {
                // ab SCALANCE W786-2xRR und W788-xxxRR
                public const string Ant7926Mn = "6GK5792-6MN00-0AA6"; // 2 x 5 dBi, -20dB,      901-919MHz _USE
                public const string Ant7936Mn = "6GK5793-6MN00-0AA6"; // 2 x 5 dBi, -20dB,      929-960MHz _USE
                public const string Ant7954Ma = "6GK5795-4MA00-0AA3"; // 4 x 4 dBi, -10dB,    2400-2483MHz _USE
                public const string Ant7954Mc = "6GK5795-4MC00-0AA3"; // 4 x 4 dBi, -10dB,    5150-5925MHz Kanada
                public const string Ant7954Md = "6GK5795-4MD00-0AA3"; // 4 x 7 dBi, -20dB,5150-5350/5470-5725MHz _USE      
                public const string Ant7954Mx = "6GK5795-4MX00-0AA0"; // 4 x 7 dBi, -10dB,    5150-5350 MHz ETSI
                public const string Ant7956Mn = "6GK5795-6MN10-0AA6"; // 8 x 4 dBi, -10dB,    2400-2483MHz _USE
                public const string Ant7956Mp = "6GK5795-6MP00-0AA0"; // 8 x 7 dBi, -10dB,    5150-5350 MHz ETSI
                public const string Ant7956Mt = "6GK5795-6MT00-0AA0"; // 8 x 7 dBi, -10dB,    5150-5350/5470-5725 MHz ETSI

                // ab SCALANCE W786-2xx und W788-xxx SC (bereits EOL zu Anfang 2017)
                public const string Ant7936Dg = "6GK5793-6DG00-0AA0"; // 2 x 5 dBi, -20dB          2 x 929-960MHz ETSI
                public const string Ant7936Dt = "6GK5793-6DT00-0AA0"; // 2 x 4 dBi, -10dB         2 x 1885-1900MHz ETSI
                public const string Ant7956Dc = "6GK5795-6DC00-0AA0"; // 8 x 4 dBi, -10dB         8 x 2400-2483MHz ETSI

                // ab SCALANCE W786-3xx, W787-xhxRR und W788-4xx X-block
                public const string Ant7928Dn = "6GK5792-8DN00-0AA6"; // 2 x 8 dBi, -20dB          2 x 901-919MHz _USE
                public const string Ant7938Dj = "6GK5793-8DJ00-0AA0"; // 2 x 8 dBi, -20dB          2 x 863-870MHz ETSI
                public const string Ant7938Dk = "6GK5793-8DK00-0AA0"; // 2 x 8 dBi, -20dB          2 x   915-921MHz ARIB
                public const string Ant7938Dl = "6GK5793-8DL00-0AA0"; // 2 x 8 dBi, -20dB          2 x 917-923MHz _USE
                public const string Ant7938Dp = "6GK5793-8DP00-0AA0"; // 2 x 8 dBi, -20dB          2 x 923-928MHz _USE

                // ab SCALANCE W786-3xx, W787-1xRR und W788-4xx X-block
                public const string RCoaxCable24 = "6XV1875-2A"; // R-Coax Kabel, 50 Ohm, halbstarres Kabel 
                public const string RCoaxCable50 = "6XV1875-2D"; // R-Coax Kabel, 50 Ohm, halbstarres Kabel 

                public const string Ant7924Dn = "6GK5792-4DN00-0AA6"; // 2 x 4 dBi, -20dB          2 x 901-919MHz _USE
                public const string Ant7934Mn = "6GK5793-4MN00-0AA6"; // 2 x 4,5 dBi, -10dB       2 x 929-960MHz _USE
            }

            #endregion

            /// <summary>
            /// Nconnect equals IndustrialCommunication.PanelFeedthrough.
            /// </summary>
            public struct CabinetBushing
            {
                public const string Nconnect = "6GK5798-2PP00-2AA6";
                public const string Sma = "6GK5798-0PT00-2AA0";
            }

            public struct Clips
            {
                // Kunststoff-Kabelschelle, orange, 10 Stück
                public const string CableClips10 = "6GK5798-8MB00-0AC1";

                // Kunststoff-Kabelschelle, orange, 100 Stück
                public const string CableClips100 = "6GK5798-8MB00-0AM1";

                // Gewindeband aus Kunststoff, weiß, 10 Stück (max. 1 m)
                public const string Thread10 = "6GK5798-8MC00-0AC1";

                // Gewindeband aus Kunststoff, weiß, 100 Stück (max. 1 m)
                public const string Thread100 = "6GK5798-8MC00-0AM1";

                // Abstandshalter (Spacer), orange, 10 Stück
                public const string Spacer10 = "6GK5798-8MD00-0AC1";

                // Abstandshalter (Spacer), orange, 100 Stück
                public const string Spacer100 = "6GK5798-8MD00-0AM1";
            }

            public struct Controller
            {
                public const string Row = "6GK5711-0XC00-1AA0";
                public const string Nam = "6GK5711-0XC00-1AB0";
                public const string Japan = "6GK5711-0XC00-1AD0";
            }

            /// <summary>
            /// N2 equals IndustrialCommunication.LightningProtection.
            /// </summary>
            public struct LightningProtection
            {
                public const string N1 = "6GK5798-2LP00-2AA6";
                public const string N2 = "6GK5798-2LP10-2AA6";
            }

            public struct TerminationImpedance
            {
                public const string Ti7951N = "6GK5795-1TN00-1AA0";
                public const string Ti7951R = "6GK5795-1TR10-0AA6";
            }
        }

        public struct Logo
        {
            public struct CommunicationModules
            {
                public const string Csm1224 = "6GK7177-1MA20-0AA0";
            }

            public struct Electronicmodule
            {
                public const string Dm16230R = "6ED1055-1FB10-0BA0";
                public const string Am2 = "6ED1055-1MA00-0BA0";
                public const string Am2Rtd_V7 = "6ED1055-1MD00-0BA1";
                public const string Am2Rtd_V8 = "6ED1055-1MD00-0BA2";
            }

            public struct LogicModules
            {
                public const string Logo230Rc = "6ED1052-1FB00-0BA6";
                public const string Logo230Rco = "6ED1052-2FB00-0BA6";
                public const string Logo24C = "6ED1052-1CC01-0BA6";
                public const string Logo1224Rc = "6ED1052-1MD00-0BA6";
                public const string Logo24Co = "6ED1052-2CC01-0BA6";
                public const string Logo1224Rco = "6ED1052-2MD00-0BA6";
            }
        }

        public struct OtherDevice
        {
            /// <summary>
            /// Check and IsValidMlfb both reject "OtherDeviceArticle", because it begins with a
            /// letter and matches no accepted prefix.
            /// </summary>
            public const string DummyArticle = "OtherDeviceArticle";
        }

        /// <summary>
        /// Check rejects UnspecifiedPowerSupply "6EP1XXX-XXXXX" because index 4 is 'X'. IsValidMlfb
        /// accepts the stripped "6EP1XXXXXXXX", because it looks only at indices 0 to 2.
        /// </summary>
        public struct PowerSupply
        {
            public const string UnspecifiedPowerSupply = "6EP1XXX-XXXXX";
            public const string RedundancyModule10 = "6EP1964-2BA00";
            public const string RedundancyModule20 = "6EP1961-3BA21";
            /// <summary>
            /// Psu8600Rack fails both tests: Check rejects it at index 0, and IsValidMlfb finds a
            /// leading letter in "Psu8600Rack" and no accepted prefix.
            /// </summary>
            public const string Psu8600Rack = "Psu8600-Rack";
        }

        public struct RackDefault
        {
            /// <summary>
            /// "6ES5710-8MA11" passes Check: '6', 'E', 'S', '5', then '7', '1', '0' and '-' at
            /// index 7.
            /// </summary>
            public const string Length483 = "6ES5710-8MA11";
            public const string Length530 = "6ES5710-8MA21";
            public const string Length830 = "6ES5710-8MA31";
            public const string Length2000 = "6ES5710-8MA41";
        }

        public struct S71500
        {
            public struct Communication
            {
                public const string Cm15425ProfibusDpMaster = "6GK7542-5DX00-0XE0";
            }

            public struct Cpus
            {
                public const string Cpu15163PnDp = "6ES7516-3AN01-0AB0";
                public const string Cpu15163FPnDp = "6ES7516-3FN01-0AB0";
                public const string SiplusCpu15163PnDp = "6AG1516-3AN00-7AB0";
            }

            public struct Frontplugs
            {
                public const string FrontplugPushIn40 = "6ES7592-1BM00-0XB0";
                public const string FrontplugScrewContacts40 = "6ES7592-1AM00-0XB0";
            }

            public struct PowerModules
            {
                public const string Pm70W230V = "6EP1332-4BA00";
                public const string Pm190W230V = "6EP1333-4BA00";
            }

            public struct PowerSupplies
            {
                public const string PsP25W24V = "6ES7505-0KA00-0AB0";
                public const string PsP60W24V = "6ES7505-0RA00-0AB0";
                public const string PsP60W230V = "6ES7507-0RA00-0AB0";
                public const string Ps60W24VHf = "6ES7505-0RB00-0AB0";
            }

            public struct Racks
            {
                public const string Rack160Mm = "6ES7590-1AB60-0AA0";
                public const string Rack482Mm = "6ES7590-1AE80-0AA0";
                public const string Rack530Mm = "6ES7590-1AF30-0AA0";
                public const string Rack830Mm = "6ES7590-1AJ30-0AA0";
                public const string Rack2000Mm = "6ES7590-1BC00-0AA0";
            }
        }

        public struct TelecontrolDevice
        {
            public const string SinautEngineeringSoftware = "6NH7997-0CA55-0AA0";
        }

        /// <summary>
        /// Tim4Riednp3 equals Telecontrol.Tims.Dnp3.Tim4Rie, and Tim4Rie equals
        /// Telecontrol.Tims.St7.Tim4Rie.
        /// </summary>
        public struct TimModules
        {
            public const string Tim4Riednp3 = "6NH7803-4BA00-0AA0";
            public const string Tim4Rie = "6NH7800-4BA00";
        }

        public struct X500
        {
            public const string PowerSupplyPs5981 = "6GK5598-1AA00-3AA0";
        }

        public struct Xc100
        {
            public const string Xc100SmLine = "6GK5100-4AV00-2DA2";
            public const string Xc100Sm = "6GK5100-4AV00-2FA2";
            public const string Xc100Mm = "6GK5100-4AW00-2FA2";
        }

        public struct Xm400
        {
            public const string Xm408_8C = "6GK5408-8GS00-2AM2";
            public const string Sfp9911LhPlus = "6GK5991-1AE00-8AA0";
            public const string Sfp9911Elh200 = "6GK5991-1AE30-8AA0";
            public const string Sfp9921Lh = "6GK5992-1AN00-8AA0";
            public const string Sfp9921LhPlus = "6GK5992-1AP00-8AA0";
            public const string Sfp9921Elh = "6GK5992-1AQ00-8AA0";
            public const string Xm4084C = "6GK5408-4GP00-2AM2";
            public const string Xm4084CWithL3 = "6GK5408-4GQ00-2AM2";
            /// <summary>
            /// "9AE4140-2AA00" passes Check, since its first eight characters fit the digit,
            /// non-digit, non-digit, digit, three digits, hyphen pattern.
            /// </summary>
            public const string FunctionExtender = "9AE4140-2AA00";
        }

        public struct Xr500
        {
            /// <summary>
            /// KeyPlugLayer3 equals IndustrialCommunication.KPlugLayer3.
            /// </summary>
            public const string KeyPlugLayer3 = "6GK5905-0PA00";
        }

        #region used specific mlfbs by Global Selection Tool

        /// <summary>
        /// check if a mlfb conforms to the general mlfbpattern
        /// </summary>
        /// <param name="mlfb"></param>
        public static bool Check(string mlfb, bool mlfbContainsBlank = false)
        {
            // These prefix tests run before the length test, so even the four-character string
            // "A5E0" passes, as does anything longer that starts with it, whatever follows. A null
            // argument throws NullReferenceException here.
            if (mlfb.StartsWith("A5E00")) return true;
            if (mlfb.StartsWith("A5E0")) return true;

            // just for convenience -> useful?
            if (mlfb.Length < 9) return false;

            // Positions 0 to 3 must read digit, non-digit, non-digit, digit. Char.IsNumber accepts
            // any Unicode number character, not only 0 to 9. Worked example: "6ES7390-1AE80-0AA0"
            // gives '6', 'E', 'S', '7' and passes.
            if (!Char.IsNumber(mlfb[0])) return false;
            if (Char.IsNumber(mlfb[1])) return false;

            // A non-digit here may be a letter, punctuation or a space, so a string such as
            // "6-S7390-..." also passes this pair of tests.
            if (Char.IsNumber(mlfb[2])) return false;
            if (!Char.IsNumber(mlfb[3])) return false;


            // With a blank, the block after the first four characters shifts by one: index 4 must
            // be whitespace, indices 5 to 7 digits, and the hyphen sits at index 8, as in "6ES7
            // 390-1AE80". Without a blank, indices 4 to 6 are digits and the hyphen is at index 7.
            // The nine-character length test keeps index 8 in range for both shapes.
            if (mlfbContainsBlank)
            {
                if (!Char.IsWhiteSpace(mlfb[4])) return false;
                if (!Char.IsNumber(mlfb[5])) return false;
                if (!Char.IsNumber(mlfb[6])) return false;
                if (!Char.IsNumber(mlfb[7])) return false;
                if (mlfb[8] != '-') return false;
            }
            else
            {

                // Worked example: "6ES7390-1AE80-0AA0" has '3', '9', '0' at indices 4 to 6 and '-'
                // at index 7, so it passes. "6ES73901AE800AA0" fails at the hyphen test, because
                // index 7 holds '1'.
                if (!Char.IsNumber(mlfb[4])) return false;
                if (!Char.IsNumber(mlfb[5])) return false;
                if (!Char.IsNumber(mlfb[6])) return false;
                if (mlfb[7] != '-') return false;
            }


            // Nothing after the hyphen is examined, so any text of any length may follow.
            return true;
        }

        /// <summary>
        /// Formats the mlfb for the Tst.
        /// </summary>
        /// <param name="unformattedMlfb">The unformatted mlfb.</param>
        /// <returns></returns>
        public static string FormatMlfbForTst(string unformattedMlfb)
        {
            // if mlfb is not valid, then add "-"
            if (!Check(unformattedMlfb) && unformattedMlfb.Length >= 7)
            {
                // This block is entered only when Check fails on the input as given, so a string
                // that Check already accepts comes back unchanged.
                string formattedMlfb = string.Empty;

                // The hyphen goes in at index 7, giving the "NNNNNNN-" shape that Check expects
                // when there is no blank. For example, "6ES73901AE800AA0" becomes
                // "6ES7390-1AE800AA0". An input shorter than 7 characters skips this block, and
                // a null input makes the first Check throw.
                formattedMlfb = unformattedMlfb.Insert(7, "-");
                // Only a 16-character input gets a second hyphen, placed at index 13 of the
                // already hyphenated string. For example, "6ES73901AE800AA0" becomes
                // "6ES7390-1AE800AA0" and then "6ES7390-1AE80-0AA0". Inputs of other lengths keep
                // just the first hyphen.
                if (unformattedMlfb.Length == 16) formattedMlfb = formattedMlfb.Insert(13, "-");

                // if mlfb is valid after "-" was added, then return 
                if (Check(formattedMlfb))
                {
                    return formattedMlfb;
                }

            }

            // This line is reached when the input already passed Check, was shorter than seven
            // characters, or still failed Check after the hyphens were added; each case returns
            // the original string. For example, "6ES7370" becomes "6ES7370-", which Check rejects
            // at the nine-character test, so "6ES7370" is returned.
            return unformattedMlfb;
        }

        /// <summary>
        /// Gets all rack articles for the given device type.
        /// </summary>
        /// <param name="deviceType"></param>
        /// <param name="productService"></param>
        public static IEnumerable<string> GetRacksForDeviceType(string deviceType, IProductService productService)
        {
            // A null or empty device type yields a single empty string and ends the sequence
            // without querying the product service.
            if (string.IsNullOrEmpty(deviceType))
            {
                yield return string.Empty;
                yield break;
            }

            // This is an iterator, so nothing in the body runs until the caller starts
            // enumerating. The fallback and the product queries run at that point, and again on
            // every new enumeration.
            if (productService == null)
            {
                // Falls back to an IProductService resolved through ServiceLocator.Current. Only
                // the local parameter is reassigned, so the caller's argument is unaffected.
                productService = ServiceLocator.Current.GetInstance<IProductService>();    
            }
            
            // Keeps the articles whose GetArticleType result equals the string "R", compared with
            // case-sensitive ordinal ==. ToList runs the whole query once, calling GetArticleType
            // for each article, before anything is yielded, so the empty test and the loop see the
            // same snapshot.
            var racks = productService.GetArticlesForDeviceType(deviceType).Where(art => productService.GetArticleType(art) == "R").ToList();
            // With no match, the caller still receives one element, an empty string, so the method
            // never returns an empty sequence, and reading the first element yields "" rather than
            // throwing.
            if (!racks.Any())
            {
                yield return string.Empty;
            }

            // When racks exist, they are yielded in the order the product service returned them,
            // without the empty string.
            foreach (string rack in racks)
            {
                yield return rack;
            }
        }

        /// <summary>
        /// Check if mlfb is a valid pattern of data. No further look on correct siemens format.
        /// </summary>
        /// <param name="articleMlfb"></param>
        /// <returns></returns>
        public static bool IsValidMlfb(string articleMlfb)
        {
            //trim first, then clear pattern "-" and ":"
            string mlfbToCheck = articleMlfb.Trim();
            // Trims outer whitespace and then removes every hyphen and colon; inner spaces stay.
            // For example, "6ES7370-0AA01-0AA0" becomes "6ES73700AA010AA0". A null argument throws
            // NullReferenceException at Trim.
            mlfbToCheck = mlfbToCheck.Replace("-", string.Empty).Replace(":", string.Empty);

            //min length is 7 chars , e.g. 6ES7370 would be the shortest correct Code
            if (mlfbToCheck.Length < 7)
            {
                // Only the characters left after stripping count, so "6ES7-370" (seven characters
                // once stripped) passes this test while "6ES7-37" does not.
                return false;
            }

            // Rejects only a letter at index 0 or a number at index 1 or 2, and never requires
            // digits anywhere, so this test is looser than Check. "6EP1XXXXXXXX" passes.
            // "A5E30126990" trips the letter test and is saved only by the prefix list below.
            if (Char.IsLetter(mlfbToCheck[0]) ||
                Char.IsNumber(mlfbToCheck[1]) ||
                Char.IsNumber(mlfbToCheck[2]))
            {
                //a504, a54, a521 do not conform to data pattern -> not considered (Vs think different!)
                if (!articleMlfb.StartsWith("A5E00") &&
                    !articleMlfb.StartsWith("A5E0") &&
                    !articleMlfb.StartsWith("A5E3012699") &&
                    !articleMlfb.StartsWith("ZNX")) // Header Sub Item is not a valid mlfb! but need to accessible as root node for the tree
                {
                    // The prefix tests read the original argument, not the trimmed copy, so a
                    // leading space stops an accepted prefix from matching. For example,
                    // "ZNX1234567" starts with a letter but also with "ZNX", so the method returns
                    // true for it.
                    return false;
                }
            }

            // Reaching this line means the stripped string has at least seven characters and
            // either passed the character test or began with an accepted prefix.
            return true;
        }

        #endregion
    }
}
