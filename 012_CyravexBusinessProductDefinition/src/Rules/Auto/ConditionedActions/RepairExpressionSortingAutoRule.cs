/*
 * Collects the action expressions of each conditioned action in the resolved facts whenever there
 * are at least two of them, and in Then1 hands each such set to SortHelper.Reorder. When1 stores
 * each set as its own constraint, and Then1 reads the sets back from WhenResults, so it acts only
 * on sets found by an earlier When1.
 */
#region

using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.ProductDefinition.Helper;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.ConditionedActions;
using Cyravex.Business.ProductDefinition.Rules.Base;
using Cyravex.Rule;
using Cyravex.Rule.Fact;

#endregion

namespace Cyravex.Business.ProductDefinition.Rules.Auto.ConditionedActions
{
    /// <summary>
    ///    This rule tries to solve issues where more than one expression of a condition has a same sorting number.
    ///    It does not solve issues where sorting does not start at 0 or has gaps in numbers.
    /// </summary>
    public class RepairExpressionSortingAutoRule : BaseRule
    {
        #region Public

        public override bool When1()
        {
            var productDefinitionGraph = FactLocator.ResolveGlobal<IProductDefinitionGraph>();
            var objectFacts = FactLocator.Resolve<ObjectsFact<ConditionedAction>>(this);

            // Actions with zero or one action expression are skipped. No sorting numbers are
            // compared at this point.
            foreach (var actionExpressions in objectFacts
                                              .Select(objectFact => objectFact.Objects)
                                              .SelectMany(conditionedActions =>
                                                  conditionedActions.Select(productDefinitionGraph
                                                                            .GetActionExpressions))
                                              .Where(HasAtLeastTwoElements))
            {
                WhenResults.Add(new RuleConstraint(actionExpressions, this));
            }

            return WhenResults.Count > 0;
        }

        #endregion Public

        #region Protected

        static bool HasAtLeastTwoElements(IEnumerable<ActionExpression> expressions)
        {
            // Skip(1).Any() stops at the second element instead of counting them all: [a] gives
            // false, [a, b] gives true, and an empty sequence gives false.
            return expressions.Skip(1)
                              .Any();
        }

        public override void Then1()
        {
            // OfType drops results that hold any other type of object.
            foreach (var actionExpressions in WhenResults.Select(result => result.Object)
                                                         .OfType<IEnumerable<ActionExpression>>())
            {
                SortHelper.Reorder(actionExpressions);
            }
        }

        #endregion Protected
    }
}
