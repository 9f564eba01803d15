/*
 * Deletes article containers that hold no article. When runs only after the order-delta rule has
 * inserted its passed fact, so containers emptied by those deletions are also caught. It collects
 * every empty container as a constraint, and Then removes them and inserts this rule's own passed
 * fact.
 */
using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.GeneralFinal
{
    /// <summary>
    ///   Deletes all article containers that have no article
    /// </summary>
    public class DeleteEmptyArticleContainersAutoRule : BaseDeviceAutoRule
    {
        #region Methods

        public override void Then()
        {
            base.Then();

            ISolutionGraph solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            if (solutionGraph == null)
            {
                throw new NullReferenceException("solutionGraph");
            }

            foreach (ArticleContainer articleContainer in GetWhenResultObjects<ArticleContainer>())
            {
                solutionGraph.Remove(articleContainer);
            }

            FactLocator.Insert(new RulePassedFact<DeleteEmptyArticleContainersAutoRule>(), this);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            // Without the order-delta rule's passed fact this rule does not match, which fixes the
            // order of the two rules. Removed deltas can leave containers empty that would
            // otherwise be missed.
            IRulePassedFact<DeleteContextlessOrderDeltasAutoRule> deleteContextLessOrderDeltasFact =
                FactLocator.Resolve<IRulePassedFact<DeleteContextlessOrderDeltasAutoRule>>(this).FirstOrDefault();
            if (null == deleteContextLessOrderDeltasFact)
            {
                return false;
            }

            ISolutionGraph solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            if (solutionGraph == null)
            {
                throw new NullReferenceException("solutionGraph");
            }
            foreach (ArticleContainer articleContainer in solutionGraph.GetArticleContainers())
            {
                // A container counts as empty when the helper yields no Article of any kind for
                // it.
                if (!ArticleContainerHelper.GetArticles<Article>(solutionGraph, articleContainer).Any())
                {
                    WhenResults.Add(new RuleConstraint(articleContainer, this));
                }
            }

            // True even with no empty containers, so Then runs and records the passed fact.
            return true;
        }

        #endregion Methods
    }
}
