/*
 * Info rule implementing IAcknowledgebalRule that reports each IPC device from
 * DeviceTypes.Ipc.GetAll() having at least one accessory in the SoftwarePagages group directly in
 * the device. The device is named in the message.
 */
using System.Linq;
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;

namespace Cyravex.SelectionTool.Business.Rules.Ipc
{
    public class SoftwarePackagesSelectedRule : BaseDeviceRuleIpc, IAcknowledgebalRule
    {
        public SoftwarePackagesSelectedRule()
        {
            RuleType = RuleTypes.Info;
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device) return;

            // Any() stops at the first matching accessory, so the result is a yes-or-no value.
            var packagesCount = DeviceHelper.GetArticlesDirectlyInDevice<Accessory>(deviceGraph, device, true)
                .Where(acc => ProductService.IsMemberOfArticleGroup(acc.Mlfb, "SoftwarePagages")).Any();

            if (packagesCount)
            {
                ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Object = device,
                    Rule = this,
                    InvolvedObjects = new object[] { device.Name }
                });
            }
        }

        public override bool When()
        {
            // && keeps the device-type filter from running when the BaseDeviceRuleIpc gate fails.
            return base.When() && IterateDevices(device => DeviceTypes.Ipc.GetAll().Contains(device.DeviceTypeId));
        }
    }
}
