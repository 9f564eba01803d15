/*
 * Sets the rack article for each ET200_MP device in the Then phase, using device graphs that
 * OnDeviceSelected queued as device and graph tuples. If the device's "InsertInto19InchCabinet"
 * property parses as true, every rack is set to "6ES7590-1AE80-0AA0". Otherwise each rack is
 * handled by its "RackLength" property: "Auto" picks the shortest rack that fits the calculated
 * module width, an empty value records the current article's width, and any other value selects a
 * rack article of that width. A RulePassedFact is inserted at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.Et200Mp.Auto
{
    public class MustChangedRackLengthAutoRule : BaseDeviceAutoRule
    {
        #region Constructors

        public MustChangedRackLengthAutoRule()
        {
            RuleType = "Auto";
        }

        #endregion

        #region Public Methods

        public override void Then()
        {
            base.Then();
            foreach (var result in GetWhenResultObjects<Tuple<Device, ISolutionGraph>>())
            {
                var device = result.Item1;
                var solutionGraph = result.Item2;
                // The value is read into a variable named externalPowerSupply but comes from
                // "InsertInto19InchCabinet". Values that are not a string become null, and the
                // rack length branch then handles the device.
                var externalPowerSupply = device.Properties.GetKeyValue("InsertInto19InchCabinet") as string;
                var externalPowerSupplyBool = false;
                if (!string.IsNullOrEmpty(externalPowerSupply))
                {
                    // bool.TryParse accepts "True" or "true", ignoring case. Any other text leaves
                    // the flag false.
                    bool.TryParse(externalPowerSupply, out externalPowerSupplyBool);
                }

                if (externalPowerSupplyBool)
                {
                    foreach (var rack in DeviceHelper.GetRacks(solutionGraph, device, false))
                    {
                        if (rack.Mlfb != "6ES7590-1AE80-0AA0")
                        {
                            rack.Mlfb = "6ES7590-1AE80-0AA0";
                        }
                    }

                    // The continue skips the calculation service and the RackLength handling for
                    // this device.
                    continue;
                }

                var relativeDeviceFamily = SolutionFactory.CreateDeviceFamily("IoSystems");
                var relativeDeviceType = SolutionFactory.CreateDeviceType("ET200_MP", relativeDeviceFamily);
                // The calculation service is looked up again for each device. If none is found,
                // the whole Then stops with a RuleException.
                var calculationService = CalculationServiceLocator.GetCalculationService(relativeDeviceType, ProductService);
                if (null == calculationService)
                {
                    throw new RuleException(this, "calculation service is null.");
                }

                var racks = DeviceHelper.GetRacks(solutionGraph, device, false);
                foreach (var rack in racks)
                {
                    // A RackLength that is not a string reads as null and takes the empty branch.
                    var rackLength = rack.Properties.GetKeyValue("RackLength") as string;
                    if (rackLength == "Auto")
                    {
                        // The required width is converted to meters before it is passed to
                        // SetToShortestPossibleRack.
                        var rackRequiredWidth = calculationService.CalculateValueWithUnit("Limits.DeviceDimensionModules.Width", device, solutionGraph);
                        var possibleRacks = RuleHelper.GetPossibleRacksForDeviceType(ProductService, relativeDeviceType, false, true);
                        RuleHelper.SetToShortestPossibleRack(rack, possibleRacks, rackRequiredWidth.AsUnit(Unit.Meter).AsDouble());
                    }
                    else if (string.IsNullOrEmpty(rackLength))
                    {
                        // The width is stored as a millimetre string, the same form the branch
                        // below parses. On a later pass that rack therefore goes to the width
                        // lookup.
                        rack.Properties.Add("RackLength", ProductService.GetArticlePropertyValue(rack.Mlfb, "Width")
                                                                        .AsUnit(Unit.MilliMeter).AsString(null, false));
                    }
                    else
                    {
                        // For example, a "RackLength" of "482" is read as 482 mm and matched
                        // against rack articles of the ET200_MP type, latest editions only.
                        var existingRackLength = ValueWithUnit.Create(rackLength, Unit.MilliMeter, null);
                        var rackMlfb = ProductService.GetArticlesByProperties(relativeDeviceType.Name, "Rack", EditionsFilterMode.LatestOnly,
                                                                              new Dictionary<string, ValueWithUnit>
                                                                              {
                                                                                  { "Width", existingRackLength },
                                                                              }).FirstOrDefault();
                        // If no article has that width, the rack keeps its current article number.
                        if (!string.IsNullOrEmpty(rackMlfb) && rackMlfb != rack.Mlfb)
                        {
                            rack.Mlfb = rackMlfb;
                        }
                    }
                }
            }

            FactLocator.Insert(new RulePassedFact<MustChangedRackLengthAutoRule>(), this);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "ET200_MP" == d.DeviceTypeId);
        }

        #endregion

        #region Protected Methods

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }

            // Null devices are not queued, so Then can read Item1 without a null check.
            WhenResults.Add(new RuleConstraint(new Tuple<Device, ISolutionGraph>(device, deviceGraph), this));
        }

        #endregion
    }
}
