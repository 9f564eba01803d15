/*
 * Completes the racks of network-security devices once NotExistsRackAutoRule has passed. Each rack
 * without a type is given one, and each rack without slots is filled with slots listed by the
 * product service. When checks for the passed fact of NotExistsRackAutoRule and then walks the
 * devices. OnDeviceSelected does the work for each device graph and replaces the device subgraph
 * in the global solution graph. Then only inserts this rule's passed fact.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.NetworkSecurity.Auto
{
    public class SetRackInfoAutoRule : BaseDeviceAutoRule
    {
        public SetRackInfoAutoRule()
        {
            RuleType = RuleTypes.Auto;
        }

        private static string GetRackType(IEnumerable<Rack> racks)
        {
            var rackTypes = new List<string>();
            rackTypes.AddRange(racks.Select(ra => ra.RackType).ToList());

            // If any rack in the list is already Central, the untyped rack becomes Extension,
            // otherwise Central. The list holds the same objects the loop updates, so racks typed
            // [empty, empty] give the first one Central and the second one Extension.
            return rackTypes.Contains(GraphProperties.Rack.RackType.Central) ? GraphProperties.Rack.RackType.Extension : GraphProperties.Rack.RackType.Central;
        }

        #region overrides

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            var device = GetDevice(deviceGraph);
            var racks = deviceGraph.GetRacks(device, false).ToList();

            // siehe NotExistsRackAutoRule
            if (racks.Count < 1)
                return;

            foreach (var rack in racks)
            {
                // ReSharper disable once InvertIf
                if (string.IsNullOrEmpty(rack.RackType))
                {
                    rack.RackType = GetRackType(racks);
                }

                // Racks that already have slots are left alone, so running the rule again does not
                // add slots twice.
                if (deviceGraph.GetSlots(rack).Any())
                    continue;

                SetSlots(solutionGraph, device, rack);
            }

            RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
        }

        private void SetSlots(ISolutionGraph deviceGraph, Device device, Rack rack)
        {
            // The slot types are ordered by their position in the rack, so the slots are added in
            // rack order.
            var types = from type in ProductService.GetSlotTypes(rack.Mlfb, device.DeviceTypeId, rack.RackType)
                        orderby type.SlotPositionInRack
                        select type;

            var slots = from item in types
                        select SolutionFactory.CreateSlot(item);

            foreach (var slot in slots)
            {
                RackHelper.AddSlot(deviceGraph, rack, slot);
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
                return false;

            if (!FactLocator.Resolve<IRulePassedFact<NotExistsRackAutoRule>>(this).Any())
                return false;

            return IterateDevices(d => DeviceTypeIds.NetworkSecurity == d.DeviceTypeId);
        }

        #endregion
    }
}
