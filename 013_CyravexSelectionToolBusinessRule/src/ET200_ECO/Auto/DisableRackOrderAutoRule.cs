/*
 * Clears the order flag on the racks of ET200_ECO devices. When filters devices by type, and
 * OnDeviceSelected records a device graph, its device and its list of ordered racks. Then sets
 * each recorded rack's IsOrder to false before writing the device's subgraph back into the global
 * solution graph. A passed fact is inserted at the end for AllAutoRulesCompletedRule.
 */
using Cyravex.SelectionTool.Business.Rules.Base;
using System;
using System.Linq;
using System.Collections.Generic;
using Cyravex.Rule;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule.Fact;

namespace Cyravex.SelectionTool.Business.Rules.ET200_ECO.Auto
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
            if (null == device)
            {
                return;
            }
            // Only racks currently flagged for order are kept; a device with none adds no
            // constraint, so Then has nothing to change for it.
            var orderRacks = deviceGraph.GetRacks(device, false).ToList().Where(rack => rack.IsOrder).ToList();

            if (orderRacks.Any())
            {
                this.WhenResults.Add(new RuleConstraint(new object[] { deviceGraph, device, orderRacks }, this));
            }
        }

        public override void Then()
        {
            base.Then();

            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();

            foreach (object[] whenResult in GetWhenResultObjects<Object[]>())
            {
                if (whenResult.Length == 3)
                {
                    var deviceGraph = whenResult[0] as ISolutionGraph;
                    var device = whenResult[1] as Device;
                    var orderRacks = whenResult[2] as IList<Rack>;
                    if (deviceGraph != null
                        && null != device
                        && orderRacks != null)
                    {
                        foreach (var rack in orderRacks)
                        {
                            rack.IsOrder = false;
                        }
                        // Racks are updated before ReplaceDeviceSubGraph is called with the same
                        // device graph they were read from.
                        RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
                    }
                }
            }

            // Inserted whether or not any device had ordered racks, so this rule's fact appears
            // whenever Then runs.
            FactLocator.Insert(new RulePassedFact<DisableRackOrderAutoRule>(), this);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices((d) => "ET200_ECO" == d.DeviceTypeId);
        }
    }
}
