/*
 * Error rule for devices created by the sizer. It flags a device that has neither a stored sizer
 * base CPU order number nor a sizer-created CPU plugged in its racks. It then retracts the device
 * and its graph from the facts.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.Base
{
    public class BaseSizerNotChangeableRule : PureBaseDeviceRule
    {
        public BaseSizerNotChangeableRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var thisDevice = GetDevice(deviceGraph);
            // Only devices carrying the CreatedBySizer key are recorded for Then. The key's value
            // is not read.
            if (!thisDevice.Properties.ContainsKey(GraphProperties.Device.CreatedBySizer))
            {
                return;
            }

            WhenResults.Add(new RuleConstraint(deviceGraph, this));
        }

        public override void Then()
        {
            foreach (var deviceGraph in GetWhenResultObjects<ISolutionGraph>())
            {
                var device = GetDevice(deviceGraph);

                // A stored SizerBasisCpuMlfb value is enough to pass.
                if (!string.IsNullOrEmpty(GraphPropertiesHelper.GetStringPropery(device, "SizerBasisCpuMlfb")))
                {
                    continue;
                }

                // Looks only at plugged articles marked CreatedBySizer and checks whether any of
                // them is in the CPU article group.
                var hasSizerCpu = DeviceHelper.GetArticlesPluggedInRacks(deviceGraph, device).Where(article => article.Properties.ContainsKey(GraphProperties.Article.CreatedBySizer)).ToList().FirstOrDefault(article=>
                    ProductService.IsMemberOfArticleGroup(article.Mlfb, ArticleProperties.Values.ArticleGroup.CPU)) != null;

                if (hasSizerCpu)
                {
                    continue;
                }

                // The violation is added first. The device and its graph are then retracted, so
                // later rules no longer see them as facts.
                ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this });
                FactLocator.Retract(device);
                FactLocator.Retract(deviceGraph);
            }
        }
    }
}
