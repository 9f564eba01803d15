/*
 * Raises an error on an ET200_SP device when its modules include both the one article checked by
 * IsModuleAiHartModule and any module in the "Cpu" article group. Only the presence of both is
 * tested, not their slot order. When() narrows the rule to ET200_SP devices through
 * IterateDevices. OnDeviceSelected records one violation per matching device, then retracts the
 * device and its graph from FactLocator.
 */
using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    public class AiHartModuleAfterCpuRule : BaseDeviceRuleEt200Sp
    {
        public AiHartModuleAfterCpuRule()
        {
            RuleType = "Error";
        }

        private static bool IsModuleAiHartModule(Module module)
        {
            // Exact string match on one article number, so any other spelling or revision of the
            // number is not treated as this module.
            return module.Mlfb == "6ES7134-6TD00-0CA1";
        }

        private bool IsModuleCpu(Module module)
        {
            return ProductService.IsMemberOfArticleGroup(module.Mlfb, "Cpu");
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            var modules = DeviceHelper.GetModules(deviceGraph, device, false).ToList();

            if (!modules.Any())
            {
                return;
            }

            if (!modules.Any(IsModuleAiHartModule))
            {
                return;
            }

            if (!modules.Any(IsModuleCpu))
            {
                return;
            }

            // The device name is passed as the involved object, so the message can name the
            // device.
            ConstraintViolations.Add(new RuleConstraintViolation {Object = device, Rule = this, InvolvedObjects = new object[]
            {
                device.Name
            }});

            FactLocator.Retract(device);
            FactLocator.Retract(deviceGraph);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d =>
                                  {
                                      return "ET200_SP" == d.DeviceTypeId;
                                  });
        }
    }
}
