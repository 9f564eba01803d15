using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.S7_1200
{
    /// <summary>
    /// Warns when no CPU is found in any slot of any rack of the device.
    /// </summary>
    public class NoCpuRule : BaseDeviceRuleS71200
    {
        public NoCpuRule()
        {
            RuleType = RuleTypes.Warning;
        }

        /// <summary>
        /// There is no null check on the device here, unlike the sibling rules.
        /// </summary>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            // Select the device
            var device = GetDevice(deviceGraph);

            // Select all racks for the found device.
            var racks = DeviceHelper.GetRacks(deviceGraph, device, false);

            // Iterate all racks
            foreach (var rack in racks)
            {
                // Iterate all slots in the specific rack
                foreach (var slot in RackHelper.GetSlots(deviceGraph, rack))
                {
                    // Iterate all articles in the specific slot.
                    foreach (var article in SlotHelper.GetArticles(deviceGraph, slot, false, false))
                    {
                        // If an article is a member in a cpu group, this rule succeeds
                        // because there is an cpu placed within any of the slots.
                        if (ProductService.IsMemberOfArticleGroup(article.Mlfb, ArticleProperties.Values.ArticleGroup.CPU))
                            return;
                    }
                }
            }

            // If this rule is invoked without any
            // stop, there is no cpu in any valid
            // position which will be validated on
            // the whole model. This will result
            // in a constraint violation.
            ConstraintViolations.Add(new RuleConstraintViolation
            {
                Object = device,
                Rule = this
            });
        }

        public override bool When()
        {
            if (!base.When()) return false;

            return IterateDevices(d => d.DeviceTypeId == "S7_1200");
        }
    }
}
