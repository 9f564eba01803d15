/*
 * Gives condition monitoring devices a rack and slots when they lack them. OnDeviceSelected runs
 * during When: it fills existing racks that have no slots at once, and it queues devices that have
 * no racks at all as WhenResults. Then creates a rack for each queued device, fills it through
 * CreateSlots and replaces the device subgraph. Finally it inserts a RulePassedFact, which the
 * completion rule in this namespace waits for.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.ConditionMonitoringSystems.Auto
{
    public class NotExistsRackAutoRule : BaseDeviceAutoRule
    {
        #region Constructors
        public NotExistsRackAutoRule()
        {
            RuleType = "Auto";
        }
        #endregion

        #region Static Fields
        /// <summary>
        /// A new list is built on every read. Device types in this list get the "6ES5710-8MA11"
        /// rack with RackType "Central". All other types get a plain "Rack" with no RackType.
        /// </summary>
        private static List<string> IndustrialControlsDeviceTypes => new List<string>
        {
            "SimocodeProS",
            "SimocodeProV",
            "CMS1000",
            "CMS2000",
        };
        #endregion

        #region Public Methods
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            // The result depends on the devices whose DeviceTypeId is in
            // DeviceTypes.ConditionMonitoringSystems.All.
            return IterateDevices(d => DeviceTypes.ConditionMonitoringSystems.All.Contains(d.DeviceTypeId));
        }

        public override void Then()
        {
            base.Then();

            // Then works on the global solution graph from the fact locator, while
            // OnDeviceSelected uses the SolutionGraph property.
            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();

            foreach (var deviceGraph in GetWhenResultObjects<ISolutionGraph>())
            {
                var device = GetDevice(deviceGraph);
                Rack rack;
                // For example, a CMS1000 gets the "6ES5710-8MA11" rack. A condition monitoring
                // type that is not in the list gets "Rack", so CreateSlots skips the product
                // lookup and adds a single slot with an empty type.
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

                // CreateSlots returns true on every path, so the subgraph is replaced for each
                // device handled here.
                if (CreateSlots(solutionGraph, device.DeviceTypeId, rack))
                {
                    RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
                }
            }

            FactLocator.Insert(new RulePassedFact<NotExistsRackAutoRule>(), this);
        }
        #endregion

        #region Protected Methods
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            // Devices with this product type are left untouched, and they are never queued for
            // rack creation in Then.
            if (device.ProductType == "SiriusActConfigurator")
            {
                return;
            }

            // The racks are materialised once, because the list is used twice: for the slot loop
            // and for the empty check below.
            var racks = deviceGraph.GetRacks(device).ToList();
            var controllerCreated = false;
            foreach (var rack in racks)
            {
                var slots = deviceGraph.GetSlots(rack);
                // Slots for empty existing racks are created with the device's own type id here,
                // during When, not in Then.
                if (!slots.Any() && CreateSlots(SolutionGraph, device.DeviceTypeId, rack))
                {
                    controllerCreated = true;
                }
            }

            if (controllerCreated)
            {
                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, SolutionGraph, FactLocator);
            }

            // Only devices with no racks reach Then. Devices that already had racks were completed
            // above.
            if (!racks.Any())
            {
                WhenResults.Add(new RuleConstraint { Object = deviceGraph, Rule = this });
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Fills a rack with slots and reports whether any were added. The lookup runs only for a
        /// real article number and for device types other than CMS1000 and CMS2000. Any other case,
        /// or a lookup that returns no slot types, ends with one slot created from an empty type,
        /// so at least one slot is added every time.
        /// </summary>
        private bool CreateSlots(ISolutionGraph solutionGraph, string deviceTypeId, Rack rack)
        {
            var controllerCreated = false;
            if (rack.Mlfb != "Rack")
            {
                if (!new List<string>{"CMS1000", "CMS2000" }.Contains(deviceTypeId))
                {
                    // The slots are added in order of SlotPositionInRack, so their order in the
                    // graph follows their position in the rack.
                    var slotTypes = ProductService.GetSlotTypes(rack.Mlfb, deviceTypeId, rack.RackType).OrderBy(item => item.SlotPositionInRack);
                    foreach (var slotType in slotTypes)
                    {
                        var slot = SolutionFactory.CreateSlot(slotType);
                        solutionGraph.AddSlot(rack, slot);
                        controllerCreated = true;
                    }
                }
            }

            if (!controllerCreated)
            {
                var slot = SolutionFactory.CreateSlot("");
                solutionGraph.AddSlot(rack,slot);
                controllerCreated = true;
            }

            return controllerCreated;
        }
        #endregion
    }
}
