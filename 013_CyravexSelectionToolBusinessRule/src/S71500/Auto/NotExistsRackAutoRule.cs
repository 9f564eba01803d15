/*
 * Makes sure every S7-1500 device has a rack with slots. OnDeviceSelected adds slots to existing
 * racks that have none. Devices without any rack are recorded as When results. Then creates a
 * central rack for each of them, sets its length to auto and creates its slots. Then inserts a
 * RackExistsFact and the rule's passed fact, even when no rack was created.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.Facts;

namespace Cyravex.SelectionTool.Business.Rules.S71500.Auto
{
    /// <summary>
    /// No Rack exists is added and Slot Types are added
    /// </summary>
    public class NotExistsRackAutoRule : BaseDeviceAutoRule
    {
        public NotExistsRackAutoRule()
        {
            RuleType = "Auto";
        }

        /// <summary>
        /// apply to devices with device type id S71500
        /// </summary>
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            //Apply to all Device Graphs
            return IterateDevices(d => DeviceTypes.Controller.S1500 == d.DeviceTypeId);
        }

        /// <summary>
        /// create a rack with slots for each deviceGraph without rack
        /// </summary>
        public override void Then()
        {
            base.Then();
            var deviceGraphs = GetWhenResultObjects<ISolutionGraph>();
            foreach (var deviceGraph in deviceGraphs)
            {
                var device = GetDevice(deviceGraph);
                // The new rack gets a fixed article number and an order quantity of one. Its
                // RackLength is set to Auto, so MustChangedRackLengthAutoRule later sizes it to
                // its content.
                var rack = SolutionGraph.CreateRack(device, "6ES7590-1AB60-0AA0");
                rack.ProposedOrderQuantity = 1;
                rack.Properties.Add(ArticleProperties.Keys.RackLength, ArticleProperties.Values.RackLength.Auto);
                rack.RackType = GraphProperties.Rack.RackType.Central;

                // The subgraph is replaced only if the product service returned at least one slot
                // type for this rack.
                if (CreateSlots(SolutionGraph, DeviceTypes.Controller.S1500, rack))
                {
                    RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, SolutionGraph, FactLocator);
                }
            }

            // Both facts are inserted even when no device lacked a rack.
            FactLocator.Insert(new RackExistsFact(), this);
            FactLocator.Insert(new RulePassedFact<NotExistsRackAutoRule>(), this);
        }

        /// <summary>
        /// creates Slots and edges if DeviceGraph has no slots
        /// </summary>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            var racks = deviceGraph.GetRacks(device).ToList();

            var slotCreated = false;
            foreach (var rack in racks)
            {
                var existingSlots = deviceGraph.GetSlots(rack);
                // Racks that already have any slot are left unchanged, so slots are never added
                // twice.
                if (existingSlots.Any()) continue;

                var created = CreateSlots(SolutionGraph, DeviceTypes.Controller.S1500, rack);
                if (created) slotCreated = true;
            }

            if (slotCreated)
            {
                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, SolutionGraph, FactLocator);
            }

            // Only a device with no rack at all becomes a When result; this is why Then can create
            // a rack without checking again.
            if (!racks.Any())
            {
                var constraint = new RuleConstraint
                {
                    Object = deviceGraph,
                    Rule = this
                };

                WhenResults.Add(constraint);
            }
        }

        /// <summary>
        /// creates slots if there is no slot
        /// </summary>
        private bool CreateSlots(ISolutionGraph solutionGraph, string deviceTypeId, Rack rack)
        {
            // Slots are created in ascending SlotPositionInRack order. The method returns false
            // when no slot types exist, and then no slots are added.
            var slotTypes = ProductService.GetSlotTypes(rack.Mlfb, deviceTypeId, rack.RackType).OrderBy(item => item.SlotPositionInRack);

            var slotCreated = false;
            foreach (var slotType in slotTypes)
            {
                var slot = SolutionFactory.CreateSlot(slotType);
                RackHelper.AddSlot(solutionGraph, rack, slot);
                slotCreated = true;
            }

            return slotCreated;
        }
    }
}
