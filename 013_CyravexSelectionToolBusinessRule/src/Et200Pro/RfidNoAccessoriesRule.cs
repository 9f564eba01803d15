/*
 * Warning rule for ET200_PRO devices that compares the number of plugged Rfid modules with the
 * number of device accessories in article group Reader. A violation is added only when there are
 * fewer readers than Rfid modules.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Et200Pro
{
    public class RfidNoAccessoriesRule : BaseDeviceRuleEt200Pro
    {
        public RfidNoAccessoriesRule()
        {
            RuleType = "Warning";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }

            // number of rfid modules must be the same amount as modules of type reader.
            var rfidModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Rfid", deviceGraph, ProductService).ToList();
            // Without Rfid modules, readers are not counted and no warning is raised.
            if (!rfidModules.Any())
            {

                return;
            }

            var readerCount = DeviceHelper.GetArticles<Accessory>(deviceGraph, device, false).Count(a => ProductService.IsMemberOfArticleGroup(a.Mlfb, "Reader"));
            // Example: three Rfid modules with two readers give a violation, while three or more
            // readers pass; extra readers are never flagged.
            if (readerCount < rfidModules.Count)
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
            return IterateDevices(d => "ET200_PRO" == d.DeviceTypeId);
        }
    }
}
