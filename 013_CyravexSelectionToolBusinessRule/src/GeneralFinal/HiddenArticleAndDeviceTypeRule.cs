using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.Rule;
using Cyravex.ServiceLocation;

namespace Cyravex.SelectionTool.Business.Rules.GeneralFinal
{
    /// <summary>
    /// Warns about a device whose device type, or one of whose articles, the current edition
    /// hides. The loader registers this rule only when some edition is enabled.
    /// </summary>
    public class HiddenArticleAndDeviceTypeRule : PureBaseDeviceRule
    {
        public HiddenArticleAndDeviceTypeRule()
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

            // The editions service is read from the service locator, as the loader does.
            var editionsService = ServiceLocator.Current.GetInstance<IEditionsService>();
            if (editionsService.GetHiddenDeviceTypes().Contains(device.DeviceTypeId))
            {
                ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this, InvolvedObjects = new object[] { device.Name } });
                return;
            }

            var hiddenMlfbs = editionsService.GetHiddenMlfbs();
            var hiddenArticle = deviceGraph.GetArticles<Article>(device).FirstOrDefault(article => hiddenMlfbs.Contains(article.Mlfb));
            if (null != hiddenArticle)
            {
                ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Object = device,
                    Rule = this,
                    InvolvedObjects = new object[] { device.Name, new TextId(hiddenArticle.Mlfb, TextId.TextTypes.ProductText) }
                });
            }
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => true);
        }
    }
}
