/*
 * Ensures every LOGO8 device has a rack. OnDeviceSelected queues each matching device graph. Then
 * creates a central rack with article "6ES5710-8MA11" in the global solution graph for any queued
 * device whose graph shows no racks. It fills that rack with the slot types the product service
 * lists, then replaces the device's subgraph in the global graph. RackExistsFact and a passed fact
 * for this rule are inserted after the loop, whether or not any rack was created.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.Facts;

namespace Cyravex.SelectionTool.Business.Rules.S7_LOGO8.Auto
{
    public class NotExistsRackAutoRule : BaseDeviceAutoRule
    {
        public const int DefaultLogoSlotQuantity = 12;

        public NotExistsRackAutoRule()
        {
            RuleType = "Auto";
        }

        private static Rack CreateNewRack(ISolutionGraph solutionGraph, Device device)
        {
            var rack = solutionGraph.CreateRack(device, "6ES5710-8MA11");
            rack.ProposedOrderQuantity = 0;
            rack.RackType = "Central";
            rack.Properties.Add("RackLength", "Auto");

            return rack;
        }

        private bool CreateSlots(ISolutionGraph solutionGraph, string deviceTypeId, Rack rack)
        {
            // Slot types are sorted by position so slots are added to the rack in order.
            var slotTypes = ProductService.GetSlotTypes(rack.Mlfb, deviceTypeId, rack.RackType).OrderBy(item => item.SlotPositionInRack);

            var createSlot = false;
            
            foreach (var slotType in slotTypes)
            {
                var newSlot = SolutionFactory.CreateSlot(slotType);
                RackHelper.AddSlot(solutionGraph, rack, newSlot);                
                createSlot = true;
            }
            // Returns false when the product service lists no slot types, leaving the rack with no
            // slots.
            return createSlot;
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            WhenResults.Add(new RuleConstraint(deviceGraph, this));
        }

        public override void Then()
        {
            base.Then();
            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();

            // There must be a global solution graph, because new racks are created in it rather
            // than in the per-device graph.
            if (null == solutionGraph)
                throw new System.NullReferenceException(nameof(solutionGraph));

            foreach (var whenResultsObject in GetWhenResultObjects<ISolutionGraph>())
            {
                var device = GetDevice(whenResultsObject);
                // Racks are read from the per-device graph that OnDeviceSelected queued.
                var deviceRacks = whenResultsObject.GetRacks(device);
                                
                if (!deviceRacks.ToList().Any())
                { 
                    var rack = CreateNewRack(solutionGraph, device);                    
                    CreateSlots(solutionGraph, device.DeviceTypeId, rack);
                    RuleHelper.ReplaceDeviceSubGraph(whenResultsObject, device, this, solutionGraph, FactLocator);
                }
            }
            
            // These facts are inserted once per Then call, after all queued devices are processed.
            FactLocator.Insert(new RackExistsFact(), this);
            FactLocator.Insert(new Cyravex.Rule.Fact.RulePassedFact<NotExistsRackAutoRule>(), this);
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "LOGO8" == d.DeviceTypeId);
        }
    }
}
