/*
 * Adds an informational constraint violation to each S7_1500 device that has at least one module
 * in the "InputSize" article group. Devices without such modules, or with no device resolved, get
 * nothing. When() limits the rule to S7_1500 devices after the base check.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.Business.SelectionTool.Helper;

namespace Cyravex.SelectionTool.Business.Rules.S71500
{
    public class DeratingAnalogInputChannelRule : BaseDeviceRuleS71500, Cyravex.Business.Rules.IAcknowledgebalRule
    {
        public DeratingAnalogInputChannelRule()
        {
            RuleType = "Info";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            base.OnDeviceSelected(deviceGraph);

            var device = GetDevice(deviceGraph);
            if (device == null)
                return;

            // The Where query is deferred, and Any() stops at the first matching module. The
            // violation carries only the device and this rule, with no involved objects.
            var analogInputs = DeviceHelper.GetModules(deviceGraph, device).Where(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "InputSize"));
            if (analogInputs.Any() == false)
                return;

            ConstraintViolations.Add(new RuleConstraintViolation
            {
                Object = device,
                Rule = this,
            });
        }

        public override bool When()
        {
            if (base.When() == false)
                return false;

            return IterateDevices(d => "S7_1500" == d.DeviceTypeId);
        }
    }
}
