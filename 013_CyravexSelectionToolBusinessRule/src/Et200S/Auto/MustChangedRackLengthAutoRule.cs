/*
 * Brings the rack article of each ET200_S device into line with its configured length.
 * OnDeviceSelected queues a tuple of the device and its device graph. Then first checks whether
 * the device goes into a 19-inch cabinet, which forces one fixed rack article. Otherwise it
 * handles each rack by its RackLength property: "Auto" picks the shortest fitting rack for the
 * calculated width, an empty value stores the current article's width, and any other value looks
 * up a rack with that width. Racks are changed in place in the queued graph.
 */
using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Calculation;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.ET200S.Auto
{
    public class MustChangedRackLengthAutoRule : BaseDeviceAutoRule
    {
        public MustChangedRackLengthAutoRule()
        {
            RuleType = "Auto";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            Device device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }
            WhenResults.Add(new RuleConstraint(new Tuple<Device, ISolutionGraph>(device, deviceGraph), this));
        }

        public override void Then()
        {
            base.Then();
            foreach (Tuple<Device, ISolutionGraph> devices in GetWhenResultObjects<Tuple<Device, ISolutionGraph>>())
            {
                var device = devices.Item1;
                var solutionGraph = devices.Item2;

                if (device == null)
                {
                    // A null device aborts the whole of Then with a RuleException instead of
                    // skipping that entry.
                    throw new RuleException(this, "Device ist null");
                }

                var insertInto19InchCabinetValue = device.Properties.GetKeyValue("InsertInto19InchCabinet") as string;
                bool insertInto19InchCabinet = false;
                if (!string.IsNullOrEmpty(insertInto19InchCabinetValue))
                {
                    // A value that does not parse as a boolean leaves the flag false, so the
                    // length handling below applies.
                    bool.TryParse(insertInto19InchCabinetValue, out insertInto19InchCabinet);
                }

                if (insertInto19InchCabinet)
                {
                    foreach (Rack rack in DeviceHelper.GetRacks(solutionGraph, device, false))
                    {
                        // Every rack of such a device gets this fixed article number, and continue
                        // skips the length handling for that device.
                        if (rack.Mlfb != "6ES5710-8MA11")
                        {
                            rack.Mlfb = "6ES5710-8MA11";
                        }
                    }
                    continue;
                }


                var deviceFamily = ProductService.GetDeviceFamily(device.DeviceTypeId);
                var deviceType = SolutionFactory.CreateDeviceType(device.DeviceTypeId, deviceFamily);

                foreach (Rack rack in DeviceHelper.GetRacks(solutionGraph, device, false))
                {
                    var rackLength = rack.Properties.GetKeyValue("RackLength") as string;
                    if (rackLength == "Auto")
                    {
                        // The calculated width is converted to metres before the shortest possible
                        // rack for the device type is chosen.
                        ValueWithUnit calculatedRackWidth = CalculationHelper.CalculateRackWidth(rack, device, solutionGraph, ProductService);
                        var possibleRacksForDeviceType = RuleHelper.GetPossibleRacksForDeviceType(ProductService, deviceType, false, true);
                        RuleHelper.SetToShortestPossibleRack(rack, possibleRacksForDeviceType, calculatedRackWidth.AsUnit(Unit.Meter).AsDouble());
                    }
                    else if (string.IsNullOrEmpty(rackLength))
                    {
                        // Stores the current article's Width in millimetres, so a later pass reads
                        // it as an explicit length.
                        rack.Properties.Add("RackLength", ProductService.GetArticlePropertyValue(rack.Mlfb, "Width").AsUnit(Unit.MilliMeter).AsString());
                    }
                    else
                    {
                        // Any other value is read as a width in millimetres; the first rack
                        // article with exactly that Width is taken, and the Mlfb changes only if
                        // one is found and it differs.
                        ValueWithUnit rackLengthValue = ValueWithUnit.Create(rackLength, Unit.MilliMeter);
                        string newMlfb = ProductService.GetArticlesByProperties(deviceType.Name, "Rack", EditionsFilterMode.FilterAllCheckedOut, new System.Collections.Generic.Dictionary<string, ValueWithUnit>() { { "Width", rackLengthValue } }).FirstOrDefault();
                        if (!String.IsNullOrEmpty(newMlfb) && newMlfb != rack.Mlfb)
                        {
                            rack.Mlfb = newMlfb;
                        }
                    }
                }
            }
            // Inserted after every device has been handled, including those in a cabinet.
            FactLocator.Insert(new RulePassedFact<MustChangedRackLengthAutoRule>(), this);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }
            return IterateDevices(d => "ET200_S" == d.DeviceTypeId);
        }
    }
}
