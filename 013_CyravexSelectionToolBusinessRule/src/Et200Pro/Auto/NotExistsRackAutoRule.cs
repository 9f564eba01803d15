/*
 * Unlike the other rack rules, OnDeviceSelected records every ET200_PRO device graph, and Then
 * decides for each device. A device without racks gets ProHelper.CreateRackAndSlots, and each
 * existing rack without slots gets slots named by ProHelper.CreateSlotNames. The device subgraph
 * is replaced only when either step ran, while both facts are inserted on every run.
 */
using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.Facts;
using ProHelper = Cyravex.Business.SelectionTool.Specific.IoSystems.Pro.Helper;

namespace Cyravex.SelectionTool.Business.Rules.Et200Pro.Auto
{
    /// <summary>
    /// Auto rule that makes sure every ET200_PRO device has a rack and each of its racks has slots.
    /// </summary>
    public class NotExistsRackAutoRule : BaseDeviceAutoRule
    {
        public NotExistsRackAutoRule()
        {
            // The type is set explicitly to "Auto", where the AL and ECOPN rack rules set none.
            RuleType = "Auto";
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }
            return IterateDevices(d => "ET200_PRO" == d.DeviceTypeId);
        }

        public override void Then()
        {
            base.Then();
            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            if (solutionGraph == null)
            {
                throw new NullReferenceException("solutionGraph");
            }
            foreach (var deviceGraph in GetWhenResultObjects<ISolutionGraph>())
            {
                var device = GetDevice(deviceGraph);
                // The racks are read from the device graph, while the slot check below and the
                // slot creation use the global solution graph.
                var racks = deviceGraph.GetRacks(device).ToList();
                var changed = false;
                // When racks is empty, the loop below has nothing to visit, because the list was
                // taken before the creation.
                if (!racks.Any())
                {
                    ProHelper.CreateRackAndSlots(device, solutionGraph);
                    changed = true;
                }
                // A rack that already has slots is left untouched.
                foreach (var rack in racks.Where(r => !solutionGraph.GetSlots(r).Any()))
                {
                    solutionGraph.CreateSlots(rack, ProHelper.CreateSlotNames());
                    changed = true;
                }
                if (changed)
                {
                    RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
                }
            }
            FactLocator.Insert(new RackExistsFact(), this);
            FactLocator.Insert(new RulePassedFact<NotExistsRackAutoRule>(), this);
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            // Every device is recorded because Then itself checks for racks and slots.
            WhenResults.Add(new RuleConstraint(deviceGraph, this));
        }
    }
}
