/*
 * Removes nameless slots from the first rack of each ET200_S device, but only once an
 * IRackExistsFact is present. OnDeviceSelected queues a two-element array holding the device graph
 * and the device. Then walks the nameless slots of that rack in the device graph and removes them
 * from the global solution graph: empty slots go at once, and slots holding a module outside four
 * article groups go together with their module. The device subgraph is replaced only if something
 * was removed.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.Facts;

namespace Cyravex.SelectionTool.Business.Rules.ET200S.Auto
{
    public class DeleteNamelessSlotsAutoRule : BaseDeviceAutoRule
    {
        public DeleteNamelessSlotsAutoRule()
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
            WhenResults.Add(new RuleConstraint(new object[] { deviceGraph, device }, this));
        }

        public override void Then()
        {
            base.Then();

            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            foreach (object[] whenResultObjects in GetWhenResultObjects<object[]>())
            {
                if (whenResultObjects.Length == 2)
                {
                    var deviceGraph = whenResultObjects[0] as ISolutionGraph;
                    var device = whenResultObjects[1] as Device;
                    if (null != deviceGraph && null != device)
                    {
                        bool anySlotRemoved = false;
                        // Find rack.
                        Rack rack = DeviceHelper.GetRacks(deviceGraph, device, false).FirstOrDefault();
                        if (null != rack)
                        {
                            // ToList takes a snapshot of the nameless slots first, because the
                            // loop removes slots from the rack it is reading.
                            foreach (Slot slot in RackHelper.GetSlots(deviceGraph, rack).Where(slot => string.IsNullOrEmpty(slot.Name)).ToList())
                            {
                                Module module = SlotHelper.GetModule(deviceGraph, slot);
                                if (null == module)
                                {
                                    RackHelper.RemoveSlot(solutionGraph, rack, slot);
                                    anySlotRemoved = true;
                                }
                                else if (!ProductService.IsMemberOfArticleGroup(module.Mlfb, "BrakeControl")
                                    && !ProductService.IsMemberOfArticleGroup(module.Mlfb, "DistanceModule")
                                    && !ProductService.IsMemberOfArticleGroup(module.Mlfb, "MotorStarter") && !ProductService.IsMemberOfArticleGroup(module.Mlfb, "DpMasterInterface"))
                                {
                                    // Modules in the BrakeControl, DistanceModule, MotorStarter or
                                    // DpMasterInterface groups keep their nameless slot; any other
                                    // module is removed from the graph before its slot.
                                    solutionGraph.Remove(module);
                                    RackHelper.RemoveSlot(solutionGraph, rack, slot);
                                    anySlotRemoved = true;
                                }
                            }

                            // An unchanged device is not replaced, so a rack with no nameless
                            // slots leaves the graph untouched.
                            if (anySlotRemoved)
                            {
                                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
                            }
                        }
                    }
                }
            }

            // Recorded whether or not anything was removed, and also when the device had no rack.
            FactLocator.Insert(new RulePassedFact<DeleteNamelessSlotsAutoRule>(), this);
        }

        public override bool When()
        {
            if (!base.When()) return false;

            // Without any IRackExistsFact the rule does not fire at all.
            if (!FactLocator.Resolve<IRackExistsFact>(this).Any())
                return false;

            return IterateDevices(d => "ET200_S" == d.DeviceTypeId);
        }
    }
}
