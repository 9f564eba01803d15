using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;

namespace Cyravex.SelectionTool.Business.Rules.SentronPac.Auto
{
    /// <summary>
    /// Backwards compatibility: if module isn't connected with a slot, all slots for module will be created.
    /// </summary>
    public class SetSlotsToModulesAutoRule : Base.BaseDeviceAutoRule
    {
        /// <summary>
        /// Applies only to "SentronPac" devices.
        /// </summary>
        public override bool When()
        {
            return base.When() && this.IterateDevices(d => "SentronPac" == d.DeviceTypeId);
        }

        /// <summary>
        /// Is called after When checked to be true for each when element. The solution is modified here
        /// </summary>
        /// <param name="deviceGraph">the device</param>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            var device = this.GetDevice(deviceGraph);
            var modules = deviceGraph.GetModules(device, false);
            var changed = false;
            foreach (var module in modules)
            {
                // Modules that already have outgoing slots are left alone, so running this again
                // adds no duplicates.
                if (!deviceGraph.GetSlotsOutgoing(module).Any())
                {
                    //if no slot is connected, generate all slots and connect them with the module
                    var slotTypes = ProductService.GetSlotTypes(module.Mlfb, device.DeviceTypeId, null).OrderBy(st => st.SlotPositionInRack);
                    foreach (var newSlot in slotTypes.Select(SolutionFactory.CreateSlot))
                    {
                        solutionGraph.AddSlot(module, newSlot);
                        changed = true;
                    }
                }
            }

            // The subgraph is replaced only when a slot was actually added.
            if (changed)
            {
                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, this.FactLocator);
            }
        }

        /// <summary>
        /// Actions that have to be done after When and Then are processed. Like inventing new facts, etc.
        /// </summary>
        public override void Then()
        {
            base.Then();
            // Inserted whether or not any slot was created, so the completion rule can see that
            // this rule ran.
            FactLocator.Insert(new RulePassedFact<SetSlotsToModulesAutoRule>(), this);
        }
    }
}
