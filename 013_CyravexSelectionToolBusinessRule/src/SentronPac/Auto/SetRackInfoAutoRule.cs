using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;

namespace Cyravex.SelectionTool.Business.Rules.SentronPac.Auto
{
    public class SetRackInfoAutoRule : Base.BaseDeviceAutoRule
    {
        public SetRackInfoAutoRule()
        {
            RuleType = "Auto";
        }

        /// <summary>
        /// Is called after When checked to be true for each when element. The solution is modified here
        /// </summary>
        /// <param name="deviceGraph">the device</param>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            var device = this.GetDevice(deviceGraph);
            var racks = deviceGraph.GetRacks(device, false).ToList();
            // A device without racks is left unchanged and its subgraph is not replaced.
            if (racks.Count >= 1)
            {
                foreach (var rack in racks)
                {
                    if (string.IsNullOrEmpty(rack.RackType))
                    {
                        //if not specified, set default rack type: either we
                        //have no central rack yet => Central, otherwise Extension
                        rack.RackType = racks.Count(ra => ra.RackType == "Central") < 1 ?
                                            "Central" :
                                            "Extension";
                    }
                    // The type must be set before this point, because the slot lookup depends on
                    // the rack type.
                    if (!deviceGraph.GetSlots(rack).Any())
                    {
                        //no slots - add it
                        SetSlots(solutionGraph, device, rack);
                    }
                }
                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, this.FactLocator);
            }
        }

        /// <summary>
        /// Creates the slots defined for the rack's article number, device type and rack type.
        /// </summary>
        private void SetSlots(ISolutionGraph deviceGraph, Device device, Rack rack)
        {
            IEnumerable<SlotType> slots = ProductService.GetSlotTypes(rack.Mlfb, device.DeviceTypeId, rack.RackType);
            // When no slot types are defined, the rack stays without slots.
            if (slots == null || !slots.Any())
            {
                return;
            }
            // Slots are added in ascending SlotPositionInRack order.
            foreach (var newSlot in slots.OrderBy(item => item.SlotPositionInRack).Select(SolutionFactory.CreateSlot))
            {
                deviceGraph.AddSlot(rack, newSlot);
            }
        }

        public override bool When()
        {
            return base.When() && this.IterateDevices(d => "SentronPac" == d.DeviceTypeId);
        }

        /// <summary>
        /// Actions that have to be done after When and Then are processed. Like inventing new facts, etc.
        /// </summary>
        public override void Then()
        {
            base.Then();
            FactLocator.Insert(new RulePassedFact<SetRackInfoAutoRule>(), this);
        }
    }
}
