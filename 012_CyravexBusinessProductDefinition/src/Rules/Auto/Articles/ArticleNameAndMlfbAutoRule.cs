/*
 * Repairs article names automatically. When1 selects each article from the first article objects
 * fact whose Name differs from its Mlfb or from its DefaultMlfb. Then1 logs each change and
 * overwrites Name with DefaultMlfb.
 */
using System;
using System.Linq;
using Cyravex.Business.ProductDefinition.Model.Article;
using Cyravex.Rule;
using Cyravex.Rule.Fact;

namespace Cyravex.Business.ProductDefinition.Rules.Auto.Articles
{
    public class ArticleNameAndMlfbAutoRule : Base.BaseRule
    {
        public override bool When1()
        {
            var fact = FactLocator.Resolve<ObjectsFact<Article>>(this).ToList().FirstOrDefault();

            if (fact == null) return false;

            foreach (var article in fact.Objects)
            {
                // Either mismatch selects the article: Name A, Mlfb A and DefaultMlfb B is picked,
                // and Then1 renames it to B.
                if (article.Name != article.Mlfb || article.Name != article.DefaultMlfb) //unequal mlfb definitions
                {
                    WhenResults.Add(new RuleConstraint(article, this));
                }
            }

            return WhenResults.Any();
        }

        public override void Then1()
        {
            foreach (var modifyArticle in WhenResults.Select(whenResult => whenResult.Object).OfType<Article>()) 
            {
                Logger.Info(String.Format("Article name fixed for {0}: '{1}' => '{2}'", modifyArticle.DefaultMlfb, modifyArticle.Name, modifyArticle.DefaultMlfb), modifyArticle);
                modifyArticle.Name = modifyArticle.DefaultMlfb; 
            }
        }

        /// <summary>
        /// Resolved from the service locator on every access instead of being held in a field.
        /// </summary>
        private Logging.ILogger Logger
        {
            get { return ServiceLocation.ServiceLocator.Current.GetInstance<Logging.ILogger>(); }
        }
    }
}
