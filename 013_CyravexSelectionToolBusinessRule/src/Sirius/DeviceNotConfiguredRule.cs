/*
 * Warns about Sirius devices that hold no articles. When marks the rule as done and walks the
 * devices whose type id is in DeviceTypes.Sirius.All. For each selected device graph,
 * OnDeviceSelected records a conformity if the device has any article, and otherwise a constraint
 * violation that carries the device name.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Sirius
{
    public class DeviceNotConfiguredRule : PureBaseDeviceRule
    {
        public DeviceNotConfiguredRule()
        {
            RuleType = RuleTypes.Warning;
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            var articles = deviceGraph.GetArticles<Article>(device, false);
            var articlesExists = articles.Any();

            if (articlesExists)
            {
                Conformities.Add(new RuleConformity
                {
                    Object = device,
                    Rule = this
                });
            }
            else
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
            if (!base.When())
                return false;

            // Marked as done before the iteration, so this happens even when no Sirius device
            // matches.
            MarkAsDone<DeviceNotConfiguredRule>();
            return IterateDevices(d => DeviceTypes.Sirius.All.Contains(d.DeviceTypeId));
        }
    }
}
