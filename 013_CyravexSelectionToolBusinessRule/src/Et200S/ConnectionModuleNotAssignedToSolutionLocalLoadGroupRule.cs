/*
 * Adds an error for a non-ProfiSafe ET200_S device when its racks hold "PowermoduleConnectionPmx"
 * modules that no solution-local load group covers. The load groups come from the
 * ILoadGroupsEt200SFact whose Device is this device; if there is no such fact, nothing is checked.
 * If there are no solution-local groups at all, or if any connection module is in none of them,
 * one violation is added and the device and graph are retracted.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Specific;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.ET200S.Facts;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
    public class ConnectionModuleNotAssignedToSolutionLocalLoadGroupRule : BaseDeviceRuleEt200S
    {
        public ConnectionModuleNotAssignedToSolutionLocalLoadGroupRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            // ProfiSafe devices are skipped. Because of "as string", a FailsafeType that is
            // missing or not a string yields null, so such devices are still checked.
            if (device.Properties.GetKeyValue("FailsafeType") as string == "ProfiSafe")
            {
                return;
            }
            
            // The list is materialized once, so the emptiness check and the loop below work on the
            // same modules.
            var conModulesPluggedInRacks = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "PowermoduleConnectionPmx", deviceGraph, ProductService).ToList();  // PMX13/14/15/15_FX1, PMXxxx_FX3
            if (!conModulesPluggedInRacks.Any())
            {
                return;
            }

            var loadGroupsFact = FactLocator.Resolve<ILoadGroupsEt200SFact>(this).FirstOrDefault(fact => fact.Device == device);
            if (loadGroupsFact == null)
            {
                return;
            }

            // With connection modules present but no solution-local group, every module is
            // unassigned, so the violation is raised at once without the per-module loop.
            if (!loadGroupsFact.LoadGroupsSolutionLocal.Any())
            {
                ConstraintViolations.Add(new RuleConstraintViolation
                    {
                        Object = device,
                        Rule = this,
                    });

                FactLocator.Retract(device);
                FactLocator.Retract(deviceGraph);

                return;
            }

            var sloadgroups = loadGroupsFact.LoadGroupsSolutionLocal;

            // The loop stops at the first unassigned module, so a device gets at most one
            // violation. For example, with three modules and the second one unassigned, the third
            // is never examined.
            foreach (var mod in conModulesPluggedInRacks)
            {
                if (!sloadgroups.Any(lg => lg.Modules.Contains(mod)))
                {
                    ConstraintViolations.Add(new RuleConstraintViolation
                        {
                            Object = device,
                            Rule = this,
                        });
                    FactLocator.Retract(device);
                    FactLocator.Retract(deviceGraph);
                    return;
                }
            }

        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "ET200_S" == d.DeviceTypeId);
        }
    }
}
