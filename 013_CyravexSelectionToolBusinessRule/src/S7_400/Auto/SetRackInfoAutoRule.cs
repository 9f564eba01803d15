/*
 * Gives every rack of an S7_400 device that has no RackType yet the type Central or Extension. It
 * then lets RuleHelper.SetAndChangeSlots update the slots of each rack against the globally
 * resolved solution graph. The type chosen depends on how many racks are already Central and on
 * whether the product service lists slot types for the rack's Mlfb under the preferred type. If it
 * lists none, the other type is taken. Highly available devices go through SetHighlyAvailable. The
 * device subgraph is replaced only when some rack reported a change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.S7_300.Auto;
using Cyravex.Collections.Generic;
using static Cyravex.SelectionTool.Business.Rules.RuleHelper;

namespace Cyravex.SelectionTool.Business.Rules.S7_400.Auto
{
    /// <summary>
    /// Regel stellt sicher, dass die Rack-Information pflegt.
    /// </summary>
    /// <remarks>
    /// Die Rack-Information beinhaltet, dass es sich um ein Central Rack oder ein Extension Rack handelt. Ggf. sind Slots des Racks unsichtbar, wenn hier 
    /// Central oder Extension geändert wird.
    /// </remarks>
    public class SetRackInfoAutoRule : BaseDeviceAutoRule
    {
        public SetRackInfoAutoRule()
        {
            RuleType = "Auto";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            // Lade die Lösung (die automatischen Änderungen aus vorherigen Regeln) in den Graph.
            var newGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            var device = GetDevice(deviceGraph);
            // A missing or non-string property falls back to "False", so such a device is treated
            // as not highly available.
            var isHighAvailable = Boolean.Parse((device.Properties.GetKeyValue("HighlyAvailable.Cpu.S7_400H") as string) ?? "False");
            List<Rack> racks = DeviceHelper.GetRacks(deviceGraph, device, false).ToList();
            
            var racksChanged = false;
            foreach(var rack in racks)
            {
                // Racks that already have a RackType keep it. The Central count below includes
                // racks typed earlier in this loop, so the result depends on rack order.
                if(String.IsNullOrEmpty(rack.RackType))
                {
                    if(isHighAvailable)
                    {
                        SetHighlyAvailable(device, racks, rack);                    
                    }
                    else
                    { 
                        // Example with two untyped racks whose Mlfbs allow both types: the first
                        // rack sees zero Central racks and becomes Central, the second sees one
                        // and becomes Extension.
                        if(racks.Count(ra => ra.RackType == "Central") < 1)
                        {                    
                            var possibleSlotTypes = ProductService.GetSlotTypes(rack.Mlfb, device.DeviceTypeId, "Central");
                            // If the Mlfb offers no Central slot types, the rack becomes Extension
                            // even when no Central rack exists yet.
                            rack.RackType = possibleSlotTypes.Any() ? "Central" : "Extension";
                        }
                        else
                        {
                            var possibleSlotTypes = ProductService.GetSlotTypes(rack.Mlfb, device.DeviceTypeId, "Extension");
                            rack.RackType = possibleSlotTypes.Any() ? "Extension" : "Central";
                        }
                    }
                }
                // Slots are updated for every rack; a change in any rack decides that the graph is replaced.
                bool rackChanged;
                RuleHelper.SetAndChangeSlots(ProductService, newGraph, device, rack, out rackChanged);
                racksChanged |= rackChanged;
            }
            if (racksChanged)
            {
                // Bewege die neuen Module in den Hintergrund.
                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, newGraph, FactLocator);
            }
        }

        /// <summary>
        /// Uses the same Central/Extension choice as the normal branch, but with a different limit.
        /// If any rack belongs to the RackUr2h article group, only one Central rack is assigned;
        /// otherwise up to two.
        /// </summary>
        private void SetHighlyAvailable(Device device, List<Rack> racks, Rack rack)
        {
            if(racks.Any(ra => ProductService.IsMemberOfArticleGroup(ra.Mlfb, "RackUr2h")))
            {
                if(racks.Count(ra => ra.RackType == "Central") < 1)
                {
                    var possibleSlotTypes = ProductService.GetSlotTypes(rack.Mlfb, device.DeviceTypeId, "Central");
                    rack.RackType = possibleSlotTypes.Any() ? "Central" : "Extension";
                }
                else
                {
                    var possibleSlotTypes = ProductService.GetSlotTypes(rack.Mlfb, device.DeviceTypeId, "Extension");
                    rack.RackType = possibleSlotTypes.Any() ? "Extension" : "Central";
                }
                return;
            }
            // Example without a RackUr2h rack: untyped racks A, B and C with both slot types
            // become Central, Central and Extension, because C sees two Central racks.
            if(racks.Count(ra => ra.RackType == "Central") < 2)
            {
                var possibleSlotTypes = ProductService.GetSlotTypes(rack.Mlfb, device.DeviceTypeId, "Central");
                rack.RackType = possibleSlotTypes.Any() ? "Central" : "Extension";
            }
            else
            {
                var possibleSlotTypes = ProductService.GetSlotTypes(rack.Mlfb, device.DeviceTypeId, "Extension");
                rack.RackType = possibleSlotTypes.Any() ? "Extension" : "Central";
            }
        }
        
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "S7_400" == d.DeviceTypeId);
        }

        public override void Then()
        {
            base.Then();

            // Positiv bewerten.
            FactLocator.Insert(new RulePassedFact<SetRackInfoAutoRule>(), this);
        }
    }
}
