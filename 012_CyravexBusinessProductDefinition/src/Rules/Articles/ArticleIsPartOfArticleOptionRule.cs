/*
 * Flags articles that are being removed while an article option value still aggregates them. When1
 * reads every removal fact for input elements and keeps only the articles. For each article with
 * an aggregating edge from an ArticleOptionValue, it resolves that value's option and the option's
 * group from the global graph and stores the four objects as a tuple. Then1 reports every stored
 * tuple as a constraint violation on the article.
 */
using Cyravex.Business.ProductDefinition.Exceptions;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.Article;
using Cyravex.Business.ProductDefinition.Model.BaseObjects;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Graph;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using System;
using System.Linq;

namespace Cyravex.Business.ProductDefinition.Rules.Articles
{
    public class ArticleIsPartOfArticleOptionRule : Base.BaseBusinessRule
    {
        public override void Then1()
        {
            foreach (var tupel in
                WhenResults
                    .Select(whenResult => whenResult.Object)
                    .OfType
                    <
                        Tuple<Article,
                            Group,
                            Option,
                            ArticleOptionValue
                            >
                        >())
            {
                // The violation names the option first and the group second; the option value
                // itself is not passed on.
                var ruleConstraintViolation = new RuleConstraintViolation(tupel.Item1, this)
                                                  {
                                                      InvolvedObjects =
                                                          new object[] { tupel.Item3.Name, tupel.Item2.Name }
                                                  };
                ConstraintViolations.Add(ruleConstraintViolation);
            }
        }

        public override bool When1()
        {
            // Removal facts are resolved for this rule; when there are none the loop is skipped
            // and When1 returns false.
            var removedItemsFact = FactLocator.Resolve<ObjectRemoveFact<InputElement>>(this);
            var graph = FactLocator.ResolveGlobal<IProductDefinitionGraph>();
            var found = false;

            foreach (var removedElementFact in removedItemsFact)
            {
                var article = removedElementFact.Object as Article;

                // Removed input elements that are not articles are not checked by this rule.
                if (article == null) continue;

                //Get edges between option values and article
                var optionEdge = article.Edges.FirstOrDefault(edge => edge.Source is ArticleOptionValue && edge.Aggregation == AggregationType.Aggregation);

                var arrticleOptionValue = optionEdge?.Source as ArticleOptionValue;

                // An article without such an aggregating edge belongs to no option value, so its
                // removal raises nothing.
                if (arrticleOptionValue == null)
                    continue;

                //Get group and option from option value
                var baseOption = graph.GetOption(arrticleOptionValue);
                var group = graph.GetGroup(baseOption);

                var result = new Tuple<Article, Group, Option, ArticleOptionValue>(article, group, baseOption, arrticleOptionValue);
                WhenResults.Add(new RuleConstraint(result, this));
                // Every removed article still in use is reported in this evaluation.
                found = true;
            }

            return found;
        }
    }
}
