/*
 * Moves brake control modules into newly inserted slots for ET200_S devices. When() passes only if
 * a rack-exists fact resolves for this rule and IterateDevices succeeds for ET200_S devices.
 * OnDeviceSelected records each device together with its graph as a when result. Then() replays
 * those pairs: for every named brake control slot it inserts a fresh slot in the globally resolved
 * solution graph and replugs the module there. After all pairs are handled, Then() inserts a
 * passed fact so that later rules can see this rule ran.
 */
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.Facts;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.ET200S.Auto
{
    public class BrakeControlNewSlotAutoRule : BaseDeviceAutoRule
    {
        public BrakeControlNewSlotAutoRule()
        {
            RuleType = "Auto";
        }

        /// <summary>
        /// Inserts an empty slot into the rack that holds psSlot, using psSlot's position in that
        /// rack as the insertion point, and returns the new slot.
        /// </summary>
        private Slot CreateSlot(Slot psSlot, ISolutionGraph solutionGraph)
        {
            var rack = solutionGraph.GetRack(psSlot);
            var slot = new Slot();
            solutionGraph.InsertSlot(rack, psSlot.SlotPositionInRack, slot, false);
            return slot;
        }

        /// <summary>
        /// Rule behaviour when solution is selected
        /// </summary>
        /// <param name="deviceGraph">instance of solution</param>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
                return;

            // Then() expects exactly this two-element shape of graph then device, and skips any
            // result with another length or other element types.
            WhenResults.Add(new RuleConstraint(new object[] { deviceGraph, device }, this));
        }

        /// <summary>
        /// Rule action
        /// </summary>
        public override void Then()
        {
            base.Then();
            var selectedGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            var objects = GetWhenResultObjects<object[]>();

            foreach (var wr in objects)
            {
                if (wr.Length != 2)
                    continue;

                var graph = wr[0] as ISolutionGraph;
                var device = wr[1] as Device;
                if (null == graph || null == device)
                    continue;

                // changed guards the subgraph replacement, so a device with no named brake control
                // slot leaves its subgraph untouched.
                bool changed = false;
                var psModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "BrakeControl", graph, ProductService).ToList();

                foreach (var psModule in psModules)
                {
                    var psSlot = graph.GetSlot(psModule);
                    if (string.IsNullOrEmpty(psSlot.Name))
                        continue;
                    var newSlot = CreateSlot(psSlot, selectedGraph);
                    selectedGraph.RePlug(newSlot, psModule);
                    changed = true;
                }
                if (changed)
                    RuleHelper.ReplaceDeviceSubGraph(graph, device, this, selectedGraph, FactLocator);
            }

            FactLocator.Insert(new RulePassedFact<BrakeControlNewSlotAutoRule>(), this);
        }

        /// <summary>
        /// Rule condition
        /// </summary>
        /// <returns>true, if rule condition is fulfilled</returns>
        public override bool When()
        {
            if (!base.When())
                return false;

            if (!FactLocator.Resolve<IRackExistsFact>(this).Any())
                return false;

            return IterateDevices(d => "ET200_S" == d.DeviceTypeId);
        }
    }
}
