/*
 * Checks that each module in an ET200_S device's racks carries a "Terminalmodule" accessory, and
 * reports the first module without one as an error. OnDeviceSelected only stores the graph and
 * device pair as a when-result. Then later walks those stored pairs after base.Then, so the actual
 * check runs in the Then phase. Modules in the groups of the exemption list are skipped unless
 * they are also "InterfacemoduleCompact". If no global solution graph is registered, Then throws
 * before any pair is examined.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
    public class TerminalmoduleMissingRule : BaseDeviceRuleEt200S
    {

        /// <summary>
        /// Article groups whose modules need no terminal module. Membership in any one of them
        /// exempts a module.
        /// </summary>
        private readonly IEnumerable<string> _notForTerminalModuleList = new[]
        {
            "Interfacemodule",
            "DistanceModule",
            "DpMasterInterface"
        };

        /// <summary>
        /// Is applied when terminal module is missing for module
        /// </summary>
        public TerminalmoduleMissingRule()
        {
            RuleType = "Error";
        }


        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }
            // Graph and device are stored together in one object array. Then reads them back by
            // position, so the order must stay graph first, device second.
            WhenResults.Add(new RuleConstraint(new object[] { deviceGraph, device }, this));

        }


        public override void Then()
        {
            base.Then();
            
            // NullReferenceException is thrown when the fact store has no global solution graph.
            // The graph used for each device comes from its stored pair instead.
            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            if (solutionGraph == null)
                throw new NullReferenceException("solutionGraph");

            foreach (var results in GetWhenResultObjects<object[]>())
            {

                // Entries that are not two-element arrays, or whose items are not a graph and a
                // Device, are skipped without a violation.
                if (results.Length == 2)
                {
                    var graph = results[0] as ISolutionGraph;
                    var device = results[1] as Device;
                    if ((graph != null) && (null != device))
                    {
                        var moduleList = DeviceHelper.GetModulesPluggedInRacks(graph, device);

                        foreach (var mod in moduleList)
                        {
                            var modGroups = ProductService.GetArticleGroupNames(mod.Mlfb).ToList();
                            // Example: a module in {"Interfacemodule", "InterfacemoduleCompact"}
                            // is still checked, while one in {"DistanceModule"} alone is skipped.
                            if (!modGroups.Contains("InterfacemoduleCompact") && modGroups.Intersect(_notForTerminalModuleList).Any())
                                continue;

                            // Any accessory in the "Terminalmodule" group satisfies the module.
                            if (ModuleHelper
                                .GetAccessories(graph, mod)
                                .Any(acc => ProductService.IsMemberOfArticleGroup(acc.Mlfb, "Terminalmodule")))
                                continue;
                            

                            // Only the first offending module is reported, then both facts are
                            // retracted and the check moves on to the next device, so a device
                            // gets at most one violation from this rule.
                            ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this, InvolvedObjects = new object[] { mod } });
                            FactLocator.Retract(device);
                            FactLocator.Retract(graph);

                            break;

                        }

                    }
                }
            }
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "ET200_S" == d.DeviceTypeId);
        }
    }
}
