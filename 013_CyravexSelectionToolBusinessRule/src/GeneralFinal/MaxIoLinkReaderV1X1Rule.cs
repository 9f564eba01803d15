/*
 * Checks every IO-Link master against its reader limit. When gathers all "IoLinkDevice"
 * connections and groups them by source. For each source it counts how many targets are devices
 * that carry a reader article, and it stores one constraint per master that is over its limit.
 * Then turns each stored constraint into a violation with the same involved objects.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.GeneralFinal
{
    /// <summary>
    /// Reports an error when more readers of the article group "IoLinkReaderV1.1" are connected to
    /// one IO-Link master module than its "MaxReaderCount" allows. Masters without that value pass.
    /// </summary>
    public class MaxIoLinkReaderV1X1Rule : BaseRule
    {
        public MaxIoLinkReaderV1X1Rule()
        {
            RuleType = "Error";
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            // An IO-Link device link points from the master module to the connected device.
            foreach (var group in SolutionGraph.GetConnections("IoLinkDevice").GroupBy(connection => connection.Source).ToList())
            {
                // Sources that aren't articles are skipped, because the limit is read from an
                // article's Mlfb.
                var master = group.Key as Article;
                if (null == master)
                {
                    continue;
                }

                // This counts connections, not distinct devices. A target that isn't a device, or
                // a device with no article in the reader group, adds nothing. Example: three
                // reader devices against a "MaxReaderCount" of 2 gives 3 > 2 and an error, while
                // exactly 2 passes.
                var readerCount = group.Select(connection => connection.Target as Device)
                    .Count(device => null != device && SolutionGraph.GetArticles<Article>(device)
                                         .Any(article => ProductService.IsMemberOfArticleGroup(article.Mlfb, ArticleProperties.Values.ArticleGroup.IoLinkReaderV1X1)));
                var maxReaderCount = ProductService.GetArticlePropertyValue(master.Mlfb, ArticleProperties.Keys.MaxReaderCount);
                if (maxReaderCount.IsNull || readerCount <= maxReaderCount.AsInt())
                {
                    continue;
                }

                var device = SolutionGraph.GetDevice(master);
                // The violation is tied to the device that holds the master when there is one, and
                // otherwise to the master article itself.
                WhenResults.Add(new RuleConstraint(null == device ? (object)master : device, this)
                {
                    InvolvedObjects = new object[] { new TextId(master.Mlfb, TextId.TextTypes.ProductText), readerCount, maxReaderCount.AsInt() }
                });
            }

            return WhenResults.Any();
        }

        public override void Then()
        {
            base.Then();

            foreach (var result in WhenResults.ToList())
            {
                ConstraintViolations.Add(new RuleConstraintViolation(result.Object, this) { InvolvedObjects = result.InvolvedObjects });
            }
        }
    }
}
