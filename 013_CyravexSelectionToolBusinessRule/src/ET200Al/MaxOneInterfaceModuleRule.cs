/*
 * Raises an error and retracts the device and its graph when more than one module in the ET200_AL
 * device's racks belongs to the "Interfacemodule" article group.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200Al
{
    public class MaxOneInterfaceModuleRule : BaseDeviceRuleEt200Al
    {
        public MaxOneInterfaceModuleRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            // The count covers all racks of the device, so two interface modules in different
            // racks still make 2 and are reported.
            if (deviceGraph.GetModulesPluggedInRacks(device).Count(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "Interfacemodule")) >
                1)
            {
                ConstraintViolations.Add(new RuleConstraintViolation{ Object = device, Rule = this });
                FactLocator.Retract(device);
                FactLocator.Retract(deviceGraph);
            }
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => ("ET200_AL") == d.DeviceTypeId);
        }
    }
}
