/*
 * Reports condition expressions that apply IsNull or IsNotNull to a numeric option. When1 scans
 * the condition expressions of every resolved ConditionedAction and records a tuple of action,
 * option and operator for each hit. Then1 groups those tuples per action through
 * GetViolationConditions and emits one error violation per tuple.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.BaseObjects;
using Cyravex.Business.ProductDefinition.Model.ConditionedActions;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Business.ProductDefinition.Rules.Base;
using Cyravex.Rule;
using Cyravex.Rule.Fact;

namespace Cyravex.Business.ProductDefinition.Rules.ConditionedActions
{
    public class OperatorNotAllowedRule : BaseBusinessRule
    {
        public override bool When1()
        {
            var facts = FactLocator.Resolve<ObjectsFact<ConditionedAction>>(this);
            var graph = FactLocator.ResolveGlobal<IProductDefinitionGraph>();

            foreach (var fact in facts)
            {
                foreach (var conditedAction  in fact.Objects)
                {
                    // Only the condition side is examined here, not the action expressions.
                    var expressions = graph.GetConditionExpressions(conditedAction).ToList();

                    foreach (var expression in expressions)
                    {
                        // Only the first operand in the left position is tested; any further left
                        // operands and all right operands are ignored.
                        var leftOperand = graph.GetOperands(expression).ToList().FirstOrDefault(op => op.Position == OperandPositions.Left);

                        // With no left operand, or one targeting anything other than an
                        // OptionNumber, the expression goes unreported whatever its operator.
                        if (leftOperand != null && leftOperand.Target is OptionNumber)
                        {
                            if (expression.Operator == CompareOperators.IsNull || expression.Operator == CompareOperators.IsNotNull)
                            {
                                var violationObject = new Tuple<ConditionedAction, Option, CompareOperators>(conditedAction, leftOperand.Target as Option, expression.Operator);
                                WhenResults.Add(new RuleConstraint(violationObject, this));
                            }
                        }
                    }
                }
            }

            return WhenResults.Count > 0;
        }

        public override void Then1()
        {
            var constraints = GetViolationConditions();
            foreach (var constraint in constraints)
            {
                var setter = constraint.Key;
                // The caption joins the action's sorting and name; for example, sorting 2 and name
                // Price give "2 - Price". It is repeated on every violation of that action.
                var setterCaption = string.Format("{0} - {1}", setter.Sorting, setter.Name);
                foreach (var tuple in constraint.Value)
                {
                    var leftOperand = tuple.Item1;
                    var leftComparator = tuple.Item2;

                    var constraintViolation = new RuleConstraintViolation(setter, this);
                    // The involved objects are the caption, the option's name and type, and the
                    // operator text. An action that null-checks two numeric options therefore
                    // yields two violations sharing one caption.
                    constraintViolation.InvolvedObjects = new object[] { setterCaption, leftOperand.Name, leftOperand.Type, leftComparator.ToString() };
                    ConstraintViolations.Add(constraintViolation);
                }
            }
        }

        /// <summary>
        /// Groups the recorded tuples by action using the dictionary's key equality and keeps each
        /// action's entries in WhenResults order. Entries that are not such tuples are skipped, so
        /// the result is empty when nothing matched.
        /// </summary>
        protected Dictionary<ConditionedAction, List<Tuple<InputElement, CompareOperators>>> GetViolationConditions()
        {
            var constraintsPerCondition = new Dictionary<ConditionedAction, List<Tuple<InputElement, CompareOperators>>>();
            foreach (var whenResult in WhenResults)
            {
                var constraintInformation = whenResult.Object as Tuple<ConditionedAction, Option, CompareOperators>;
                if (constraintInformation == null)
                {
                    continue;
                }

                if (constraintsPerCondition.ContainsKey(constraintInformation.Item1))
                {
                    constraintsPerCondition[constraintInformation.Item1].Add(new Tuple<InputElement, CompareOperators>(constraintInformation.Item2, constraintInformation.Item3));
                }
                else
                {
                    var newList = new List<Tuple<InputElement, CompareOperators>>();
                    newList.Add(new Tuple<InputElement, CompareOperators>(constraintInformation.Item2, constraintInformation.Item3));
                    constraintsPerCondition.Add(constraintInformation.Item1, newList);
                }
            }

            return constraintsPerCondition;
        }
    }
}
