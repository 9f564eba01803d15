/*
 * Flags conditioned actions whose expressions are malformed or point at nodes missing from the
 * product definition graph. When1 walks every resolved ConditionedAction fact and asks the graph
 * for each action's expressions and their operands. It adds a RuleConstraint holding the action
 * for each problem found. Then1 turns each such entry into an error violation labelled with the
 * action's sorting and name.
 */
using System.Linq;
using Cyravex.Business.ProductDefinition.Helper;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.ConditionedActions;
using Cyravex.Business.ProductDefinition.Rules.Base;
using Cyravex.Rule;
using Cyravex.Rule.Fact;

namespace Cyravex.Business.ProductDefinition.Rules.ConditionedActions
{
    /// <summary>
    /// prüft ob die condition zulässig ist
    /// condition muss operand(s) und/oder operator beinhalten, condition muss erreichbar sein, operand(s) müssen erreichbar sein
    /// </summary>
    public class ConditionedActionIsValidRule : BaseBusinessRule
    {
        /// <summary>
        /// Decides whether an expression may have fewer than two operands. It may if its operator
        /// itself compares to null, or if it is a FilterByProperty or FilterByRegex action operator
        /// whose Comparator compares to null; any other case returns false.
        /// </summary>
        private static bool ComparesToNull(Expression expression)
        {
            var op = expression.GetOperator();
            if (ConditionedActionHelper.ComparesToNull(op))
            {
                return true;
            }

            if (op is ActionOperators)
            {
                var actionOp = (ActionOperators) op;
                if (actionOp == ActionOperators.FilterByProperty || actionOp == ActionOperators.FilterByRegex)
                {
                    return ConditionedActionHelper.ComparesToNull(expression.Comparator);
                }
            }

            return false;
        }

        public override void Then1()
        {
            foreach (var whenResult in WhenResults)
            {
                var constraint = whenResult.Object as ConditionedAction;
                if (constraint == null)
                {
                    continue;
                }

                var constraintViolation = new RuleConstraintViolation(constraint, this);
                // The caption is sorting, a spaced dash and name; for example, sorting 3 and name
                // Foo give "3 - Foo".
                constraintViolation.InvolvedObjects = new object[] {constraint.Sorting + " - " + constraint.Name};
                ConstraintViolations.Add(constraintViolation);
            }
        }

        public override bool When1()
        {
            var conditionedActionFacts = FactLocator.Resolve<ObjectsFact<ConditionedAction>>(this);
            var graph = FactLocator.ResolveGlobal<IProductDefinitionGraph>();
            foreach (var conditionedActionFact in conditionedActionFacts)
            {
                foreach (var conditionedAction in conditionedActionFact.Objects)
                {
                    var expressions = graph.GetExpressions(conditionedAction).ToList();
                    foreach (var expression in expressions)
                    {
                        var operands = graph.GetOperands(expression).ToList();
                        // Findings are not merged. An expression with no operands that does not
                        // compare to null is added here and again below, and each entry later
                        // yields its own violation.
                        if (operands.Count == 0)
                        {
                            WhenResults.Add(new RuleConstraint(conditionedAction, this));
                        }

                        if (operands.Count < 2)
                        {
                            if (!ComparesToNull(expression))
                            {
                                WhenResults.Add(new RuleConstraint(conditionedAction, this));    
                            }
                        }

                        foreach (var operand in operands)
                        {
                            // An operand whose source equals its target is skipped. Otherwise a
                            // null target, or a target the graph does not contain, counts as
                            // unreachable and is recorded once per operand.
                            if (operand.Source != operand.Target && (operand.Target == null || !graph.ExistsNode(operand.Target)))
                            {
                                WhenResults.Add(new RuleConstraint(conditionedAction, this));
                            }
                        }
                    }
                }
            }

            return WhenResults.Count > 0;
        }
    }
}
