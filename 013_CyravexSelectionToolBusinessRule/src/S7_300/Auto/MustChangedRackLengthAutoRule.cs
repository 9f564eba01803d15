/*
 * Fits the rack article of each S7_300 device to the RackLength property of the rack.
 * OnDeviceSelected only queues the device and its graph as a tuple, and Then works through that
 * queue. An "Auto" length is computed from the rack contents and the shortest fitting rack is
 * chosen. An empty length is filled from the current article's Width. Any other value is read as
 * millimeters and used to look up a matching active rack article. A passed fact is inserted
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Calculation;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.S7_300.Auto
{
    /// <summary>
    /// Dieses Regel korrigiert die Rack-Länge.
    /// </summary>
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

            // Device and graph are stored together because Then needs both and receives only the
            // stored objects.
            WhenResults.Add(new RuleConstraint(new Tuple<Device, ISolutionGraph>(device, deviceGraph), this));
        }

        /// <inheritdoc />
        public override void Then()
        {
            base.Then();

            foreach (var whenResult in GetWhenResultObjects<Tuple<Device, ISolutionGraph>>())
            {
                Device thenDevice = whenResult.Item1;
                ISolutionGraph thenGraph = whenResult.Item2;
                if (null == thenDevice)
                {
                    throw new RuleException(this, "Device ist null");
                }
                DeviceFamily family = ProductService.GetDeviceFamily(thenDevice.DeviceTypeId);
                // The device type is built from the device's type id and family, and it decides
                // which rack articles are considered or searched.
                DeviceType deviceType = SolutionFactory.CreateDeviceType(thenDevice.DeviceTypeId, family);

                foreach (Rack rack in DeviceHelper.GetRacks(thenGraph, thenDevice, false))
                {
                    if (rack.Properties.GetKeyValue("RackLength") as string == "Auto")
                    {
                        // The width comes back with a unit and is converted to meters as a double,
                        // so a 480 mm width reaches SetToShortestPossibleRack as 0.48.
                        ValueWithUnit width = CalculationHelper.CalculateRackWidth(rack, thenDevice, thenGraph, ProductService);

                        var possibleRacks = RuleHelper.GetPossibleRacksForDeviceType(ProductService, deviceType, false, true);
                        RuleHelper.SetToShortestPossibleRack(rack, possibleRacks, width.AsUnit(Unit.Meter).AsDouble());
                    }
                    else if (string.IsNullOrEmpty(rack.Properties.GetKeyValue("RackLength") as string))
                    {
                        // An empty length is initialized from the Width property of the rack's
                        // current article and stored as a millimeter string; the article itself
                        // stays unchanged.
                        rack.SetProperty("RackLength", ProductService.GetArticlePropertyValue(rack.Mlfb, "Width").AsUnit(Unit.MilliMeter).AsString(), true);
                    }
                    else
                    {

                        // Example: RackLength "530" becomes 530 mm, and the first active rack
                        // article of this device type with that Width is taken. If there is no
                        // match, or the match is the same article, Mlfb is left untouched.
                        var rackLength = ValueWithUnit.Create((rack.Properties.GetKeyValue("RackLength") as string),
                            Unit.MilliMeter);
                        var newMlfb = ProductService.GetArticlesByProperties(deviceType.Name, "Rack",
                                    EditionsFilterMode.Active,
                                    new Dictionary<string, ValueWithUnit> { { "Width", rackLength } })
                                .FirstOrDefault();
                        
                        if (!string.IsNullOrEmpty(newMlfb) && newMlfb != rack.Mlfb)
                        {
                            rack.Mlfb = newMlfb;
                        }
                    }
                }
            }
            FactLocator.Insert(new RulePassedFact<MustChangedRackLengthAutoRule>(), this);
        }

        /// <inheritdoc />
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "S7_300" == d.DeviceTypeId);
        }
	}
}
