using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S7_LOGO8
{
    /// <summary>
    /// Error rule: more than one Cpu module in the device's racks is reported once for the device.
    /// </summary>
    public class MaxOneLogicModuleRule : BaseDeviceRuleS7Logo8
    {
        public MaxOneLogicModuleRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            Device device = GetDevice(deviceGraph);

            // Use linq count on complete modulelist instead of service method to be independent of type of module list (IEnumerabel, IList...)
            IEnumerable<Module> logicModules = deviceGraph.GetModulesPluggedInRacks(device).Where(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "Cpu"));

            if (logicModules.Count() > 1)
            {
                ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Object = device,
                    Rule = this,
                });
                // Retracting device and graph stops further rules from evaluating this device.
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
