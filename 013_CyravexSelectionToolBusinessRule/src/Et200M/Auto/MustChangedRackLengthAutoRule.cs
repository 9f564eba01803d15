/*
 * Adjusts the rack article numbers of each ET200_M device once five preceding auto rules have
 * passed. For devices marked for a 19-inch cabinet every rack is forced to one of two fixed
 * article numbers, chosen by the active backplane bus. Otherwise each rack's RackLength property
 * decides: "Auto" picks the shortest possible rack for the calculated module width, an empty value
 * is filled from the current article's width, and any other length selects the candidate rack
 * whose width matches exactly. The rule-passed fact is inserted at the end of every run.
 */
using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.Et200M.Auto
{
    /// <summary>
    /// Das Racks müssen neu gesetzt werden, da es angepasst werden muss, weil das Device in 19 Zoll Schränke ab 150mm gesetzt werden
    /// kann. Die Liste der möglichen Racks richtet sich zusätzlich noch danach, ob der aktive Rückwandbus verbaut werden soll.
    /// </summary>
    public class MustChangedRackLengthAutoRule
        : BaseDeviceAutoRule
    {
        #region Constructors and Destructors

        public MustChangedRackLengthAutoRule()
        {
            RuleType = "Auto";
        }

        #endregion

        #region Protected Members
        /// <summary>
        /// Devices that cannot be resolved are skipped; the device is stored with its graph in a
        /// tuple so Then need not look it up again.
        /// </summary>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }

            WhenResults.Add(new RuleConstraint(new Tuple<Device, ISolutionGraph>(device, deviceGraph), this));
        }
        #endregion Protected Members

        #region Public Members

        public override void Then()
        {
            base.Then();

            foreach (var whenResult in GetWhenResultObjects<Tuple<Device, ISolutionGraph>>())
            {
                var device = whenResult.Item1;
                var deviceGraph = whenResult.Item2;

                if (device == null)
                {
                    throw new RuleException(this, "Device ist null");
                }

                // sobald "InsertInto19InchCabinet" von false auf anders geändert wird, wird die Rule hier gestartet
                // und das Property evtl. korrigiert.

                // Wenn in einem 19 Zoll Schrank, dann sollen alle Racks den kleinsten Platz belegen
                // entweder der 6ES7390-1AE80-0AA0 bzw. bei aktivem Bus, dann der 6ES7195-1GA00-0XA0
                var device19InchStr = device.Properties.GetKeyValue("InsertInto19InchCabinet") as string;
                // bool.TryParse ignores case, so "true" and "True" both count; missing or
                // unparsable values stay false.
                var device19Inch = false;
                if (!string.IsNullOrEmpty(device19InchStr))
                {
                    bool.TryParse(device19InchStr, out device19Inch);
                }

                // The backplane flag chooses the rack articles in the 19-inch branch and filters
                // the candidate racks in both length branches below.
                var activeBackplaneStr = device.GetProperty("ActiveBackplaneBus") as string;
                var activeBackplaneBus = false;
                if (!string.IsNullOrEmpty(activeBackplaneStr))
                {
                    bool.TryParse(activeBackplaneStr, out activeBackplaneBus);
                }

                // Wenn es ein 19 Zoll Schrank ist, dann müssen wir auf eine kleinen Breite der ET200M setzen.
                if (device19Inch)
                {
                    // Every rack gets the fixed article for the chosen variant; RackLength is
                    // neither read nor updated here, and the continue skips the length logic
                    // below.
                    foreach (Rack rack in DeviceHelper.GetRacks(deviceGraph, device))
                    {
                        if (activeBackplaneBus)
                        {
                            if (rack.Mlfb != "6ES7195-1GA00-0XA0")
                            {
                                rack.Mlfb = "6ES7195-1GA00-0XA0";
                            }
                        }
                        else
                        {
                            if (rack.Mlfb != "6ES7390-1AE80-0AA0")
                            {
                                rack.Mlfb = "6ES7390-1AE80-0AA0";
                            }
                        }
                    }
                    continue;
                }

                // The device type built here is the key for both the calculation service and the
                // candidate rack list.
                var deviceFamily = ProductService.GetDeviceFamily(device.DeviceTypeId);
                var deviceType = SolutionFactory.CreateDeviceType(device.DeviceTypeId, deviceFamily);

                foreach (Rack rack in DeviceHelper.GetRacks(deviceGraph, device))
                {
                    var rackLengthPropertyStr = rack.Properties.GetKeyValue("RackLength") as string;

                    // der fachlich wert "auto"
                    if (rackLengthPropertyStr == "Auto")
                    {
                        // Only the "Auto" case needs the width calculation, so the service is
                        // looked up per rack inside this branch; a missing service aborts the
                        // whole rule.
                        var calculationService = this.CalculationServiceLocator.GetCalculationService(deviceType, ProductService);
                        if (calculationService == null)
                        {
                            throw new RuleException(this, "calculation service is null.");
                        }

                        ISolutionGraph solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
                        // The width is calculated against the global solution graph, not the
                        // device graph, and is converted to meters below to compare with the rack
                        // widths.
                        var deviceDimensionWidth = calculationService.CalculateValueWithUnit("Limits.DeviceDimensionModules.Width",
                                                                                             device,
                                                                                             solutionGraph);

                        var possibleRacks = RuleHelper.GetPossibleRacksForDeviceType(ProductService, deviceType, activeBackplaneBus, true);

                        // und setz die Racks auf die kleinste Breite, abhaengig vom aktiven Rückwandbus.
                        RuleHelper.SetToShortestPossibleRack(rack, possibleRacks, deviceDimensionWidth.AsUnit(Unit.Meter).AsDouble());
                    }
                    else
                    {
                        var rackLengthProperty = rack.Properties.GetKeyValue("RackLength") as string;
                        if (string.IsNullOrEmpty(rackLengthProperty))
                        {
                            // noch keine Länge gesetzt: Breite des Artikels übernehmen
                            rack.Properties.Add("RackLength", ProductService.GetArticlePropertyValue(rack.Mlfb, "Width").AsUnit(Unit.MilliMeter).AsString());
                        }
                        else
                        {
                            // passendes Rack zur gesetzten Länge suchen
                            var parsedValue = ValueWithUnit.Create(rack.Properties.GetKeyValue("RackLength") as string, Unit.MilliMeter);
                            var helper     = RuleHelper.GetPossibleRacksForDeviceType(ProductService, deviceType, activeBackplaneBus, false);
                            // A tolerance of double.Epsilon amounts to exact equality; when
                            // nothing matches, the IsNullOrEmpty check below sees no Key and the
                            // rack keeps its article.
                            var firstRack  = helper.FirstOrDefault(ra=>Math.Abs(ra.Value - parsedValue.AsUnit(Unit.Meter).AsDouble()) < double.Epsilon);
                            if (!string.IsNullOrEmpty(firstRack.Key) && firstRack.Key != rack.Mlfb)
                            {
                                rack.Mlfb = firstRack.Key;
                            }
                        }
                    }
                }
            }

            // Inserted after every run, including runs where all devices took the 19-inch branch.
            FactLocator.Insert(new RulePassedFact<MustChangedRackLengthAutoRule>(), this);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            // All five listed rules must have passed; any one missing blocks this rule for every
            // device.
            if (!FactLocator.Resolve<IRulePassedFact<CableCellForDi326ExAutoRule>>(this).Any() ||
                !FactLocator.Resolve<IRulePassedFact<RedundantPowerSupplyModuleAutoRule>>(this).Any() ||
                !FactLocator.Resolve<IRulePassedFact<SeparatorModuleAutoRule>>(this).Any() ||
                !FactLocator.Resolve<IRulePassedFact<SetArticlePropertiesAutoRule>>(this).Any() ||
                !FactLocator.Resolve<IRulePassedFact<SetDevicePropertiesAutoRule>>(this).Any())
            {
                return false;
            }

            return IterateDevices(d => d.DeviceTypeId == "ET200_M");
        }

        #endregion
    }
}
