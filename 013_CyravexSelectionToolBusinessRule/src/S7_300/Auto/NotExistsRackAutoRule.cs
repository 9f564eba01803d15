/*
 * Ensures each S7_300 device has a rack with slots. OnDeviceSelected fills racks that have no
 * slots yet and writes the device subgraph back if any slot was added. It queues the device graph
 * only when the device has no rack at all. For each queued graph, Then creates a central rack with
 * a fixed article number, the name Rack_1 and RackLength "Auto", adds its slots and writes the
 * subgraph back. Finally it inserts RackExistsFact and the passed fact.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.Facts;
using Cyravex.ServiceLocation;

namespace Cyravex.SelectionTool.Business.Rules.S7_300.Auto
{
    /// <summary>
    /// Diese Regel legt für ein S7-300 Gerät ohne Rack ein zentrales Rack an und erzeugt fehlende Steckplätze.
    /// </summary>
	public class NotExistsRackAutoRule : BaseDeviceAutoRule
	{
        public NotExistsRackAutoRule()
        {
            RuleType = "Auto";
        }

        /// <inheritdoc />
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "S7_300" == d.DeviceTypeId);
        }

        /// <inheritdoc />
        public override void Then()
        {
            base.Then();

            foreach (ISolutionGraph deviceGraph in GetWhenResultObjects<ISolutionGraph>())
            {
               Device device = GetDevice(deviceGraph);
                Rack rack = SolutionGraph.CreateRack(device, "6ES7390-1AB60-0AA0");
                rack.Name = "Rack_1";
                rack.RackType = "Central";
                // RackLength "Auto" is the value MustChangedRackLengthAutoRule later replaces with
                // the shortest rack that fits the computed width.
                rack.Properties.Add("RackLength", "Auto");
                CreateSlots(SolutionGraph, device.DeviceTypeId, rack);

                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, SolutionGraph, FactLocator);
            }

            // Both facts are inserted even when no graph was queued and no rack was created.
            FactLocator.Insert(new RackExistsFact(), this);
            FactLocator.Insert(new RulePassedFact<NotExistsRackAutoRule>(), this);
        }

        /// <inheritdoc />
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            Device device = GetDevice(deviceGraph);
            var racks = deviceGraph.GetRacks(device).ToList();

            bool anyChanges = false;
            foreach (Rack rack in racks)
            {
                var any = RackHelper.GetSlots(deviceGraph, rack).Any();

                if (!any)
                {
                    if (CreateSlots(SolutionGraph, device.DeviceTypeId, rack))
                    {
                        anyChanges = true;
                    }
                }
            }
            if (anyChanges)
            {
                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, SolutionGraph, FactLocator);
            }
            // A device that has racks is never queued, so Then only creates racks for devices that
            // have none.
            if (!racks.Any())
            {
                WhenResults.Add(new RuleConstraint(deviceGraph, this));
            }
            
        }

        private bool CreateSlots(ISolutionGraph solutionGraph, string deviceTypeId, Rack rack)
        {
            var productService = ServiceLocator.Current.GetInstance<IProductService>();
            // Slot types are requested for the rack's article with the "Central" rack type and are
            // created in order of SlotPositionInRack.
            var slotTypes = productService.GetSlotTypes(rack.Mlfb, deviceTypeId, "Central").OrderBy(item => item.SlotPositionInRack);
            var result = false;
            foreach (SlotType slotType in slotTypes)
            {
                Slot slot = SolutionFactory.CreateSlot(slotType);
                RackHelper.AddSlot(solutionGraph, rack, slot);
                result = true;
            }

            // Returns true as soon as one slot was added. An article with no slot types yields
            // false, and the caller then skips the subgraph replacement.
            return result;
        }
    }
}
