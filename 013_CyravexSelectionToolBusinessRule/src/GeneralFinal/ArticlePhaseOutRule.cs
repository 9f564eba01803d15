/*
 * Runs for every device, since When passes IterateDevices a predicate that accepts all. For each
 * device the articles are scanned in order until the first one whose phase-out value reads true,
 * and a single warning carries the device name and that article.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.GeneralFinal
{
    /// <summary>
    /// Warns about a device that holds an article whose phase-out has started (the
    /// "ProductPhaseOutStarted" article property). The first such article is named.
    /// </summary>
    public class ArticlePhaseOutRule : PureBaseDeviceRule
    {
        public ArticlePhaseOutRule()
        {
            RuleType = "Warning";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }

            var article = deviceGraph.GetArticles<Article>(device)
                .FirstOrDefault(a => ProductService.GetArticlePropertyValue(a.Mlfb, ArticleProperties.Keys.ProductPhaseOutStarted).AsBool());
            // A device with no articles, or with none flagged, yields no warning.
            if (null == article)
            {
                return;
            }

            ConstraintViolations.Add(new RuleConstraintViolation
            {
                Object = device,
                Rule = this,
                InvolvedObjects = new object[] { device.Name, new TextId(article.Mlfb, TextId.TextTypes.ProductText) }
            });
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => true);
        }
    }
}
