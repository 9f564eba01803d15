/*
 * Reports an informational message for every ET200_SP device with at least one rack-plugged module
 * in article group "ImHighSpeed". Nothing beyond the presence of such a module is checked. The
 * violation carries the device name as its only involved object.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    public class HighSpeedImS2RedundancyRule : BaseDeviceRuleEt200Sp
    {
        public HighSpeedImS2RedundancyRule()
        {
            RuleType = "Info";
        }

        private bool CheckModulesForHighSpeedIm(IEnumerable<Module> pluggedModules)
        {
            // Any stops at the first matching module, so one high-speed IM is enough.
            return pluggedModules.Any(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "ImHighSpeed"));
        }

        private bool DeviceContainsHighSpeedIm(Device device, ISolutionGraph deviceGraph)
        {
            var pluggedModules = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device);
            return CheckModulesForHighSpeedIm(pluggedModules);
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }

            if (!DeviceContainsHighSpeedIm(device, deviceGraph))
            {
                return;
            }

            // Because the rule type is "Info", this entry is a notice for each qualifying device
            // rather than a failure, and it adds no facts or retractions.
            ConstraintViolations.Add(new RuleConstraintViolation
            {
                Object = device,
                Rule = this,
                InvolvedObjects = new object[] { device.Name }
            });
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }
    }
}
