/*
 * Makes sure every ET200_MP device has a rack with slots. A device without racks gets a new rack,
 * with a fixed article number and "RackLength" set to "Auto", filled with SlotCount named slots.
 * Existing racks that have no slots get slots created. The work is done in the global solution
 * graph, and the device subgraph is replaced only when something was created. Then always inserts
 * RackExistsFact, which Is32ModulesAllowedAutoRule depends on, plus its own passed fact.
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
    public class NotExistsRackAutoRule : BaseDeviceAutoRule
    {
        /// <summary>
        /// This is the number of names requested from CreateSlotNames for each rack that gets slots
        /// here.
        /// </summary>
        private const int SlotCount = 33;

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
            return IterateDevices(d=>"ET200_MP" == d.DeviceTypeId);
        }

        public override void Then()
        {
            base.Then();
            // Then cannot run without the global graph, so it throws instead of skipping.
            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            if (solutionGraph == null)
            {
                throw new NullReferenceException("solutionGraph");
            }
            foreach (var deviceGraph in GetWhenResultObjects<ISolutionGraph>())
            {
                // Each constraint holds only the device graph, so the device is resolved again
                // here.
                var device = GetDevice(deviceGraph);
                var racks = deviceGraph.GetRacks(device).ToList();
                if (racks.Any() == false)
                {
                    // The returned rack is not used. It already exists in solutionGraph, which the
                    // following replace copies from.
                    CreateNewRack(solutionGraph, device, SlotCount);

                    RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
                }
                else
                {
                    // The subgraph is replaced at most once per device, after all of its racks
                    // have been handled.
                    var changed = false;
                    foreach (var rack in racks)
                    {
                        if (CreateSlots(solutionGraph, rack))
                        {
                            changed = true;
                        }
                    }
                    if (changed)
                    {
                        RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
                    }
                }
            }
            // Both facts are inserted even if no device needed a rack or slots.
            FactLocator.Insert(new RackExistsFact(), this);
            FactLocator.Insert(new RulePassedFact<NotExistsRackAutoRule>(), this);
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            WhenResults.Add(new RuleConstraint(deviceGraph, this));
        }

        private Rack CreateNewRack(ISolutionGraph solutionGraph, Device device, int slotCount)
        {
            var rack = solutionGraph.CreateRack(device, "6ES7590-1AB60-0AA0");
            rack.Properties.Add("RackLength", "Auto");
            CreateSlots(solutionGraph, rack);
            return rack;
        }

        /// <summary>
        /// Returns true only when the rack had no slots and at least one slot was created. A rack
        /// that has any slot is left alone, even if it has fewer than SlotCount.
        /// </summary>
        private bool CreateSlots(ISolutionGraph solutionGraph, Rack rack)
        {
            if (solutionGraph.GetSlots(rack).Any())
            {
                return false;
            }
            var slotNames = Cyravex.Business.SelectionTool.Specific.IoSystems.Mp.Helper.CreateSlotNames(SlotCount);
            return solutionGraph.CreateSlots(rack, slotNames).Any();
        }
    }
}
