/*
 * Auto rule that makes sure each matching device has a rack with slots. Then() creates a rack and
 * its slots for a device without racks, and fills any existing rack that has no slots.
 * OnDeviceSelected queues every device graph without conditions, and the device subgraph is
 * replaced only when something was created. Afterwards it inserts a RackExistsFact and its passed
 * fact whether or not anything changed.
 */
#region

using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.Rule.Attributes;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.Facts;
using Cyravex.Business.SelectionTool.Specific.IoSystems.Sp;

#endregion

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP.Auto
{
    [RuleEntry(Scope = RuleScope.Local, OrderInScope = 20)]
    public class NotExistsRackAutoRule : BaseDeviceAutoRule
    {
        public NotExistsRackAutoRule()
        {
            RuleType = "Auto";
        }

        /// <summary>
        /// Creates the slot names from Et200SpHelper.CreateSlotNames(0, 33) on a rack only if it
        /// has no slots yet. It returns true only when slots were actually created, so a rack that
        /// already has slots is never touched.
        /// </summary>
        private bool CreateSlots(ISolutionGraph solutionGraph, Rack rack)
        {
            if (RackHelper.GetSlots(solutionGraph, rack).ToList().Any())
            {
                return false;
            }
            var names = Et200SpHelper.CreateSlotNames(0, 33);
            return solutionGraph.CreateSlots(rack, names).Any();
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            WhenResults.Add(new RuleConstraint(deviceGraph, this));
        }

        public override void Then()
        {
            base.Then();
            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            // Without the global solution graph nothing can be built, so the rule throws here
            // instead of skipping.
            if (null == solutionGraph)
            {
                throw new System.NullReferenceException("solutionGraph");
            }

            foreach (var deviceGraph in GetWhenResultObjects<ISolutionGraph>())
            {
                var device = GetDevice(deviceGraph);
                var collection = deviceGraph.GetRacks(device).ToList();
                // A device without racks gets a new rack. Its subgraph is replaced whatever
                // CreateSlots returns, because the new rack alone is a change.
                if (!collection.Any())
                {
                    var rack = Et200SpHelper.CreateRack(solutionGraph, device);
                    CreateSlots(solutionGraph, rack);
                    RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
                    continue;
                }
                // For existing racks, the subgraph is replaced once per device, and only if at
                // least one rack received slots.
                var createdSlots = false;
                foreach (var rack in collection)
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
            FactLocator.Insert(new RackExistsFact(), this);
            FactLocator.Insert(new RulePassedFact<NotExistsRackAutoRule>(), this);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }
            return IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }
    }
}
