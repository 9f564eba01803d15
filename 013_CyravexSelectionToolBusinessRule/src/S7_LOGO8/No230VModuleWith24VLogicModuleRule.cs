/*
 * Reports an error when a LOGO8 device whose logic modules are not all 230V types also carries
 * another 230V module. Communication modules and LogoCmr modules are exempt. The check needs a
 * device and a rack. It stops when no Cpu-group module is plugged in, or when every Cpu module
 * belongs to Module230V. The error is attached to the first offending module, with the device as
 * parent, and the device and its graph are retracted.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S7_LOGO8
{
    public class No230VModuleWith24VLogicModuleRule : BaseDeviceRuleS7Logo8
    {
        public No230VModuleWith24VLogicModuleRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            Device device = GetDevice(deviceGraph);

            if (ReferenceEquals(null, device))
                return;

            Rack rack = deviceGraph.GetRacks(device).FirstOrDefault();
            if (ReferenceEquals(null, rack))
                return;

            IEnumerable<Module> logicModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Cpu", deviceGraph, ProductService); // Module plugged into device that belong to Product group Cpu

            // The rule applies only when at least one Cpu module lies outside the Module230V
            // group. A device whose logic modules are all 230V may carry 230V expansion modules.
            if (!logicModules.Any() || logicModules.All(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Module230V")))
                return;

            // The logic modules themselves are excluded first, so a 230V Cpu next to a 24V Cpu is
            // not reported by this rule.
            IEnumerable<Module> Anormalmodules = deviceGraph.GetModulesPluggedInRacks(device)
                                                        .Where(mod => !logicModules.Contains(mod))
                                                        .Where(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "Module230V"))
                                                        .Where(module => !ProductService.IsMemberOfArticleGroup(module.Mlfb, "CommunicationModule"))
                                                        .Where(module => !ProductService.IsMemberOfArticleGroup(module.Mlfb, "LogoCmr"));  // Module plugged into device that belong to Product group 230V but are neither 230V logikmodules or communication modules

            if (Anormalmodules.Any())
            {
                // '230V Modul with 24V logikmodule combination' error
                ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Parent = device,
                    Object = Anormalmodules.First(),
                    Rule = this,
                });
                FactLocator.Retract(device);
                FactLocator.Retract(deviceGraph);
            }
        }

        public override bool When()
        {
            if (!base.When())
                return false;
            return IterateDevices(d => "LOGO8" == d.DeviceTypeId);                      // Rule is only matching for devices with DeviceTypeId LOGO8
        }
    }
}
