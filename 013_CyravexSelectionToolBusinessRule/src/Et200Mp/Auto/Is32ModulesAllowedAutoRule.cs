/*
 * For each ET200_MP device, adds or removes a slot named "32" on the device's first rack,
 * depending on whether the rack's slot "0" holds a module. When runs only once a rack-exists fact
 * is present, and it collects a (device graph, device) pair for each matching device. Then removes
 * slot "32" when slot "0" is occupied, and moves that slot's articles onto the device first. When
 * slot "0" is empty and the rack has more than 16 slots, Then adds slot "32" instead. Each change
 * is made in the global solution graph and copied back through ReplaceDeviceSubGraph.
 */
using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.Facts;

namespace Cyravex.SelectionTool.Business.Rules.Et200Mp.Auto
{
    public class Is32ModulesAllowedAutoRule : BaseDeviceAutoRule
    {
        public Is32ModulesAllowedAutoRule()
        {
            RuleType = "Auto";
        }

        /// <summary>
        /// Devices that GetDevice cannot resolve are skipped. The array order, graph first and
        /// device second, is the layout Then checks for.
        /// </summary>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (device == null)
            {
                return;
            }
            WhenResults.Add(new RuleConstraint(new object[]{deviceGraph, device}, this));
        }

        private void SlotCount32Allowed(ISolutionGraph deviceGraph, Device device, Rack rack)
        {
            if (deviceGraph == null || device == null || rack == null)
            {
                return;
            }
            // If a slot "32" already exists, nothing is added, so running the rule again does not
            // create a duplicate.
            if (RackHelper.GetSlots(deviceGraph, rack, slot => slot.Name == "32").Any())
            {
                return;
            }
            // The slot is named "32" but placed at rack position 33. The same 33 is passed to
            // AddSlot.
            var slot = new Slot{Name = "32", SlotPositionInRack = 33};
            // The slot is added to the global graph, not to deviceGraph. ReplaceDeviceSubGraph
            // then updates the device's subgraph from it.
            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            RackHelper.AddSlot(solutionGraph, rack, 33, slot);
            RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
        }

        private void SlotCount32NotAllowed(ISolutionGraph deviceGraph, Device device, Rack rack)
        {
            var deviceSlots = RackHelper.GetSlots(deviceGraph, rack, slot => slot.Name == "32").ToList();
            if (deviceSlots.Any() == false)
            {
                return;
            }
            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            // Each article in the first slot "32" is unplugged and plugged directly onto the
            // device before that slot is removed.
            var modules = SlotHelper.GetArticles(deviceGraph, deviceSlots.First(), false, false);
            if (modules != null)
            {
                foreach(var articleInSlot in modules)
                {
                    solutionGraph.UnPlug(articleInSlot);
                    solutionGraph.Plug(device, articleInSlot);
                }
            }
            // Only the first matching slot is removed, located by its rack position.
            RackHelper.RemoveSlot(solutionGraph, rack, deviceSlots.First().SlotPositionInRack);
            RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
        }

        public override void Then()
        {
            base.Then();
            foreach (var typedObject in GetWhenResultObjects<object[]>())
            {
                // Only two-element arrays, as built by OnDeviceSelected, are processed.
                if (typedObject.Length != 2)
                {
                    continue;
                }
                var deviceGraph = typedObject[0] as ISolutionGraph;
                var device = typedObject[1] as Device;
                if (deviceGraph == null || device == null)
                {
                    continue;
                }
                var rack = DeviceHelper.GetRacks(deviceGraph, device, false).FirstOrDefault();
                if (rack == null)
                {
                    continue;
                }
                var slotZero = RackHelper.GetSlot(deviceGraph, rack, slot => slot.Name == "0");
                if (slotZero == null)
                {
                    continue;
                }
                // The outcome depends on slot "0" and the slot count. If slot "0" is occupied,
                // slot "32" is removed. If it is empty and the rack has 17 slots, slot "32" is
                // added. If it is empty and the rack has 16 slots, nothing changes.
                var slotIm = deviceGraph.GetModule(slotZero);
                if (slotIm != null)
                {
                    SlotCount32NotAllowed(deviceGraph, device, rack);
                }
                else if (deviceGraph.GetSlots(rack).Count() > 16)
                {
                    SlotCount32Allowed(deviceGraph, device, rack);
                }
            }
            // The fact is inserted even when no device changed. AllAutoRulesCompletedRule waits
            // for it.
            FactLocator.Insert(new RulePassedFact<Is32ModulesAllowedAutoRule>(), this);
        }

        public override bool When()
        {
            if(base.When() == false)
            {
                return false;
            }
            // This requires the RackExistsFact that NotExistsRackAutoRule inserts, so this rule
            // runs after that one.
            if (FactLocator.Resolve<IRackExistsFact>(this).Any() == false)
            {
                return false;
            }
            return IterateDevices(d=>"ET200_MP" == d.DeviceTypeId);
        }
    }
}
