/*
 * Makes sure that SimocodeProS, SimocodeProV, CMS1000, CMS2000, MS_M200D and SoftStarters devices
 * each have a rack with at least one slot. OnDeviceSelected fills existing racks that have no
 * slots right away and queues devices without any rack as WhenResults. Then creates a rack for
 * each queued device, picking its MLFB and rack type by device type, and fills it through
 * CreateSlots. Every change is pushed back with RuleHelper.ReplaceDeviceSubGraph, and Then ends by
 * inserting a RulePassedFact.
 */
namespace Cyravex.SelectionTool.Business.Rules.IndustrialControls.Auto
{
    using System.Collections.Generic;
    using System.Linq;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Rule.Fact;
    using Cyravex.SelectionTool.Business.Rules.Base;

    /// <summary>
    ///     Checks if there aren't racks in the solution and adds one to the solution.
    /// </summary>
    public class NotExistsRackAutoRule : BaseDeviceAutoRule
    { 
        /// <summary>
        /// Initializes a new instance of the <see cref="NotExistsRackAutoRule" /> class.
        /// </summary>
        public NotExistsRackAutoRule()
        {
            RuleType = "Auto";
        }

        /// <summary>
        /// A new list is built on each access; it holds the four types that receive the
        /// 6ES5710-8MA11 central rack in Then.
        /// </summary>
        private static List<string> IndustrialControlsDeviceTypes
        {
            get
            {
                return new List<string> { "SimocodeProS", "SimocodeProV", "CMS1000", "CMS2000" };
            }
        }

        /// <summary>
        /// Catalog slot types are used only when the rack has an MLFB other than the generic "Rack"
        /// and the device is neither CMS1000 nor CMS2000; those slots are added in
        /// SlotPositionInRack order.
        /// </summary>
        private bool CreateSlots(ISolutionGraph solutionGraph, string deviceTypeId, Rack rack)
        {
            var hasCreatedAnySlot = false;

            if (rack.Mlfb != "Rack" && !new List<string> { "CMS1000", "CMS2000" }.Contains(deviceTypeId))
            {
                foreach (var slotType in ProductService.GetSlotTypes(rack.Mlfb, deviceTypeId, rack.RackType).OrderBy(item=> item.SlotPositionInRack))
                {
                    var slot = SolutionFactory.CreateSlot(slotType);
                    RackHelper.AddSlot(solutionGraph, rack, slot);
                    hasCreatedAnySlot = true;
                }
            }

            // When no catalog slot was added, the rack gets a single slot with an empty slot type,
            // so the method returns true on every path.
            if (!hasCreatedAnySlot)
            {
                var slot = SolutionFactory.CreateSlot(string.Empty);
                RackHelper.AddSlot(solutionGraph, rack, slot);
                hasCreatedAnySlot = true;
            }

            return hasCreatedAnySlot;
        }

        /// <summary>
        /// Called when the device was selected.
        /// </summary>
        /// <param name="deviceGraph">The device graph.</param>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = this.GetDevice(deviceGraph);

            var deviceRacks = deviceGraph.GetRacks(device).ToList();
            var hasCreatedAnySlot = false;

            foreach (var rack in deviceRacks)
            {
                // Racks that already have slots are skipped, so only empty racks are filled.
                if (deviceGraph.GetSlots(rack).Any())
                {
                    continue;
                }

                // Existing racks are filled using the device's own type.
                if (CreateSlots(this.SolutionGraph, device.DeviceTypeId, rack))
                {
                    hasCreatedAnySlot = true;
                }
            }

            if (hasCreatedAnySlot)
            {
                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, this.SolutionGraph, this.FactLocator);
            }

            // Only devices without any rack are queued; devices whose racks were just filled here
            // are not revisited in Then.
            if (!deviceRacks.Any())
            {
                this.WhenResults.Add(new Cyravex.Rule.RuleConstraint { Object = deviceGraph, Rule = this });
            }
        }

        /// <summary>
        /// If the rule must be applied, call the functions necessary to alter the solution
        /// </summary>
        public override void Then()
        {
            base.Then();
            // Then works on the global graph resolved from FactLocator, while OnDeviceSelected
            // uses this.SolutionGraph.
            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            var deviceGraphs = this.GetWhenResultObjects<ISolutionGraph>();

            foreach (var deviceGraph in deviceGraphs)
            {
                var device = this.GetDevice(deviceGraph);

                Rack rack;
                // For example, a CMS1000 gets rack 6ES5710-8MA11 of type Central, but CreateSlots
                // skips the catalog for CMS types and adds one empty slot. A SimocodeProV gets the
                // same rack filled with catalog slots. MS_M200D and SoftStarters get a generic
                // Rack whose only slot is the empty fallback.
                if (IndustrialControlsDeviceTypes.Contains(device.DeviceTypeId))
                {
                    rack = solutionGraph.CreateRack(device, "6ES5710-8MA11");
                    rack.ProposedOrderQuantity = 0;
                    rack.RackType = "Central";
                }
                else
                {
                    rack = solutionGraph.CreateRack(device, "Rack");
                    rack.ProposedOrderQuantity = 0;
                    rack.RackType = null;
                }

                var hasCreatedAnySlot = this.CreateSlots(solutionGraph, device.DeviceTypeId, rack);
                
                if (hasCreatedAnySlot)
                {
                    RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, this.FactLocator);
                }
            }

            this.FactLocator.Insert(new RulePassedFact<NotExistsRackAutoRule>(), this);
        }

        /// <summary>
        /// Checks if the rule must be applied.
        /// </summary>
        /// <returns>
        /// True if the rule must be applied.
        /// </returns>
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            // The filter covers the four IndustrialControlsDeviceTypes plus MS_M200D and
            // SoftStarters, which take the generic-rack branch in Then.
            return this.IterateDevices(d => (d.DeviceTypeId == "SimocodeProV" || d.DeviceTypeId == "SimocodeProS" || d.DeviceTypeId == "CMS1000" || d.DeviceTypeId == "CMS2000" || d.DeviceTypeId == "MS_M200D" || d.DeviceTypeId == "SoftStarters"));
        }
    }
}
