using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.OtherDevices.Auto
{
    /// <summary>
    /// Auto rule that takes the placeholder article "OtherDeviceArticle" of other devices off the
    /// order list; it only carries the device's interfaces.
    /// </summary>
    public class RemoveDummyOtherDeviceArticleFromOrderListAutoRule : BaseDeviceAutoRule
    {
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }

            var dummyArticles = DeviceHelper.GetArticlesDirectlyInDevice<Article>(deviceGraph, device, false)
                .Where(article => Mlfbs.OtherDevice.DummyArticle == article.Mlfb && article.IsOrder).ToList();
            if (!dummyArticles.Any())
            {
                return;
            }

            foreach (var article in dummyArticles)
            {
                article.IsOrder = false;
            }

            RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, SolutionGraph, FactLocator);
        }

        public override void Then()
        {
            base.Then();

            MarkAsDone<RemoveDummyOtherDeviceArticleFromOrderListAutoRule>();
        }

        public override bool When()
        {
            if (base.When())
            {
                IterateDevices(d => "OtherDevice" == d.DeviceTypeId);
            }

            // Returns true even when no other device exists, so Then always marks the rule done.
            return true;
        }
    }
}
