/*
 * Reports articles that are not flagged for delivery but are still aggregated by an article option
 * value. When1 takes the first article objects fact and walks the articles whose Delivery flag is
 * false. For the first one with an aggregating edge from an ArticleOptionValue, it looks up that
 * value's option and the option's group in the global graph and stores all four as a tuple. Then1
 * turns each stored tuple into a constraint violation on the article that names the article, group
 * and option.
 */
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.Article;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Graph;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using System;
using System.Linq;

namespace Cyravex.Business.ProductDefinition.Rules.Articles
{
    public class ArticleInOptionListWithoutDeliveryFlagRule : Base.BaseBusinessRule
    {
        public override void Then1()
        {
            foreach (var tuple in
                WhenResults
                    .Select(whenResult => whenResult.Object)
                    .OfType<Tuple<Article, Group, Option, ArticleOptionValue>>())
            {
                var ruleConstraintViolation = new RuleConstraintViolation(tuple.Item1, this)
                {
                    InvolvedObjects = new object[] { tuple.Item1.Name, tuple.Item2.Name, tuple.Item3.Name }
                };
                ConstraintViolations.Add(ruleConstraintViolation);
            }
        }

        public override bool When1()
        {
            var graph = FactLocator.ResolveGlobal<IProductDefinitionGraph>();

            var flagArticlesFact = FactLocator.Resolve<ObjectsFact<Article>>(this).FirstOrDefault();
            // Without an article objects fact there is nothing to check, so the rule does not
            // fire.
            if (flagArticlesFact == null) return false;

            foreach (var article in
                flagArticlesFact.Objects
                    .OfType<Article>()
                    .Where(article => !article.Delivery))
            {
                var optionEdge = article.Edges.FirstOrDefault(edge => edge.Source is ArticleOptionValue && edge.Aggregation == AggregationType.Aggregation);

                var arrticleOptionValue = optionEdge?.Source as ArticleOptionValue;

                if (arrticleOptionValue == null)
                    continue;

                var baseOption = graph.GetOption(arrticleOptionValue);
                var group = graph.GetGroup(baseOption);

                var result =
                    new Tuple<Article, Group, Option, ArticleOptionValue>(article, group, baseOption,
                        arrticleOptionValue);
                WhenResults.Add(new RuleConstraint(result, this));
                // Returning here ends the loop, so one evaluation records at most one article even
                // when several match.
                return true;
            }

            return false;
        }
    }
}
