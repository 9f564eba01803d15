/*
 * Clears the order flag on extension racks of ET200_SP devices. OnDeviceSelected finds the
 * device's extension racks whose IsOrder is set and records them in a three-element array of
 * device graph, device and rack list. Then unpacks those arrays by position, sets IsOrder to false
 * on each rack and replaces the device subgraph in the global solution graph. Finally it inserts
 * this rule's passed fact.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP.Auto
{
    public class DisableRackOrderAutoRule : BaseDeviceAutoRule
    {
        // ##################################################
        // ######## Methods from BaseRule ###################
        // ##################################################
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            if (null == deviceGraph) return;

            var device = GetDevice(deviceGraph);
            if (null == device) return;

            var autoOrderedExtensionRacks = deviceGraph.GetRacks(device, false).Where(rack => rack.RackType == "Extension").Where(rack => rack.IsOrder).ToList();

            if (autoOrderedExtensionRacks.Any())
            {
                // The array order is a contract with Then: index 0 is the graph, index 1 the
                // device, index 2 the rack list, which as a List<Rack> passes the IList<Rack> cast
                // there.
                WhenResults.Add(new RuleConstraint( new object[] { deviceGraph, device, autoOrderedExtensionRacks }, this));
            }
        }

        public override void Then()
        {
            base.Then();

            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();

            foreach (var whenResult in GetWhenResultObjects<object[]>())
            {
                // Results of any other length, or whose elements fail the casts below, are skipped
                // without error.
                if (whenResult.Length == 3)
                {
                    var graph = whenResult[0] as ISolutionGraph;
                    var device = whenResult[1] as Device;
                    var autoOrderedExtensionRacks = whenResult[2] as IList<Rack>;
                    if (null != graph && null != device && null != autoOrderedExtensionRacks)
                    {
                        foreach (var rack in autoOrderedExtensionRacks)
                        {
                            rack.IsOrder = false;
                        }

                        RuleHelper.ReplaceDeviceSubGraph(graph, device, this, solutionGraph, FactLocator);
                    }
                }
            }

            FactLocator.Insert(new RulePassedFact<DisableRackOrderAutoRule>(), this);
        }

        public override bool When()
        {
            if (!base.When()) return false;

            return IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }
    }
}
