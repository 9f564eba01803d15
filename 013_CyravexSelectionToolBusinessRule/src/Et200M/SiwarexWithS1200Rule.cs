/*
 * Warns, in a form that can be acknowledged, when an ET200_M device holds a module whose Mlfb is
 * in SiwarexModules.GetIncompatibleWithS71200 and shares a network with a device of type
 * "S7_1200". The module check uses the per-device graph, while the network lookups use the global
 * solution graph.
 */
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool.Model;
using static Cyravex.Business.SelectionTool.Model.Mlfbs.Et200M;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Rule;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.Et200M
{
    public class SiwarexWithS1200Rule : BaseDeviceRuleEt200M, IAcknowledgebalRule
    {
        public SiwarexWithS1200Rule()
        {
            RuleType = RuleTypes.Warning;
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            Device device = GetDevice(deviceGraph);
            // If no such module is plugged, the rule returns before any network lookup.
            if (!deviceGraph.GetModulesPluggedInRacks(device).ToList()
                .Where(module => SiwarexModules.GetIncompatibleWithS71200.Contains(module.Mlfb)).Any())
            {
                return;
            }

            // If no global solution graph is available, the rule throws instead of skipping.
            ISolutionGraph solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            if (null == solutionGraph)
            {
                throw new NullReferenceException("solutionGraph");
            }

            IEnumerable<Network> networks = NetworkHelper.GetNetworks(solutionGraph, device);
            // Every device connected to any of this device's networks is checked. One S7_1200
            // among them is enough for a single violation.
            if (networks
                .SelectMany(network => NetworkHelper.GetConnectedDevices(solutionGraph, network))
                .Any(d => d.DeviceTypeId == "S7_1200"))
            {
                ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this });
            }
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }
            return IterateDevices((d) => "ET200_M" == d.DeviceTypeId);
        }
    }
}
