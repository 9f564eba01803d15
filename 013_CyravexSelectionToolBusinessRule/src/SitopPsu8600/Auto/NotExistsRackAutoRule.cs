/*
 * Makes sure each SitopPsu8600 device has a rack with slots. When records every selected device
 * graph. Then works on the global solution graph from the fact locator: it creates a rack and its
 * slots for a device with no racks, or lets Psu8600Helper.CreateSlots complete existing racks, and
 * replaces the device subgraph whenever something was added. Afterwards it publishes
 * RackExistsFact and its passed fact, which SetMainArticleAutoRule waits for.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Specific.SitopPsu8600;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.Facts;

namespace Cyravex.SelectionTool.Business.Rules.SitopPsu8600.Auto
{
    public class NotExistsRackAutoRule : BaseDeviceAutoRule
    {
        public NotExistsRackAutoRule()
        {
            RuleType = RuleTypes.Auto;
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            WhenResults.Add(new RuleConstraint(deviceGraph, this));
        }

        public override void Then()
        {
            base.Then();
            
            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            // Racks and slots are created in the global graph rather than in the per-device graph,
            // so nothing can be built without it.
            if (solutionGraph == null)
                throw new System.NullReferenceException("solutionGraph");

            foreach (var whenResult in GetWhenResultObjects<ISolutionGraph>())
            {
                var device = GetDevice(whenResult);
                // The racks are listed once, so the emptiness check and the loop below both see
                // the same set.
                var racks = whenResult.GetRacks(device).ToList();

                if (!racks.Any())
                {
                    //Erzeuge Rack und die Schächte
                    var rack = Psu8600Helper.CreateRack(solutionGraph, device);
                    Psu8600Helper.CreateSlots(solutionGraph, rack);

                    // Replacing the device subgraph after the creation lets the device graph pick
                    // up the new rack and slots.
                    RuleHelper.ReplaceDeviceSubGraph(whenResult, device, this, solutionGraph, FactLocator);
                }
                else
                {
                    var needsRebuildRackGraph = false;

                    foreach (var rack in racks)
                    {
                        // A true return from CreateSlots for any rack sets the flag, so the
                        // subgraph is replaced once after all racks are handled, not once per
                        // rack.
                        if (Psu8600Helper.CreateSlots(solutionGraph, rack))
                        {
                            needsRebuildRackGraph = true;
                        }

                    }

                    if (needsRebuildRackGraph)
                    {
                        RuleHelper.ReplaceDeviceSubGraph(whenResult, device, this, solutionGraph, FactLocator);
                    }
                }
            }

            FactLocator.Insert(new RackExistsFact(), this);
            FactLocator.Insert(new RulePassedFact<NotExistsRackAutoRule>(), this);
        }

        public override bool When()
        {
            if (!base.When())
                return false;
            return IterateDevices(d => d.DeviceTypeId == "SitopPsu8600");
        }
    }
}
