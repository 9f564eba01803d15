using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Calculation.IoSystems;

namespace Cyravex.SelectionTool.Business.Rules.Et200Pro
{
    /// <summary>
    /// Error rule: a 400 V load group starts at a 400 V module with a supply plug (its infeed), so
    /// a 400 V module outside every load group sits at the start of a group without infeed. The
    /// first such module is reported.
    /// </summary>
    public class FirstModule400LoadgroupNoInfeedRule : BaseDeviceRuleEt200Pro
    {
        public FirstModule400LoadgroupNoInfeedRule()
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

            var module = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Module400V", deviceGraph, ProductService)
                .FirstOrDefault(m => !CalculationServiceEt200Pro.IsMemberOf400VLoadGroup(m, device, deviceGraph, ProductService));
            if (null == module)
            {
                return;
            }

            ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this, InvolvedObjects = new object[] { module, deviceGraph.GetSlot(module) } });
            FactLocator.Retract(device);
            FactLocator.Retract(deviceGraph);
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "ET200_PRO" == d.DeviceTypeId);
        }
    }
}
