/*
 * Reports S7_1500_StarterKits devices whose article availability check fails, and only after the
 * starter-kit auto phase has completed. When requires the AllAutoRulesCompletedRule passed fact
 * and then filters devices by type. OnDeviceSelected adds a violation carrying the device name
 * directly, without queuing a when-result. Then only records this rule's passed fact.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.S71500_StarterKits.Auto;
using Cyravex.SelectionTool.Business.Rules.StarterKits;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.S71500_StarterKits
{
    public class ProductAvailabilityInfoRule : BaseProductAvailabilityInfoRule
    {
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();

            // Without a global solution graph, no check is made and no violation is added for this
            // device.
            if (null == solutionGraph)
            {
                return;
            }

            var device = GetDevice(deviceGraph);

            if (null == device)
            {
                return;
            }

            if (!GetDeviceArticleProductAvailability(device))
            {
                ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Object = device,
                    Rule = this,
                    InvolvedObjects = new object[] {device.Name}
                });
            }
        }

        public override void Then()
        {
            base.Then();

            FactLocator.Insert(new RulePassedFact<ProductAvailabilityInfoRule>(), this);
        }

        public override bool When()
        {
            if (base.When() == false)
            {
                return false;
            }

            var allAutoRulesCompletedFacts = FactLocator.Resolve<IRulePassedFact<AllAutoRulesCompletedRule>>(this);

            // No passed fact means the auto phase has not finished, so the rule does not fire yet.
            if (allAutoRulesCompletedFacts.Any() == false)
            {
                return false;
            }

            return IterateDevices(d => "S7_1500_StarterKits" == d.DeviceTypeId);
        }
    }
}
