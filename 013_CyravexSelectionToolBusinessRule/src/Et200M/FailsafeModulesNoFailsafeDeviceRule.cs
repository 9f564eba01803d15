/*
 * Reports an error for an ET200_M device whose Failsafe property equals the Standard level
 * constant while at least one module of the Failsafe article group is plugged in its racks. A null
 * device, any other Failsafe value or no failsafe module skips the rule. A violation is recorded
 * once, and the device and its graph are retracted.
 */
namespace Cyravex.SelectionTool.Business.Rules.Et200M
{
    using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Business.Rules;
using Cyravex.Rule;
    using Cyravex.SelectionTool.Business.Rules.Et200M.Constants;

    public class FailsafeModulesNoFailsafeDeviceRule : BaseDeviceRuleEt200M
    {
        public FailsafeModulesNoFailsafeDeviceRule()
        {
            this.RuleType = RuleTypes.Error;
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            if(null == device)
            {
                return;
            }

            // A missing or non-string property yields null from the as cast, which takes this
            // early return unless the Standard constant is itself null.
            if (device.Properties.GetKeyValue("Failsafe") as string != FailsafeLevelsEt200M.Standard)
            {
                return;
            }

            var failsafeModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, ArticleProperties.Values.ArticleGroup.Failsafe, deviceGraph, this.ProductService);

            if (!failsafeModules.Any())
            {
                return;
            }

            ConstraintViolations.Add(new RuleConstraintViolation(device, this));

            this.FactLocator.Retract(device);
            this.FactLocator.Retract(deviceGraph);
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "ET200_M" == d.DeviceTypeId);
        }
    }
}
