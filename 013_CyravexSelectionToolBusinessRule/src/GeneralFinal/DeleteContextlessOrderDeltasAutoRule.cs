/*
 * Deletes order deltas from the solution graph when no other article under the same parent has
 * their Mlfb. When collects such deltas as rule constraints and Then removes each collected delta.
 * Then also inserts a passed fact for this rule, and the empty-container rule waits for that fact
 * before it runs.
 */
using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.GeneralFinal
{
    /// <summary>
    ///   Order Deltas that have no referenced article with the same mlfb shall be deleted
    ///   This can happen due to forward and backwards referencing
    /// </summary>
    public class DeleteContextlessOrderDeltasAutoRule : BaseDeviceAutoRule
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

            foreach (OrderDelta orderDelta in GetWhenResultObjects<OrderDelta>())
            {
                solutionGraph.Remove(orderDelta);
            }

            FactLocator.Insert(new RulePassedFact<DeleteContextlessOrderDeltasAutoRule>(), this);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            ISolutionGraph solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            if (solutionGraph == null)
            {
                throw new NullReferenceException("solutionGraph");
            }

            foreach (OrderDelta orderDelta in solutionGraph.GetIdentifiables<OrderDelta>())
            {
                // An order delta with no parent is skipped, so it is never marked for deletion.
                Identifiable parent = solutionGraph.GetParent(orderDelta);
                if (null == parent)
                {
                    continue;
                }

                // Other order deltas under the same parent are filtered out, so only a real
                // article can keep a delta alive. For example, a parent holding two deltas with
                // Mlfb X and no article X marks both deltas.
                if (!solutionGraph.GetChildren<Article>(parent, false).Where(article => !(article is OrderDelta))
                    .Any(article => article.Mlfb == orderDelta.Mlfb))
                {
                    WhenResults.Add(new RuleConstraint(orderDelta, this));
                }
            }

            // Returns true even when nothing was marked, so Then still runs and the passed fact is
            // always inserted.
            return true;
        }

        #endregion Methods
    }
}
