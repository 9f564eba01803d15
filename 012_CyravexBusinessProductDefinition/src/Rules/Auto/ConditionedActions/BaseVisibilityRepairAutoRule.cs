/*
 * Finds condition expressions of conditioned actions that lack a right operand and that a helper
 * flags as dangerous, and hands each one to a subclass hook. When1 drives the scan and reports a
 * match if the hook recorded any results. GetConditionsToRepair then regroups those results per
 * action for the subclass's repair step. The two are linked only through WhenResults, so the hook
 * must record Tuple<ConditionedAction, ConditionExpression> objects for the grouping to see them.
 */
#region

using System;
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
    public abstract class BaseVisibilityRepairAutoRule : BaseRule
    {
        #region Public

        public override bool When1()
        {
            var objectFacts = FactLocator.Resolve<ObjectsFact<ConditionedAction>>(this);
            var productDefinitionGraph = FactLocator.ResolveGlobal<IProductDefinitionGraph>();

            foreach (var objectFact in objectFacts)
            {
                // ToList copies the objects and the expressions before iterating, so each loop
                // runs over a fixed list while the hook is being called.
                foreach (var conditionedAction in objectFact.Objects.ToList())
                {
                    foreach (var expression in productDefinitionGraph.GetConditionExpressions(conditionedAction).ToList())
                    {
                        var rightOperand = productDefinitionGraph.GetOperands(expression).ToList()
                            .FirstOrDefault(op => op.Position == OperandPositions.Right);

                        // Both tests must hold: an expression that has any right operand is
                        // skipped, whatever the helper reports.
                        if ((rightOperand == null) &&
                            ConditionedActionHelper.LooksDangerous(expression, productDefinitionGraph))
                        {
                            When(productDefinitionGraph, expression, conditionedAction);
                        }
                    }
                }
            }

            // True only if the subclass hook has added at least one entry to WhenResults.
            return WhenResults.Count > 0;
        }

        #endregion Public

        #region Protected

        protected abstract void When(IProductDefinitionGraph productDefinitionGraph,
            ConditionExpression expression,
            ConditionedAction conditionedAction);

        protected Dictionary<ConditionedAction, List<ConditionExpression>> GetConditionsToRepair()
        {
            var conditionsToRepair = new Dictionary<ConditionedAction, List<ConditionExpression>>();

            // Results whose object is not this tuple type are ignored. Example: results (A, e1),
            // (B, e2), (A, e3) give A → [e1, e3] and B → [e2], keeping the order within each list.
            foreach (var result in WhenResults)
            {
                if (result.Object is Tuple<ConditionedAction, ConditionExpression> tuple)
                {
                    if (conditionsToRepair.ContainsKey(tuple.Item1))
                    {
                        conditionsToRepair[tuple.Item1]
                            .Add(tuple.Item2);
                    }
                    else
                    {
                        var list = new List<ConditionExpression>();
                        list.Add(tuple.Item2);
                        conditionsToRepair.Add(tuple.Item1, list);
                    }
                }
            }

            return conditionsToRepair;
        }

        #endregion Protected
    }
}
