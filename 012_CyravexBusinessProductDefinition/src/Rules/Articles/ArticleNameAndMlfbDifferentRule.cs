/*
 * Reports each article whose Name differs from its DefaultMlfb. When1 collects these mismatches
 * from the first article objects fact into WhenResults, and Then1 turns each one into a violation
 * that carries the DefaultMlfb and then the Name.
 */
using System.Linq;
using Cyravex.Business.ProductDefinition.Helper;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.Article;
using Cyravex.Rule;
using Cyravex.Rule.Fact;

namespace Cyravex.Business.ProductDefinition.Rules.Articles
{
    public class ArticleNameAndMlfbDifferentRule : Base.BaseBusinessRule
    {
        public override void Then1()
        {
            foreach (var article in WhenResults.Select(whenResult => whenResult.Object).OfType<Article>())
            {
                var ruleConstraintViolation = new RuleConstraintViolation(article, this)
                {
                    InvolvedObjects = new object[] { article.DefaultMlfb, article.Name }
                };
                ConstraintViolations.Add(ruleConstraintViolation);
            }
        }

        public override bool When1()
        {
            var articleFact = FactLocator.Resolve<ObjectsFact<Article>>(this).ToList().FirstOrDefault();

            // With no article fact there is nothing to compare, so the rule does not fire.
            if (articleFact == null) return false;

            foreach (var article in articleFact.Objects)
            {
                if (article.Name != article.DefaultMlfb)
                {
                    WhenResults.Add(new RuleConstraint(article, this));
                }
            }

            // Fires when WhenResults holds any entry, for example an article named A whose
            // DefaultMlfb is B.
            if (WhenResults.Any())
                return true;

            return false;
        }
    }
}
