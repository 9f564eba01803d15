/*
 * Replaces placeholder racks on SitopPsu8600 devices. OnDeviceSelected wraps every rack whose
 * article is Psu8600-Rack in a WrongRackObject, together with its device and graph. Then gives
 * each of these racks a fixed article, clears its rack type, sets its proposed order quantity to 0
 * and replaces the device subgraph, and finally inserts the passed fact.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.SitopPsu8600.ValueObjects;

namespace Cyravex.SelectionTool.Business.Rules.SitopPsu8600.Auto
{
    public class WrongRackAutoRule : BaseDeviceAutoRule
    {
        public WrongRackAutoRule()
        {
            RuleType = RuleTypes.Auto;
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            if (null == deviceGraph)
                return;

            var device = GetDevice(deviceGraph);
            if (null == device)
                return;
            
            // Only racks that still carry the placeholder article are collected; racks that
            // already have an article are skipped.
            foreach (var placeholderRack in deviceGraph.GetRacks(device, false).Where(rack => rack.Mlfb == "Psu8600-Rack"))
            {
                var wrongRackObject = new WrongRackObject(placeholderRack, device, deviceGraph);
                WhenResults.Add(new RuleConstraint(wrongRackObject, this));
            }
        }

        public override void Then()
        {
            base.Then();

            foreach (var wrongRackObject in GetWhenResultObjects<WrongRackObject>())
            {
                wrongRackObject.Rack.Mlfb = "6ES5710-8MA11";
                wrongRackObject.Rack.RackType = null;
                wrongRackObject.Rack.ProposedOrderQuantity = 0;   // Kaufschrank - zur Sicherheit, dieses Modul benötigt kein Rack

                // The subgraph is replaced once per rack, so a device with two placeholder racks
                // has it rebuilt twice.
                RuleHelper.ReplaceDeviceSubGraph(wrongRackObject.DeviceGraph, wrongRackObject.Device, this, SolutionGraph, FactLocator );
            }

            FactLocator.Insert(new RulePassedFact<WrongRackAutoRule>(), this);
        }

        public override bool When()
        {
            if (!base.When())
                return false;
            return IterateDevices(d => d.DeviceTypeId == "SitopPsu8600");
        }
    }
}
