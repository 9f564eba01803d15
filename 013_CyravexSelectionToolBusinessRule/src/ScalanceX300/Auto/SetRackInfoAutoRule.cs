/*
 * Types the racks of each ScalanceX300 device and fills empty racks with the slot layout from
 * ProductService. When requires the NotExistsRackAutoRule passed fact. IterateDevices then calls
 * OnDeviceSelected for each matching device, which edits the global graph and replaces the device
 * subgraph.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.ScalanceX300.Auto
{
    public class SetRackInfoAutoRule : BaseDeviceAutoRule
    {
        public SetRackInfoAutoRule() 
        {
            RuleType = "Auto";
        }
        
        /// <summary>
        /// Returns Central only while no rack in the list is typed Central yet; otherwise it
        /// returns Extension.
        /// </summary>
        private static string GetRackType(IEnumerable<Rack> racks)
        {
            if (!racks.Any(ra => ra.RackType == "Central")) 
            {
                return "Central";
            }
            return "Extension";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var graph = FactLocator.ResolveGlobal<ISolutionGraph>();
            var device = GetDevice(deviceGraph);
            var racks = DeviceHelper.GetRacks(deviceGraph, device).ToList();
            if (racks.Count < 1)
            {
                return;
            }

            foreach (var rack in racks)
            {
                if (string.IsNullOrEmpty(rack.RackType))
                {
                    // The list holds the same rack objects being updated, so each call sees
                    // earlier assignments. For example, three untyped racks become Central,
                    // Extension, Extension.
                    rack.RackType = GetRackType(racks);
                }

                var slots = RackHelper.GetSlots(deviceGraph, rack);

                // Racks that already have slots are left alone, so rerunning the rule adds no
                // duplicate slots.
                if (!slots.Any())
                {
                    SetSlots(graph, device, rack);
                }

            }

            RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, graph, FactLocator);
        }

        /// <summary>
        /// The rack type must be set first, because it selects which slot types are returned. The
        /// slots are created in SlotPositionInRack order and added to the graph passed in, which is
        /// the global graph.
        /// </summary>
        private void SetSlots(ISolutionGraph deviceGraph, Device device, Rack rack)
        {
            var structure = ProductService.GetSlotTypes(rack.Mlfb, device.DeviceTypeId, rack.RackType);

            var sortedStructures = structure.OrderBy(item => item.SlotPositionInRack);

            foreach (var stype in sortedStructures.Select(SolutionFactory.CreateSlot))
            {
                RackHelper.AddSlot(deviceGraph, rack, stype);
            }

        }
        
        public override void Then()
        {
            base.Then();
            FactLocator.Insert(new RulePassedFact<SetRackInfoAutoRule>(), this);
            
        }
        
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }
            if (!FactLocator.Resolve<IRulePassedFact<NotExistsRackAutoRule>>(this).Any())
            {
                return false;
            }

            return IterateDevices(d => "ScalanceX300" == d.DeviceTypeId);
        }
    }
}
