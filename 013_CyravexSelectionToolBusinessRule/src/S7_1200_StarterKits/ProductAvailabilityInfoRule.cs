/*
 * Reports S7_1200_StarterKits devices whose article is not available as constraint violations.
 * When only proceeds once the passed fact from AllAutoRulesCompletedRule exists, and then filters
 * devices by type. OnDeviceSelected checks each device's article availability and records a
 * violation for a failing device. Then publishes this rule's own passed fact.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.S7_1200_StarterKits.Auto;
using Cyravex.SelectionTool.Business.Rules.StarterKits;
using Logger = Cyravex.Logging.Logger;

namespace Cyravex.SelectionTool.Business.Rules.S7_1200_StarterKits
{
	public class ProductAvailabilityInfoRule : BaseProductAvailabilityInfoRule
	{
        /// <inheritdoc />
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            ISolutionGraph solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            // Without a global solution graph the device is skipped entirely, although the graph
            // is not otherwise used here.
            if (null == solutionGraph)
            {
                return;
            }

            Device device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }

            if (!GetDeviceArticleProductAvailability(device))
            {
                // The violation carries the device as its object and the device name as its only
                // involved object.
                ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Object = device,
                    Rule = this,
                    InvolvedObjects = new object[] { device.Name },
                });
            }
        }

        /// <inheritdoc />
        public override void Then()
        {
            base.Then();

            FactLocator.Insert(new RulePassedFact<ProductAvailabilityInfoRule>(), this);
        }

        /// <inheritdoc />
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }
            
            var allAutoRulesCompletedFacts = FactLocator.Resolve<IRulePassedFact<AllAutoRulesCompletedRule>>(this);
            // No passed fact means the Auto stage has not finished, so availability is not checked
            // yet.
            if (!allAutoRulesCompletedFacts.Any())
            {
                return false;
            }

            return IterateDevices(d => "S7_1200_StarterKits" == d.DeviceTypeId);
        }
    }
}
