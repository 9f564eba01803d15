/*
 * Clears the order flag on ordered racks of MS_M200D and SoftStarters devices. OnDeviceSelected
 * records each matching device that has ordered racks as a three-element array of graph, device
 * and rack list. Then unpacks that same shape, resets the flags and calls
 * RuleHelper.ReplaceDeviceSubGraph against the global solution graph. Last, it inserts the passed
 * fact that AllAutoRulesCompletedRule waits for.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;

namespace Cyravex.SelectionTool.Business.Rules.IndustrialControls.Auto
{
    public class DisableRackOrderAutoRule : BaseDeviceAutoRule
    {

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            if (deviceGraph == null)
            {
                return;
            }

            var device = GetDevice(deviceGraph);
            if (device == null)
            {
                return;
            }

            // The second ToList keeps a fixed list; a lazy Where result is not an IList<Rack>, so
            // the cast in Then would yield null and the device would be skipped.
            var orderedRacks = Cyravex.Business.SelectionTool.Model.DeviceHelper.GetRacks(deviceGraph, device, false).ToList().Where(rack => rack.IsOrder).ToList();
            if (orderedRacks.Any())
            {
                WhenResults.Add(new RuleConstraint(new object[] { deviceGraph, device, orderedRacks}, this));
            }
        }

        public override void Then()
        {
            base.Then();

            var mainGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            foreach (var whenResultObjects in GetWhenResultObjects<object[]>())
            {
                if (whenResultObjects.Length == 3)
                {
                    var deviceGraph = whenResultObjects[0] as ISolutionGraph;
                    var device = whenResultObjects[1] as Device;
                    var racks = whenResultObjects[2] as IList<Rack>;

                    if (deviceGraph != null && device != null && racks != null)
                    {
                        foreach(var rack in racks)
                        {
                            rack.IsOrder = false;
                        }
                        RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, mainGraph, FactLocator);
                    }
                }
            }

            // Inserted even when no device was recorded, so the completion gate is not held back
            // when no rack is ordered.
            FactLocator.Insert(new RulePassedFact<DisableRackOrderAutoRule>(), this);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => d.DeviceTypeId == "MS_M200D" || d.DeviceTypeId == "SoftStarters");
        }
    }
}
