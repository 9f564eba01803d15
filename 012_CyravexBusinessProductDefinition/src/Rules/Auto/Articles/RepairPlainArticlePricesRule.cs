/*
 * Changes the fixed price of plain articles from type LN to type L. When1 runs only when the
 * global graph has a selected product type. It checks each plain article in the first article
 * objects fact and keeps those whose fixed price has type LN. Then1 looks that LN price up again
 * for each kept article and sets its type to L.
 */
using System.Linq;
using Cyravex.Business.ProductDefinition.Exceptions;
using Cyravex.Business.ProductDefinition.Helper;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.Article;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
namespace Cyravex.Business.ProductDefinition.Rules.Auto.Articles
{
    public class RepairPlainArticlePricesRule : Base.BaseBusinessRule
    {
        public override void Then1()
        {
            foreach (var whenResult in WhenResults)
            {
                var article = whenResult.Object as Article;

                if (article != null)
                {
                    PriceHelper.GetFixedPriceForElement(FactLocator.ResolveGlobal<IProductDefinitionGraph>(), article,
                        PriceType.LN).PriceType = PriceType.L;
                }
            }
        }

        public override bool When1()
        {
            var articleFact = FactLocator.Resolve<ObjectsFact<Article>>(this).FirstOrDefault();

            if (articleFact == null) return false;

            var graph = FactLocator.ResolveGlobal<IProductDefinitionGraph>();

            // The rule fires only for graphs that have a selected product type.
            if (graph.GetSelectedProductType() == null) return false;

            foreach (var article in articleFact.Objects)
            {
                if (article.ArticleType == ArticleTypes.Plain)
                {
                    var prices = PriceHelper.GetFixedPricesForElement(graph, article);

                    // A plain article may carry at most one fixed price; more than one stops
                    // evaluation with an exception that names the first price.
                    if (prices.Count() > 1)
                        throw new TypeGraphIsInconsistentException("Only one price element was expected", prices.First());

                    if (prices.FirstOrDefault(price => price.PriceType == PriceType.LN) == null) continue;

                    WhenResults.Add(new RuleConstraint(article, this));
                }
            }

            if (WhenResults.Any())
                return true;

            return false;
        }
    }
}
