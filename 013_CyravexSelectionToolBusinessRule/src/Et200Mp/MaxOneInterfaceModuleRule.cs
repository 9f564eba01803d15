using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.Et200Mp
{
    /// <summary>
    /// El110: Only one interface module may be plugged in.
    /// <seealso cref="BaseDeviceRuleEt200Mp" />
    /// </summary>
    public class MaxOneInterfaceModuleRule : BaseDeviceRuleEt200Mp
    {
        public MaxOneInterfaceModuleRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            // Assert: Not more than one interface module (BusModule) plugged to any rack in total
            if (deviceGraph.GetModulesPluggedInRacks(device).Count(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "Interfacemodule")) > 1)
            {
                ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this });
                FactLocator.Retract(device);
                FactLocator.Retract(deviceGraph);
            }
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "ET200_MP" == d.DeviceTypeId);
        }
    }
}
