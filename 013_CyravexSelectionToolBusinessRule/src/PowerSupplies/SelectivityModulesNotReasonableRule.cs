/*
 * Raises a warning for each power supply device that has both a current distribution count and a
 * selectivity required count set. It runs only after the power supply auto rules have completed.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.PowerSupplies
{
    public class SelectivityModulesNotReasonableRule : BaseDeviceRule
    {
        public SelectivityModulesNotReasonableRule()
        {
            RuleType = "Warning";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            if (null == device)
                return;

            var currentDistributionCount = (device.GetProperty(ArticleProperties.Keys.CurrentDistributionCount))?.ToString();
            var selectivityRequiredCount = (device.GetProperty(ArticleProperties.Keys.SelectivityRequiredCount))?.ToString();

            // A device that lacks either property, or has it as an empty string, gets no
            // violation; otherwise both values go into InvolvedObjects.
            if (string.IsNullOrEmpty(currentDistributionCount) || string.IsNullOrEmpty(selectivityRequiredCount))
            {
                return;
            }

            ConstraintViolations.Add(new RuleConstraintViolation
            {
                Object = device,
                Rule = this,
                InvolvedObjects = new object[] { currentDistributionCount, selectivityRequiredCount }
            });
        }

        public override bool When()
        {
            if (!base.When()) // WhenPart not successful
                return false;

            if (!IsDone<Auto.AllAutoRulesCompletedRule>())
            {
                return false;
            }

            // The rule marks itself done before iterating, so it counts as done even when no power
            // supply device is found.
            MarkAsDone<SelectivityModulesNotReasonableRule>();
            return IterateDevices(d => DeviceTypes.PowerSupplies.GetAll().Contains(d.DeviceTypeId));
        }
    }
}
