/*
 * For IPC product definitions, renames conditioned actions that carry an MLFB modifier action and
 * marks them as MLFB setters. When1 checks that a product type is selected and that the product
 * family is Ipc, then records one constraint per matching action. Then1 takes the first
 * option-list value used as a left operand in each action's conditions. It derives a unique name
 * from that value's option group and its sorting number.
 */
#region

using System.Linq;
using Cyravex.Business.ProductDefinition.Facts;
using Cyravex.Business.ProductDefinition.Helper.Ipc;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.ConditionedActions;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Business.ProductDefinition.Rules.Base;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.Rule.Fact;

#endregion

namespace Cyravex.Business.ProductDefinition.Rules.Auto.Ipc
{
    public class UpdateMlfbSetterCaNameAutoRule : BaseRule
    {
        public override void Then1()
        {
            var productDefinitionGraph = FactLocator.ResolveGlobal<Model.IProductDefinitionGraph>();
            foreach (var conditionedAction in WhenResults.Select(result => result.Object).OfType<ConditionedAction>()) {
                var firstConditionedOption = productDefinitionGraph.GetConditionExpressions(conditionedAction)
                    .SelectMany(productDefinitionGraph.GetOperands)
                    .Where(op => op.Position == OperandPositions.Left)
                    .Select(op => op.Target)
                    .OfType<OptionListValue>()
                    .FirstOrDefault();

                // Actions that have no such option keep their name and type unchanged.
                if (firstConditionedOption != null) {
                    var optionGroup = productDefinitionGraph.GetGroup(productDefinitionGraph.GetOptionList(firstConditionedOption));
                    // The old name is overwritten with a placeholder before the helper, which
                    // receives the graph holding this action, builds the new name.
                    conditionedAction.Name = "TMP_UNNAMED";
                    conditionedAction.Name = IpcHelper.CreateUniqueMlfbSetterCaName(productDefinitionGraph, optionGroup,
                        firstConditionedOption.Sorting.ToString());

                    conditionedAction.ConditionedActionType = ConditionedActionType.IpcMlfbSetter;
                }
            }
        }

        public override bool When1()
        {
            // First throws if no SelectedProductTypeFact resolves, so at least one must exist.
            // Only the first one is checked.
            if (FactLocator.Resolve<SelectedProductTypeFact>(this)
                    .First().ProductType == null) {
                return false;
            }

            var productDefinitionGraph = FactLocator.ResolveGlobal<Model.IProductDefinitionGraph>();
            // A missing product definition yields null here, which is not Ipc, so the rule does
            // not fire.
            if (productDefinitionGraph.GetProductDefinition()
                    ?.ProductFamily != Model.ProductFamilies.Ipc) {
                return false;
            }

            var constraints = FactLocator.Resolve<ObjectsFact<ConditionedAction>>(this)
                .SelectMany(objectFact => objectFact.Objects)
                .Where(ca => productDefinitionGraph.GetActionExpressions(ca)
                    .Any(ae => ae.Operator == ActionOperators.MlfbModifier))
                .Select(ca => new RuleConstraint(ca, this))
                .ToList();

            WhenResults.AddRange(constraints);

            return WhenResults.Count > 0;
        }
    }
}
