/*
 * Computes how many RCoax segments a leaky-cable run needs and writes that count, or the non-RCoax
 * count, into the InternalCountAp and AccessPointCount options of the graph. Execute reads every
 * option through IwlanStructureHelper. When RCoax is needed, it takes a base length for the chosen
 * inject position and frequency. From that it subtracts the access-line length times a factor for
 * the same pair, and divides RCoaxLength by the result, rounding up. The access-line length comes
 * from GetRCoaxAccessLineLength and its two sub-helpers, which turn cable-length option keys into
 * numbers through CableLengthToNumber. Throughout, an option counts only when it is both Visible
 * and HasValue.
 */
using System;
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions.AccessPointSelector
{
    /// <summary>
    /// Holds no fields: every input and output lives in the graph options, so each Execute call
    /// recomputes everything from the current selections.
    /// </summary>
    internal class SetInternalCountAp : IwlanTriggeredActionBase
    {
        public SetInternalCountAp(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
            : base(serviceWrapper, modelInitializer)
        {
        }

        /// <summary>
        /// Option names this action is registered against. They cover every option the calculation
        /// reads as input, and also RCoaxSegmentCount, which Execute itself writes.
        /// </summary>
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "NoRCoaxCountAp";
                yield return "NeedRcoax";
                yield return "Device";
                yield return "RCoaxSegmentCount";
                yield return "RCoaxInjectPosition";
                yield return "RCoaxFrequency";
                yield return "RCoaxLength";
                yield return "RCoaxSplitterCableLength";
                yield return "RCoaxApAntennaCableLength";
                yield return "RCoaxApBushingCableLength";
                yield return "RCoaxApLpCableLength";
                yield return "RCoaxBushingAntennaCableLength";
                yield return "RCoaxCabinetBushing";
                yield return "RCoaxIsPlacedOutside";
                yield return "RCoaxLpAntennaCableLength";
                yield return "RCoaxSsdLpCableLength";
                yield return "RCoaxPowerSplitterInformation";
            }
        }

        /// <summary>
        /// Maps a cable-length option key to its numeric length: Length03 gives 0.3 and the others
        /// give whole numbers. Any other string, null included, falls to the default and throws
        /// NotImplementedException. That exception aborts the whole Execute run, so any option
        /// passed here must hold one of these five keys.
        /// </summary>
        private double CableLengthToNumber(string cableLength)
        {
            switch (cableLength)
            {

                case "IwlanConfigurator.CableLength.Length03": return 0.3;
                case "IwlanConfigurator.CableLength.Length01": return 1;
                case "IwlanConfigurator.CableLength.Length02": return 2;
                case "IwlanConfigurator.CableLength.Length05": return 5;
                case "IwlanConfigurator.CableLength.Length10": return 10;
                default: throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Writes three results: RCoaxSegmentCount, the visibility of the segment-length warning,
        /// and the count that goes into InternalCountAp and then AccessPointCount.
        /// </summary>
        public override void Execute(IGraph model, IEnumerable<Base.UserSelection.Engine.Model.UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // Every option is fetched up front from the same graph, so both branches below work on
            // one consistent snapshot of the selections.
            var needRcoaxOption = IwlanStructureHelper.GetNeedRcoaxOption(model);
            var warningSegmentLengthOption = IwlanStructureHelper.GetWarningSegmentLengthOption(model);
            var rCoaxSegmentCountOption = IwlanStructureHelper.GetRCoaxSegmentCountOption(model);
            var internalCountApOption = IwlanStructureHelper.GetInternalCountApOption(model);
            var rCoaxLengthOption = IwlanStructureHelper.GetRCoaxLengthOption(model);
            var rCoaxLpAntennaCableLengthOption = IwlanStructureHelper.GetRCoaxLpAntennaCableLengthOption(model);
            var rCoaxBushingAntennaCableLengthOption = IwlanStructureHelper.GetRCoaxBushingAntennaCableLengthOption(model);
            var rCoaxApAntennaCableLengthOption = IwlanStructureHelper.GetRCoaxApAntennaCableLengthOption(model);
            
            // An unset NeedRcoax is treated the same as false. The segment count is forced to 0,
            // the warning is hidden, and the access point count comes straight from
            // NoRCoaxCountAp.
            if (!needRcoaxOption.HasValue || !needRcoaxOption.Value)
            {
                warningSegmentLengthOption.Visible = false;
                rCoaxSegmentCountOption.Value = 0;
                var noRCoaxCountApOption = IwlanStructureHelper.GetNoRCoaxCountApOption(model);
                internalCountApOption.Value =
                    noRCoaxCountApOption
                        .
                        Value;
            }
            else
            {
                var rCoaxInjectPositionOption = IwlanStructureHelper.GetRCoaxInjectPositionOption(model);
                var frequencyOption = IwlanStructureHelper.GetRCoaxFrequencyOption(model);
                // GetSegmentLengthBaseValue and GetRCoaxAccessLineMinuend both return null when
                // the inject position or frequency is hidden or unset, or holds a pair outside the
                // four known ones.
                var segmentLengthBaseValue = GetSegmentLengthBaseValue(rCoaxInjectPositionOption, frequencyOption);
                var rCoaxAccessLineMinuend = GetRCoaxAccessLineMinuend(model, rCoaxInjectPositionOption, frequencyOption);
                // Returning here skips both the InternalCountAp assignment and the final copy into
                // AccessPointCount. Those two options keep whatever values they held before this
                // run.
                if (!segmentLengthBaseValue.HasValue || !rCoaxAccessLineMinuend.HasValue)
                {
                    rCoaxSegmentCountOption.Value = 0;
                    warningSegmentLengthOption.Visible = false;
                    return;
                }

                // The cast truncates toward zero. Example: End at 2.4 GHz with an access-line
                // length of 1 gives 187.301 − 3.10539 = 184.19561, which becomes 184.
                var autoSegmentLength = (int)(segmentLengthBaseValue - rCoaxAccessLineMinuend);
                if (rCoaxInjectPositionOption.Value == "IwlanConfigurator.AccessPointSelector.RCoaxInjectPosition.Center")
                {
                    // With a centre feed, the usable length is doubled. Example: Center at 5 GHz
                    // with an access-line length of 3 gives 93.3 − 9.7692 = 83.53, which truncates
                    // to 83 and doubles to 166.
                    autoSegmentLength *= 2;
                }

                // A hidden or unset RCoaxLength counts as 0, which leads to a segment count of 0
                // on the next line.
                var lengthToAp = (rCoaxLengthOption.Visible && rCoaxLengthOption.HasValue) ? rCoaxLengthOption.Value : 0;
                // Ceiling division; the positivity checks also avoid dividing by zero or by a
                // negative length. Example: a length of 500 over an auto segment length of 184
                // gives 2.717, which rounds up to 3. A minuend at or above the base value yields 0
                // segments.
                var newSegmentCount = (autoSegmentLength > 0 && lengthToAp > 0) ? (int)Math.Ceiling((double)lengthToAp / autoSegmentLength) : 0;
                rCoaxSegmentCountOption.Value = newSegmentCount;
                // The warning shows only when the computed segment length is below 20 and at least
                // one of the three antenna cable options is visible and set. If none of them is
                // set, a short length stays silent.
                warningSegmentLengthOption.Visible = autoSegmentLength < 20 &&
                                                     ((rCoaxLpAntennaCableLengthOption.Visible &&
                                                     rCoaxLpAntennaCableLengthOption.HasValue) ||
                                                     (rCoaxBushingAntennaCableLengthOption.Visible &&
                                                     rCoaxBushingAntennaCableLengthOption.HasValue) ||
                                                     (rCoaxApAntennaCableLengthOption.Visible &&
                                                     rCoaxApAntennaCableLengthOption.HasValue));
                // In the RCoax case, the access point count equals the segment count.
                internalCountApOption.Value = newSegmentCount;
            }

            // Reached by both branches. Whatever ended up in InternalCountAp is mirrored into the
            // AccessPointCount option.
            IwlanStructureHelper
                .GetAccessPointCountOption(model)
                .Value = internalCountApOption.Value;
        }

        /// <summary>
        /// Sums the cable pieces between the feed point and the cable for the current layout. The
        /// sum depends on the inject position (End or Center), whether a cabinet bushing is used,
        /// whether the antenna is outside, and whether the relevant cable is 0.3. A layout matching
        /// no branch yields 0.
        /// </summary>
        private double GetRCoaxAccessLineLength(IGraph model)
        {
            var rCoaxCabinetBushingOption = IwlanStructureHelper.GetRCoaxCabinetBushingOption(model);
            var rCoaxInjectPositionOption = IwlanStructureHelper.GetRCoaxInjectPositionOption(model);
            var rCoaxApAntennaCableLengthOption = IwlanStructureHelper.GetRCoaxApAntennaCableLengthOption(model);
            var rCoaxIsPlacedOutsideOption = IwlanStructureHelper.GetRCoaxIsPlacedOutsideOption(model);
            var rCoaxBushingAntennaCableLengthOption = IwlanStructureHelper.GetRCoaxBushingAntennaCableLengthOption(model);
            var rCoaxSplitterCableLengthOption = IwlanStructureHelper.GetRCoaxSplitterCableLengthOption(model);
            var rCoaxApBushingCableLengthOption = IwlanStructureHelper.GetRCoaxApBushingCableLengthOption(model);
            var rCoaxLpAntennaCableLengthOption = IwlanStructureHelper.GetRCoaxLpAntennaCableLengthOption(model);

            // Each flag requires Visible and HasValue, so a hidden option counts as not chosen.
            // This means each 03/Not03 pair is not a complement: both flags are false when the
            // option is hidden or empty.
            var cabinetBushingYes = rCoaxCabinetBushingOption.Visible &&
                                    rCoaxCabinetBushingOption.HasValue &&
                                    rCoaxCabinetBushingOption.Value;
            var injectPositionCenter = rCoaxInjectPositionOption.Visible &&
                                       rCoaxInjectPositionOption.HasValue &&
                                       rCoaxInjectPositionOption.Value ==
                                       "IwlanConfigurator.AccessPointSelector.RCoaxInjectPosition.Center";
            var injectPositionEnd = rCoaxInjectPositionOption.Visible &&
                                    rCoaxInjectPositionOption.HasValue &&
                                    rCoaxInjectPositionOption.Value ==
                                    "IwlanConfigurator.AccessPointSelector.RCoaxInjectPosition.End";
            var apAntennaCableLength03 = rCoaxApAntennaCableLengthOption.Visible &&
                                         rCoaxApAntennaCableLengthOption.HasValue &&
                                         rCoaxApAntennaCableLengthOption.Value ==
                                         "IwlanConfigurator.CableLength.Length03";
            var apAntennaCableLengthNot03 = rCoaxApAntennaCableLengthOption.Visible &&
                                            rCoaxApAntennaCableLengthOption.HasValue &&
                                            rCoaxApAntennaCableLengthOption.Value !=
                                            "IwlanConfigurator.CableLength.Length03";
            var isPlacedOutsideYes = rCoaxIsPlacedOutsideOption.Visible &&
                                     rCoaxIsPlacedOutsideOption.HasValue &&
                                     rCoaxIsPlacedOutsideOption.Value;
            var bushingAntennaCableLength03 = rCoaxBushingAntennaCableLengthOption.Visible &&
                                              rCoaxBushingAntennaCableLengthOption.HasValue &&
                                              rCoaxBushingAntennaCableLengthOption.Value ==
                                              "IwlanConfigurator.CableLength.Length03";
            var bushingAntennaCableLengthNot03 = rCoaxBushingAntennaCableLengthOption.Visible &&
                                                 rCoaxBushingAntennaCableLengthOption.HasValue &&
                                                 rCoaxBushingAntennaCableLengthOption.Value !=
                                                 "IwlanConfigurator.CableLength.Length03";

            // The first matching branch wins. End feed, no bushing, inside and a 0.3 antenna
            // cable returns 1 here.
            if (!cabinetBushingYes && injectPositionEnd && apAntennaCableLength03 && !isPlacedOutsideYes)
            {
                return 1;
            }
            // End feed, inside, no bushing, and an antenna cable other than 0.3. Only the splitter
            // cable is counted, and its HasValue is checked but not its Visible flag.
            if (injectPositionEnd && !cabinetBushingYes && !isPlacedOutsideYes && apAntennaCableLengthNot03 && rCoaxSplitterCableLengthOption.HasValue)
            {
                return CableLengthToNumber(rCoaxSplitterCableLengthOption.Value);
            }
            // For a centre feed, the splitter cable is added to the piece computed by
            // GetRCoaxAccessLineLengthToPs. The sixth and seventh arguments passed are the
            // bushing-to-antenna 0.3 flags computed above.
            if (injectPositionCenter && rCoaxSplitterCableLengthOption.Visible && rCoaxSplitterCableLengthOption.HasValue)
            {
                return CableLengthToNumber(rCoaxSplitterCableLengthOption.Value) +
                       GetRCoaxAccessLineLengthToPs(model, apAntennaCableLengthNot03, injectPositionCenter, cabinetBushingYes, isPlacedOutsideYes, bushingAntennaCableLengthNot03, bushingAntennaCableLength03, apAntennaCableLength03);
            }
            // Here the bushing-to-antenna cable is the 0.3 one, so this returns 1 + 0.3 = 1.3.
            if (bushingAntennaCableLength03 && injectPositionEnd && !isPlacedOutsideYes && rCoaxBushingAntennaCableLengthOption.Visible && rCoaxBushingAntennaCableLengthOption.HasValue && cabinetBushingYes)
            {
                return 1 + CableLengthToNumber(rCoaxBushingAntennaCableLengthOption.Value);
            }
            // End feed with a bushing and a longer bushing-to-antenna cable. The AP-to-bushing
            // cable is added to it, and its value goes straight to CableLengthToNumber, so it must
            // hold a known key.
            if (bushingAntennaCableLengthNot03 && !isPlacedOutsideYes && cabinetBushingYes && injectPositionEnd && rCoaxBushingAntennaCableLengthOption.Visible && rCoaxBushingAntennaCableLengthOption.HasValue)
            {
                return CableLengthToNumber(rCoaxApBushingCableLengthOption.Value) +
                       CableLengthToNumber(rCoaxBushingAntennaCableLengthOption.Value);
            }
            // Antenna placed outside with an end feed. The Lp-to-antenna cable is added to the
            // AP-side length from GetRCoaxAccessLineLengthToLp.
            if (injectPositionEnd && isPlacedOutsideYes && rCoaxLpAntennaCableLengthOption.Visible && rCoaxLpAntennaCableLengthOption.HasValue)
            {
                return CableLengthToNumber(rCoaxLpAntennaCableLengthOption.Value) +
                       GetRCoaxAccessLineLengthToLp(model, cabinetBushingYes, isPlacedOutsideYes);
            }

            // No layout matched. The length 0 makes the minuend 0, so the full base value becomes
            // the segment length.
            return 0;
        }

        /// <summary>
        /// The AP-to-bushing 0.3 checks are read here, because the bushing-to-antenna cable is
        /// hidden whenever the antenna is placed outside.
        /// </summary>
        private double GetRCoaxAccessLineLengthToLp(IGraph model, bool cabinetBushingYes, bool isPlacedOutsideYes)
        {
            // Returns the length on the AP side of the outside run. It is either the direct
            // AP-to-Lp cable, or the AP-to-bushing cable plus the Ssd-to-Lp cable. Every branch
            // requires isPlacedOutsideYes, so a false argument always yields 0.
            var rCoaxApLpCableLengthOption = IwlanStructureHelper.GetRCoaxApLpCableLengthOption(model);
            var rCoaxSsdLpCableLengthOption = IwlanStructureHelper.GetRCoaxSsdLpCableLengthOption(model);
            var rCoaxApBushingCableLengthOption = IwlanStructureHelper.GetRCoaxApBushingCableLengthOption(model);

            var rCoaxApLpCableLength03 = rCoaxApLpCableLengthOption.Visible &&
                                         rCoaxApLpCableLengthOption.HasValue &&
                                         rCoaxApLpCableLengthOption.Value ==
                                         "IwlanConfigurator.CableLength.Length03";
            var rCoaxApLpCableLengthNot03 = rCoaxApLpCableLengthOption.Visible &&
                                            rCoaxApLpCableLengthOption.HasValue &&
                                            rCoaxApLpCableLengthOption.Value !=
                                            "IwlanConfigurator.CableLength.Length03";
            var apBushingCableLength03 = rCoaxApBushingCableLengthOption.Visible &&
                                         rCoaxApBushingCableLengthOption.HasValue &&
                                         rCoaxApBushingCableLengthOption.Value ==
                                         "IwlanConfigurator.CableLength.Length03";
            var apBushingCableLengthNot03 = rCoaxApBushingCableLengthOption.Visible &&
                                            rCoaxApBushingCableLengthOption.HasValue &&
                                            rCoaxApBushingCableLengthOption.Value !=
                                            "IwlanConfigurator.CableLength.Length03";

            // Without a bushing, a longer AP-to-Lp cable is taken at its own length.
            if (!cabinetBushingYes && rCoaxApLpCableLengthNot03 && isPlacedOutsideYes)
            {
                return CableLengthToNumber(rCoaxApLpCableLengthOption.Value);
            }
            // With a bushing, the AP-to-bushing and Ssd-to-Lp cables are summed, but only while
            // the Ssd-to-Lp option is visible and set.
            if (cabinetBushingYes && apBushingCableLengthNot03 && isPlacedOutsideYes && rCoaxSsdLpCableLengthOption.Visible && rCoaxSsdLpCableLengthOption.HasValue)
            {
                return CableLengthToNumber(rCoaxApBushingCableLengthOption.Value) +
                       CableLengthToNumber(rCoaxSsdLpCableLengthOption.Value);
            }
            // Same as above, but the AP-to-bushing cable is 0.3 and contributes 1 here instead.
            // Example: Ssd-to-Lp Length05 gives 6.
            if (cabinetBushingYes && apBushingCableLength03 && isPlacedOutsideYes && rCoaxSsdLpCableLengthOption.Visible && rCoaxSsdLpCableLengthOption.HasValue)
            {
                return 1 + CableLengthToNumber(rCoaxSsdLpCableLengthOption.Value);
            }
            // Without a bushing, a 0.3 AP-to-Lp cable counts as 1, mirroring the 0.3-to-1 rule
            // used at the end-feed branch in the caller.
            if (!cabinetBushingYes && isPlacedOutsideYes && rCoaxApLpCableLength03)
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Centre-feed counterpart of the end-feed branches in GetRCoaxAccessLineLength. It
        /// receives the caller's flags rather than recomputing them, re-reads only the cable
        /// options whose values it adds, and checks its branches in order, returning the first
        /// match.
        /// </summary>
        private double GetRCoaxAccessLineLengthToPs(IGraph model, bool apAntennaCableLengthNot03, bool injectPositionCenter, bool cabinetBushingYes, bool isPlacedOutsideYes, bool apBushingCableLengthNot03, bool apBushingCableLength03, bool apAntennaCableLength03)
        {
            var rCoaxApAntennaCableLengthOption = IwlanStructureHelper.GetRCoaxApAntennaCableLengthOption(model);
            var rCoaxBushingAntennaCableLengthOption = IwlanStructureHelper.GetRCoaxBushingAntennaCableLengthOption(model);
            var rCoaxApBushingCableLengthOption = IwlanStructureHelper.GetRCoaxApBushingCableLengthOption(model);
            var rCoaxLpAntennaCableLengthOption = IwlanStructureHelper.GetRCoaxLpAntennaCableLengthOption(model);

            // Inside, no bushing, and a longer AP-to-antenna cable: that cable alone is the
            // result.
            if (apAntennaCableLengthNot03 && injectPositionCenter && !cabinetBushingYes && !isPlacedOutsideYes)
            {
                return CableLengthToNumber(rCoaxApAntennaCableLengthOption.Value);
            }
            // With a bushing, AP-to-bushing plus bushing-to-antenna. The guarding flag is whatever
            // the caller passed in the sixth position.
            if (apBushingCableLengthNot03 && injectPositionCenter &&
                rCoaxBushingAntennaCableLengthOption.Visible &&
                rCoaxBushingAntennaCableLengthOption.HasValue && cabinetBushingYes)
            {
                return CableLengthToNumber(rCoaxApBushingCableLengthOption.Value) +
                       CableLengthToNumber(rCoaxBushingAntennaCableLengthOption.Value);
            }
            // The 0.3 case of the bushing pair counts as 1. Example: with bushing-to-antenna at
            // Length03, this returns 1 + 0.3 = 1.3.
            if (apBushingCableLength03 && injectPositionCenter &&
                rCoaxBushingAntennaCableLengthOption.Visible &&
                rCoaxBushingAntennaCableLengthOption.HasValue && cabinetBushingYes)
            {
                return 1 + CableLengthToNumber(rCoaxBushingAntennaCableLengthOption.Value);
            }
            // Inside, no bushing, 0.3 AP-to-antenna cable: counted as 1, the same value the
            // end-feed path uses.
            if (injectPositionCenter && !isPlacedOutsideYes && apAntennaCableLength03 && !cabinetBushingYes)
            {
                return 1;
            }
            // Outside with a centre feed. The AP-side length comes from
            // GetRCoaxAccessLineLengthToLp, called with true because isPlacedOutsideYes is already
            // known true here, and the Lp-to-antenna cable is added.
            if (rCoaxLpAntennaCableLengthOption.Visible && rCoaxLpAntennaCableLengthOption.HasValue &&
                isPlacedOutsideYes && injectPositionCenter)
            {
                return GetRCoaxAccessLineLengthToLp(model, cabinetBushingYes, true) +
                       CableLengthToNumber(rCoaxLpAntennaCableLengthOption.Value);
            }

            return 0;
        }

        /// <summary>
        /// Converts the access-line length into the amount subtracted from the base value, using a
        /// factor per inject position and frequency. The length is computed before the null checks,
        /// so an unknown cable key still throws even when this method would return null.
        /// </summary>
        private double? GetRCoaxAccessLineMinuend(IGraph model, UserSelectionConfiguratorOptionalString rCoaxInjectPositionOption, UserSelectionConfiguratorOptionalString frequencyOption)
        {
            var rCoaxAccessLineLength = GetRCoaxAccessLineLength(model);
            if (!rCoaxInjectPositionOption.Visible || !rCoaxInjectPositionOption.HasValue || !frequencyOption.Visible || !frequencyOption.HasValue)
            {
                return null;
            }
            if (rCoaxInjectPositionOption.Value == "IwlanConfigurator.AccessPointSelector.RCoaxInjectPosition.Center" && frequencyOption.Value ==
                    "IwlanConfigurator.Frequency.Frequency50")
            {
                // Centre feed at 5 GHz. Example: a length of 3 gives 9.7692.
                return rCoaxAccessLineLength * 3.2564;
            }
            else if (rCoaxInjectPositionOption.Value ==
                    "IwlanConfigurator.AccessPointSelector.RCoaxInjectPosition.End" && frequencyOption.Value ==
                    "IwlanConfigurator.Frequency.Frequency50")
            {
                // End feed at 5 GHz. Example: a length of 1 gives 3.26716.
                return rCoaxAccessLineLength * 3.26716;
            }

            if (rCoaxInjectPositionOption.Value == "IwlanConfigurator.AccessPointSelector.RCoaxInjectPosition.Center" && frequencyOption.Value ==
                    "IwlanConfigurator.Frequency.Frequency24")
            {
                // Centre feed at 2.4 GHz uses the factor 3.11538.
                return rCoaxAccessLineLength * 3.11538;
            }
            else if (rCoaxInjectPositionOption.Value ==
                     "IwlanConfigurator.AccessPointSelector.RCoaxInjectPosition.End" && frequencyOption.Value ==
                     "IwlanConfigurator.Frequency.Frequency24")
            {
                // A difference below double.Epsilon holds only for an exact or subnormal
                // difference, so this is effectively an equality test. Lengths 17 and 25 get the
                // fixed values 53 and 78, where the factor would give 52.79 and 77.63.
                if (Math.Abs(rCoaxAccessLineLength - 17) < double.Epsilon)
                {
                    return 53;
                }
                else if (Math.Abs(rCoaxAccessLineLength - 25) < double.Epsilon)
                {
                    return 78;
                }
                else
                {
                    // Any other end-feed 2.4 GHz length scales linearly. Example: 2 gives 6.21078.
                    return rCoaxAccessLineLength * 3.10539;
                }
            }

            return null;
        }

        /// <summary>
        /// Base segment length for each of the four inject position and frequency pairs, before the
        /// access line is subtracted. At either position, 2.4 GHz allows a longer base than 5 GHz.
        /// The method returns null under the same conditions as GetRCoaxAccessLineMinuend, so
        /// Execute sees either both values or treats the pair as unknown.
        /// </summary>
        private double? GetSegmentLengthBaseValue(UserSelectionConfiguratorOptionalString rCoaxInjectPositionOption, UserSelectionConfiguratorOptionalString frequencyOption)
        {
            if (!rCoaxInjectPositionOption.Visible || !rCoaxInjectPositionOption.HasValue || !frequencyOption.Visible || !frequencyOption.HasValue)
            {
                return null;
            }

            if (rCoaxInjectPositionOption.Value == "IwlanConfigurator.AccessPointSelector.RCoaxInjectPosition.Center" && frequencyOption.Value ==
                    "IwlanConfigurator.Frequency.Frequency50")
            {
                return 93.3;
            }
            else if (rCoaxInjectPositionOption.Value ==
                    "IwlanConfigurator.AccessPointSelector.RCoaxInjectPosition.End" && frequencyOption.Value ==
                    "IwlanConfigurator.Frequency.Frequency50")
            {
                return 104.228;
            }

            if (rCoaxInjectPositionOption.Value == "IwlanConfigurator.AccessPointSelector.RCoaxInjectPosition.Center" && frequencyOption.Value ==
                    "IwlanConfigurator.Frequency.Frequency24")
            {
                return 169.43;
            }
            else if (rCoaxInjectPositionOption.Value ==
                     "IwlanConfigurator.AccessPointSelector.RCoaxInjectPosition.End" && frequencyOption.Value ==
                     "IwlanConfigurator.Frequency.Frequency24")
            {
                return 187.301;
            }
            // A visible, set pair other than the four listed, such as an unknown frequency key,
            // ends here, and Execute then falls into its early return.
            return null;
        }
    }
}
