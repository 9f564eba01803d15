/*
 * Warns when a conditioned action assigns a count to an option list before it assigns the selected
 * state of a value of that same list. When1 numbers each action's action expressions in the order
 * the graph returns them and keeps the Assign ones. It then splits those into count and selected
 * setters and joins them on the owning option list. Then1 emits one warning per flagged action.
 */
using System;
using System.Linq;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.ConditionedActions;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Business.ProductDefinition.Rules.Base;
using Cyravex.Rule;
using Cyravex.Rule.Fact;

namespace Cyravex.Business.ProductDefinition.Rules.ConditionedActions
{
    public class SetCountActionBeforeSelectedActionRule : BaseBusinessRule
    {
        public SetCountActionBeforeSelectedActionRule()
        {
            // This runs after the base constructor, so it replaces the default error severity with
            // a warning.
            RuleType = RuleTypes.Warning.ToString();
        }

        public override bool When1()
        {
            var conditionConsequenceFacts = FactLocator.Resolve<ObjectsFact<ConditionedAction>>(this);
            if (conditionConsequenceFacts == null || !conditionConsequenceFacts.Any())
            {
                return false;
            }

            var graph = FactLocator.ResolveGlobal<IProductDefinitionGraph>();
            // Only the first resolved fact's objects are checked, whereas the other
            // conditioned-action rules walk every fact.
            var conditionConsequence = conditionConsequenceFacts.FirstOrDefault().Objects;
            foreach (var cc in conditionConsequence)
            {
                var consequenceIndex = 0;
                // SortIndex is the position among all action expressions, counted before the
                // Assign filter. The ToList fixes those numbers; without it, every later
                // enumeration would rerun the Select and keep raising the counter.
                var actionExpressions = graph.GetActionExpressions(cc)
                    .Select(ae => new {SortIndex = consequenceIndex++, ActionExpression = ae})
                    .ToList()
                    .Where(sae => sae.ActionExpression.Operator == ActionOperators.Assign);
                // A count-before-select pair needs at least two assignments.
                if (actionExpressions.Count() < 2)
                {
                    continue;
                }

                var setCounts = actionExpressions.Select(
                    ae =>
                        new
                        {
                            ae.SortIndex,
                            ae.ActionExpression,
                            Operand = graph.GetOperands(ae.ActionExpression).FirstOrDefault(op => op.Position == OperandPositions.Left && op.Key == "Count")
                        })
                    .Where(aex => aex.Operand != null && aex.Operand.Target is OptionList);

                var setSelecteds = actionExpressions.Select(
                    ae =>
                        new
                        {
                            ae.SortIndex,
                            ae.ActionExpression,
                            Operand = graph.GetOperands(ae.ActionExpression).FirstOrDefault(op => op.Position == OperandPositions.Left && op.Key == "Selected")
                        })
                    .Where(aex => aex.Operand != null && aex.Operand.Target is OptionListValue);

                // The join pairs a count setter with a selected setter when the count's option
                // list is the list that owns the selected value, keeping pairs where the count
                // comes first. For example, Count on list L at index 0 and Selected on a value of
                // L at index 2 pass, because 0 < 2.
                if (setCounts.Any() && setSelecteds.Any())
                {
                    // now check whether facts are consistent...
                    var both = setCounts.Join(setSelecteds, cso => cso.Operand.Target, sso => graph.GetOptionList(sso.Operand.Target as OptionListValue), (countOp, selOp) => new {CountOp = countOp, SetterOp = selOp})
                        .Where(b => b.CountOp.SortIndex < b.SetterOp.SortIndex);
                    // Only the first matching pair is recorded, so each action yields at most one
                    // warning, named after that pair's option list.
                    if (both.Any())
                    {
                        WhenResults.Add(new RuleConstraint(new Tuple<ConditionedAction, string>(cc, both.First().CountOp.Operand.Target.Name), this));
                    }
                }
            }

            return WhenResults.Any();
        }

        public override void Then1()
        {
            foreach (var whenResult in WhenResults)
            {
                var violationInformation = whenResult.Object as Tuple<ConditionedAction, string>;
                if (violationInformation == null)
                {
                    continue;
                }

                var constraint = new RuleConstraintViolation(violationInformation.Item1, this);
                // The involved objects are the action itself and the option list's name, not a
                // sorting-and-name caption.
                constraint.InvolvedObjects = new object[] {violationInformation.Item1, violationInformation.Item2};
                ConstraintViolations.Add(constraint);
            }
        }
    }
}
