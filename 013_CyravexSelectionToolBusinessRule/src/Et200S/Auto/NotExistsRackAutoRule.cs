/*
 * Makes sure every ET200S device has a rack with slots. When selects ET200_S devices,
 * OnDeviceSelected queues each device graph as a when-result, and Then walks those graphs. For a
 * device with no rack, Then creates one with SlotCount slots; for existing racks that have no
 * slots, it adds slots. Any device graph that changed is swapped into the global solution graph
 * through RuleHelper.ReplaceDeviceSubGraph. The two facts are inserted once per Then call, even
 * when no device needed work.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.Facts;

namespace Cyravex.SelectionTool.Business.Rules.ET200S.Auto
{
    /// <summary>
    ///     Checks if rack exists. If no rack exists it will instantiate a new one.
    /// </summary>
    public class NotExistsRackAutoRule : BaseDeviceAutoRule
    {
        private const int SlotCount = 64;

        public NotExistsRackAutoRule()
        {
            RuleType = "Auto";
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "ET200_S" == d.DeviceTypeId);
        }

        public override void Then()
        {
            base.Then();

            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            if (solutionGraph == null)
            {
                // Rack and slot creation go through this global graph, so without it nothing can
                // be built and the rule fails at once.
                throw new System.NullReferenceException("solutionGraph");
            }
            foreach (ISolutionGraph deviceGraph in GetWhenResultObjects<ISolutionGraph>())
            {
                var device = GetDevice(deviceGraph);
                var racks = deviceGraph.GetRacks(device).ToList();

                // No rack for this ET200S. Create a rack with SlotCount new slots.
                if (!racks.Any())
                {
                    CreateNewRack(solutionGraph, device, SlotCount);
                    RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
                    continue;
                }
                var edited = false;
                foreach (Rack rack in racks)
                {
                    // Every rack is visited without stopping at the first change. Several empty
                    // racks on one device therefore all get slots before a single replace.
                    if (CreateSlots(solutionGraph, rack))
                    {
                        edited = true;
                    }
                }
                if (edited)
                {
                    RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
                }
            }

            FactLocator.Insert(new RackExistsFact(), this);
            FactLocator.Insert(new RulePassedFact<NotExistsRackAutoRule>(), this);
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            WhenResults.Add(new RuleConstraint(deviceGraph, this));
        }

        private Rack CreateNewRack(
            ISolutionGraph solutionGraph,
            Device device, int slotCount)
        {
            var rack = solutionGraph.CreateRack(device, "6ES5710-8MA11");
            rack.ProposedOrderQuantity = 0;
            rack.Properties.Add("RackLength", "Auto");
            CreateSlots(solutionGraph, rack);
            return rack;
        }

        private bool CreateSlots(ISolutionGraph solutionGraph, Rack rack)
        {
            // A rack that already has any slot is left alone, so a repeated call on the same rack
            // does nothing and returns false.
            if (solutionGraph.GetSlots(rack).Any())
            {
                return false;
            }
            var slotNames = Cyravex.Business.SelectionTool.Specific.IoSystems.S.Helper.CreateSlotNames(SlotCount);
            return solutionGraph.CreateSlots(rack, slotNames).Any();
        }
    }
}
