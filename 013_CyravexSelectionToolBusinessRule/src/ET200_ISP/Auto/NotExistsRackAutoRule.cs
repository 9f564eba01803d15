/*
 * Makes sure ET200_ISP devices have a rack with slots in the global solution graph. When() selects
 * matching devices through IterateDevices, and OnDeviceSelected stores each selected device graph
 * as a when result. Then() reads those results back, creates a rack with slots for a device that
 * has none, or adds slots to existing racks that have none. It replaces the device subgraph only
 * when something was created. Afterwards it inserts RackExistsFact and its own RulePassedFact;
 * RedundantInterfaceModuleAutoRule's When() requires an IRackExistsFact before it runs.
 */
using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Facts;
using IspHelper = Cyravex.Business.SelectionTool.Specific.IoSystems.Isp.Helper;
using Cyravex.Business.Rules;

namespace Cyravex.SelectionTool.Business.Rules.ET200_ISP.Auto
{
    public class NotExistsRackAutoRule : PureBaseDeviceRule
    {
        public NotExistsRackAutoRule()
        {
            RuleType = RuleTypes.Auto;
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "ET200_ISP" == d.DeviceTypeId);
        }

        public override void Then()
        {
            base.Then();

            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            // The global graph is checked before any device is touched, so a missing graph aborts
            // the rule without partial changes.
            if (null == solutionGraph)
            {
                throw new NullReferenceException("solutionGraph");
            }

            foreach (var deviceGraph in GetWhenResultObjects<ISolutionGraph>())
            {
                var device = GetDevice(deviceGraph);
                var racks = deviceGraph.GetRacks(device).ToList();

                // A device without racks gets a new rack, which already carries its slots, and its
                // subgraph is replaced immediately.
                if (!racks.Any())
                {
                    racks.Add(CreateNewRack(solutionGraph, device));
                    RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
                }
                else
                {
                    // Racks that already have slots are left unchanged, and the subgraph is
                    // replaced only if at least one rack actually received new slots.
                    var createdSlots = false;
                    foreach (var rack in racks)
                    {
                        if (CreateSlots(solutionGraph, rack))
                        {
                            createdSlots = true;
                        }
                    }
                    if (createdSlots)
                    {
                        RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
                    }
                }
            }

            // Both facts are inserted even when no device needed a change, so dependent rules
            // still see that this rule has run.
            FactLocator.Insert(new RackExistsFact(), this);
            FactLocator.Insert(new RulePassedFact<NotExistsRackAutoRule>(), this);
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            WhenResults.Add(new RuleConstraintViolation { Object = deviceGraph, Rule = this });
        }

        /// <summary>
        /// Creates the new rack.
        /// </summary>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <param name="device">The device.</param>
        private Rack CreateNewRack(ISolutionGraph solutionGraph, Device device)
        {
            var rack = solutionGraph.CreateRack(device, "6ES7390-1AE80-0AA0");
            rack.ProposedOrderQuantity = 0;
            rack.Properties.Add("RackLength", "Auto");
            // The result of CreateSlots is not needed here, because a freshly created rack has no
            // slots yet and always gets the full set.
            CreateSlots(solutionGraph, rack);
            return rack;
        }

        /// <summary>
        /// Creates the slots.
        /// </summary>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <param name="rack">The rack.</param>
        private bool CreateSlots(ISolutionGraph solutionGraph, Rack rack)
        {
            // Returns false for a rack that already has any slot, so an existing slot layout is
            // never overwritten.
            if (Enumerable.Any(solutionGraph.GetSlots(rack)))
            {
                return false;
            }

            // A rack is given 36 named slots, and the method reports true only if CreateSlots
            // returned at least one slot.
            var slotNames = IspHelper.CreateSlotNames(false, false, 36);

            return solutionGraph.CreateSlots(rack, slotNames).Any();
        }
    }
}
