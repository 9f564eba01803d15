using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.Et200Pro
{
    /// <summary>
    /// When the plugged interface module belongs to the EthernetIp group, every other module must
    /// belong to the AvailableForEthernetIp group; the first that does not is reported.
    /// </summary>
    public class ModuleNotFittingForEthernetIpRule : BaseDeviceRuleEt200Pro
    {
        public ModuleNotFittingForEthernetIpRule()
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

            // As in the catalog filter, the first plugged interface module decides.
            var interfaceModule = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Interfacemodule", deviceGraph, ProductService).FirstOrDefault();
            if (null == interfaceModule || !ProductService.IsMemberOfArticleGroup(interfaceModule.Mlfb, "EthernetIp"))
            {
                return;
            }

            var module = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device)
                .FirstOrDefault(mod => !ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Interfacemodule") && !ProductService.IsMemberOfArticleGroup(mod.Mlfb, "AvailableForEthernetIp"));
            if (null == module)
            {
                return;
            }

            ConstraintViolations.Add(new RuleConstraintViolation(device, this) { InvolvedObjects = new object[] { module } });
            FactLocator.Retract(device);
            FactLocator.Retract(deviceGraph);
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "ET200_PRO" == d.DeviceTypeId);
        }
    }
}
