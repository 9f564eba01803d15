/*
 * Brings each LOGO8 rack's RackLength property and article number into agreement. OnDeviceSelected
 * pairs each device with its graph, and Then walks every rack of each pair through three cases of
 * RackLength. The value "Auto" selects the shortest possible rack that fits the total module
 * width. A missing or empty value is filled from the rack article's Width. Any other value is read
 * as a millimeter width and used to look up a matching rack article. After all devices are
 * processed, a RackExistsFact and this rule's passed fact are inserted.
 */
using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Calculation;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.Facts;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.S7_LOGO8.Auto
{
    public class MustChangedRackLengthAutoRule : BaseDeviceAutoRule
    {
        public MustChangedRackLengthAutoRule()
        {
            RuleType = "Auto";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device) return;

            // Device and graph are stored together, so Then needs no second lookup.
            WhenResults.Add(new RuleConstraint(new Tuple<Device, ISolutionGraph>(device, deviceGraph), this));
        }
        
        public override void Then()
        {
            base.Then();

            foreach (var whenResultObject in GetWhenResultObjects<Tuple<Device, ISolutionGraph>>())
            {
                var device = whenResultObject.Item1;
                var deviceGraph = whenResultObject.Item2;

                if (device == null)
                    throw new RuleException(this, "Device ist null");

                // A Controller-family DeviceType built from the device's type id keys both the
                // calculation service lookup and the rack article queries below. A missing service
                // aborts with RuleException.
                var deviceType = new DeviceType(device.DeviceTypeId, new DeviceFamily("Controller"));
                var calculationService = CalculationServiceLocator.GetCalculationService(deviceType, ProductService);
                if (calculationService == null)
                    throw new RuleException(this, "calculation service is null.");

                Rack rack;
                foreach (var rackResult in DeviceHelper.GetRacks(deviceGraph, device, false))
                {
                    rack = rackResult;
                    // The as cast turns a non-string value into null, so such a value takes the
                    // second branch, the same as a missing one.
                    if (rack.Properties.GetKeyValue("RackLength") as string == "Auto")
                    {
                        // The total module width is converted to meters as a double before it is
                        // handed to SetToShortestPossibleRack together with the possible modular
                        // racks.
                        var modulesSize = CalculationHelper.CalculateDimensionModulesWidth(device, deviceGraph, ProductService);

                        var possibleModularRacks = RuleHelper.GetPossibleRacksForDeviceType(ProductService, deviceType, false, true);
                        RuleHelper.SetToShortestPossibleRack(rack, possibleModularRacks, modulesSize.ValueWithUnit.AsUnit(Unit.Meter).AsDouble());
                    }
                    else if (string.IsNullOrEmpty(rack.Properties.GetKeyValue("RackLength") as string))
                    {
                        var widthValue = ProductService.GetArticlePropertyValue(rack.Mlfb, "Width");
                        // The width is stored as a millimeter string, the same form the last
                        // branch reads back with ValueWithUnit.Create.
                        rack.Properties.Add("RackLength", widthValue.AsUnit(Unit.MilliMeter).AsString());
                    }
                    else
                    {
                        var rackWidth = rack.Properties.GetKeyValue("RackLength") as string;
                        var rackLength = ValueWithUnit.Create(rackWidth, Unit.MilliMeter);
                        // Searches Rack articles of this device type whose Width property matches
                        // the stored length, with no edition filter. Example: RackLength "72"
                        // builds a 72 mm Width filter. The first match replaces rack.Mlfb only if
                        // it differs; no match leaves the rack unchanged.
                        var mlfb = ProductService.GetArticlesByProperties(deviceType.Name, "Rack",
                            EditionsFilterMode.None, new System.Collections.Generic.Dictionary<string, ValueWithUnit>
                            {
                                {"Width", rackLength}
                            }).FirstOrDefault();
                        if (!string.IsNullOrEmpty(mlfb) && mlfb != rack.Mlfb)
                        {
                            rack.Mlfb = mlfb;
                        }
			        }
                }
            }

            // RackExistsFact is inserted after the loop whatever the racks held, including when no
            // rack was found.
            FactLocator.Insert(new RackExistsFact(), this);
            FactLocator.Insert(new RulePassedFact<MustChangedRackLengthAutoRule>(), this);
        }

        public override bool When()
        {
            // The predicate limits matching devices to DeviceTypeId LOGO8.
            return base.When() && IterateDevices(d => "LOGO8" == d.DeviceTypeId);
        }
    }
}
