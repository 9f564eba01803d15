/*
 * Helpers that read a product definition graph around conditioned actions. They build and refresh
 * a mapping from template groups to their template elements, and collect the mapped elements that
 * a conditioned action's conditions and actions reference. They also flag condition expressions by
 * fixed patterns of operand keys and constants, and reorder actions. Every method is static and
 * reads structure only through IProductDefinitionGraph queries such as GetOperands,
 * GetLogicalOperator and GetConditionExpressions. The caller owns the mapping dictionary:
 * FillTemplateGroupsMapping adds entries, UpdateTemplateGroupsMapping rewrites their lists in
 * place, and FindKeysFromConditionedAction only reads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.BaseObjects;
using Cyravex.Business.ProductDefinition.Model.ConditionedActions;
using Cyravex.Business.ProductDefinition.Model.Structure;

namespace Cyravex.Business.ProductDefinition.Helper
{
    public static class ConditionedActionHelper
    {
        /// <summary>
        /// Returns true only for the IsNull and IsNotNull members of the model's CompareOperators.
        /// Any other enum type fails the type test and gives false, and so does a null argument.
        /// </summary>
        public static bool ComparesToNull(Enum compareOperator)
        {
            return compareOperator is Business.ProductDefinition.Model.CompareOperators &&
                   ((Business.ProductDefinition.Model.CompareOperators)compareOperator ==
                    Business.ProductDefinition.Model.CompareOperators.IsNull ||
                    (Business.ProductDefinition.Model.CompareOperators)compareOperator ==
                    Business.ProductDefinition.Model.CompareOperators.IsNotNull);
        }

        //die CA's können Operators auf einer TemplateGroup ausführen
        //(SetVisible(false) oder SetValue) für jedes Template[x] ausführen
        //dafür ist ein Dictionary mit der Referenz zwischen der Templategruppe und den einzelnen Templates notwendig um dies herausfinden zu können
        public static void FillTemplateGroupsMapping(IProductDefinitionGraph graph,
            Dictionary<Graph.IXNode, Graph.IXNode> mappingList,
            Dictionary<InputElement, List<InputElement>> templateGroupsMappingList)
        {
            // The stored key is the graph's own node with the pair key's Id, not the pair key
            // object. Several pairs with the same group append to one list, and duplicate targets
            // are kept.
            foreach (var mappingObject in mappingList)
            {
                var source = graph.Nodes.FirstOrDefault(n => n.Id == mappingObject.Key.Id) as InputElement;
                var target = mappingObject.Value as InputElement;
                if (source == null || target == null)
                {
                    // Thrown when no graph node has the key's Id, or when either node is not an
                    // InputElement. Entries added for earlier pairs stay in the dictionary.
                    throw new ArgumentException("Source or Target can't be null");
                }
                if (templateGroupsMappingList.ContainsKey(source))
                {
                    templateGroupsMappingList[source].Add(target);
                }
                else
                {
                    var targetList = new List<InputElement> { target };
                    templateGroupsMappingList.Add(source, targetList);
                }
            }
        }
        // Finds all conditions recursively
        private static IEnumerable<ConditionExpression> FindConditionsFromLogicalOperator(IProductDefinitionGraph graph,
            LogicalOperator lOperator)
        {
            // Depth-first: the operator's own condition expressions come first, then those of each
            // nested operator in the order the graph returns them.
            var conditionExpressions = new List<ConditionExpression>();
            conditionExpressions.AddRange(graph.GetConditionExpressions(lOperator));
            var logicalOperators = graph.GetLogicalOperators(lOperator);

            foreach (var logicalOperator in logicalOperators)
            {
                conditionExpressions.AddRange(FindConditionsFromLogicalOperator(graph, logicalOperator));
            }
            return conditionExpressions;
        }

        public static IEnumerable<InputElement> FindKeysFromConditionedAction(IProductDefinitionGraph graph,
            Dictionary<InputElement, List<InputElement>> templateGroupsMappingList,
            ConditionedAction conditionedAction)
        {
            var keys = new List<InputElement>();
            // With an empty mapping no element can match, so the graph is not queried at all.
            if (!templateGroupsMappingList.Any())
            {
                return keys;
            }

            var conditionExpressions = FindConditionsFromLogicalOperator(graph,
                graph.GetLogicalOperator(conditionedAction));
            var actionExpressions = graph.GetActionExpressions(conditionedAction);

            // Keys from condition expressions come before keys from action expressions. The list
            // is not deduplicated, so an element referenced by several operands appears once per
            // reference.
            foreach (var condEx in conditionExpressions)
            {
                keys.AddRange(FindKeysFromExpression(graph, condEx, templateGroupsMappingList));
            }

            foreach (var actionEx in actionExpressions)
            {
                keys.AddRange(FindKeysFromExpression(graph, actionEx, templateGroupsMappingList));
            }
            return keys;
        }

        private static IEnumerable<InputElement> FindKeysFromExpression(IProductDefinitionGraph graph,
            Expression expression,
            Dictionary<InputElement, List<InputElement>> templateGroupsMappingList)
        {
            var keys = new List<InputElement>();
            var operands = graph.GetOperands(expression);
            // The as-casts give null for non-InputElement operands, so those operands are skipped
            // before ContainsKey, which throws ArgumentNullException on a null key.
            var sourceOperands = operands.Where(op => op.Source is InputElement && templateGroupsMappingList.ContainsKey(op.Source as InputElement));
            var targetOperands = operands.Where(op => op.Target is InputElement && templateGroupsMappingList.ContainsKey(op.Target as InputElement));
            // Within one expression, all matching sources are listed before all matching targets.
            // An operand whose source and target are both mapped contributes both.
            keys.AddRange(sourceOperands.Select(operand => operand.Source as InputElement));
            keys.AddRange(targetOperands.Select(operand => operand.Target as InputElement));
            return keys;
        }

        public static ConditionExpression GetDangerousExpression(ConditionExpression expression,
            IProductDefinitionGraph productDefinitionGraph)
        {
            // Only an Or parent is checked. The result is a sibling condition that tests the same
            // option's Visible against "False", or null when the parent is not Or or no such
            // sibling exists.
            var logicalOperator = productDefinitionGraph.GetLogicalOperator(expression);
            if (logicalOperator.Operator == Business.ProductDefinition.Model.LogicalOperators.Or)
            {
                return GetVisibilityExpression(expression, productDefinitionGraph, logicalOperator, false);
            }
            return null;
        }

        public static Operand GetMlfbSetterOperandForCharacter(IEnumerable<Operand> operands)
        {
            // First throws InvalidOperationException when no right-hand operand has Sorting 1; the
            // index getter below does the same for Sorting 0.
            return operands.Where(op => op.Position == OperandPositions.Right).First(op => op.Sorting == 1);
        }

        public static Operand GetMlfbSetterOperandForMlfbIndex(IEnumerable<Operand> operands)
        {
            return operands.Where(op => op.Position == OperandPositions.Right).First(op => op.Sorting == 0);
        }

        public static IEnumerable<Operand> GetAllMlfbSetterOperandsForMlfbIndex(IEnumerable<Operand> operands)
        {
            // Unlike the single getter, this yields every right-hand operand with Sorting 0,
            // lazily, and an empty sequence instead of throwing when none exists.
            return operands.Where(op => op.Position == OperandPositions.Right).Where(op => op.Sorting == 0);
        }

        #region IsDangerous

        /// <summary>
        /// Searches the other condition expressions under logicalOperator for one whose left
        /// operand reads Visible on the same option as this expression's left operand, and whose
        /// right constant is the text of constantToCheck. When several match, the last one in graph
        /// order is returned; when none matches, the result is null.
        /// </summary>
        public static ConditionExpression GetVisibilityExpression(ConditionExpression expression,
            IProductDefinitionGraph productDefinitionGraph,
            LogicalOperator logicalOperator, bool constantToCheck)
        {
            var operands = productDefinitionGraph.GetOperands(expression).ToList();
            var option = operands.Where(op => op.Position == OperandPositions.Left).FirstOrDefault();
            var conditionExpressions = productDefinitionGraph.GetConditionExpressions(logicalOperator);
            ConditionExpression otherExpressionWithOptionAndBool = null;
            foreach (var condExpression in conditionExpressions)
            {
                if (condExpression == expression)
                {
                    continue;
                }
                var otherOperands = productDefinitionGraph.GetOperands(condExpression).ToList();
                var otherOption = otherOperands.Where(op => op.Position == OperandPositions.Left).FirstOrDefault();
                var otherOperand = otherOperands.Where(op => op.Position == OperandPositions.Right).FirstOrDefault();

                // An OptionValue is matched through the option that owns it (GetOption), so a
                // Visible check on that owning option counts. Targets of any other type never
                // match.
                if (option.Target is OptionValue)
                {
                    var optValueParent = productDefinitionGraph.GetOption(option.Target as OptionValue);

                    // bool.ToString yields "True" or "False", so ConstantValue must hold exactly
                    // that capitalisation to match.
                    if (otherOption.Target == optValueParent
                        && otherOption.Key == "Visible"
                        && otherOperand.ConstantValue == constantToCheck.ToString())
                    {
                        otherExpressionWithOptionAndBool = condExpression;
                    }
                }
                else if (option.Target is OptionBool || option.Target is OptionNumber)
                {
                    if (otherOption.Target == option.Target
                        && otherOption.Key == "Visible"
                        && otherOperand.ConstantValue == constantToCheck.ToString())
                    {
                        otherExpressionWithOptionAndBool = condExpression;
                    }
                }
            }

            return otherExpressionWithOptionAndBool;
        }

        public static bool IsDangerousBecauseNoLogicalOperatorOrNoVisibleExpression(ConditionExpression expression,
            IProductDefinitionGraph productDefinitionGraph)
        {
            var logicalOperator = productDefinitionGraph.GetLogicalOperator(expression);
            // Any operator other than And counts as dangerous outright. Under And, the result is
            // false only when a sibling compares the same option's Visible with "True"; without
            // such a sibling it is true.
            if (logicalOperator.Operator != Business.ProductDefinition.Model.LogicalOperators.And)
            {
                return true;
            }
            var visibilityExpression = GetVisibilityExpression(expression, productDefinitionGraph, logicalOperator,
                true);
            return visibilityExpression == null;
        }

        public static bool LooksDangerous(ConditionExpression expression, IProductDefinitionGraph graph)
        {
            var operands = graph.GetOperands(expression).ToList();
            // Despite its name, lastOperand is the first left-hand operand; rightOperand is the
            // first right-hand one.
            var lastOperand = operands.FirstOrDefault(op => op.Position == OperandPositions.Left);
            var rightOperand = operands.FirstOrDefault(op => op.Position == OperandPositions.Right);
            // Internal options are never reported, whether they are targeted directly or as the
            // owner of a targeted OptionValue.
            if (lastOperand.Target is Option && (lastOperand.Target as Option).Internal)
            {
                return false;
            }
            if (lastOperand.Target is OptionValue && graph.GetOption(lastOperand.Target as OptionValue).Internal)
            {
                return false;
            }
            // A Value or Selected key compared with "False" is reported whatever the compare
            // operator is.
            if (lastOperand.Key == "Value" || lastOperand.Key == "Selected")
            {
                if (rightOperand.ConstantValue == bool.FalseString)
                {
                    return true;
                }
            }
            // A numeric option's Value against "0" is reported only for Equal, GreaterThanOrEqual
            // and LessThanOrEqual. For example, Value <= 0 returns true, while any other operator
            // falls through to false.
            if (lastOperand.Key == "Value"
                && lastOperand.Target is OptionNumber
                && rightOperand.ConstantValue == "0")
            {
                if (expression.Operator == Business.ProductDefinition.Model.CompareOperators.Equal
                    || expression.Operator == Business.ProductDefinition.Model.CompareOperators.GreaterThanOrEqual
                    || expression.Operator == Business.ProductDefinition.Model.CompareOperators.LessThanOrEqual
                    )
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region sort

        public static IEnumerable<ConditionedAction> SortConditionedActionsByTemplateGroup(
            IProductDefinitionGraph graph, IEnumerable<ConditionedAction> conditionedActions)
        {
            // This is a stable partition: actions with an action-expression operand that targets a
            // Group through the Count key come first, then the rest, each part in input order. For
            // example, [A, B(Count), C] becomes [B, A, C]. The input sequence is enumerated twice.
            var conditionedActionsIncrementingTempGrpVis = new List<ConditionedAction>();

            // move increment ca's to the beginning of the list
            foreach (var ca in conditionedActions)
            {
                foreach (var ax in graph.GetActionExpressions(ca))
                {
                    if (graph.GetOperands(ax).Any(op => op.Target is Group && op.Key == "Count"))
                    {
                        conditionedActionsIncrementingTempGrpVis.Add(ca);
                        // Stops after the first qualifying expression, so this loop adds an action
                        // at most once.
                        break;
                    }
                }
            }
            foreach (var ca in conditionedActions)
            {
                // Skips actions already moved to the front, so none of them appears twice.
                if (!conditionedActionsIncrementingTempGrpVis.Contains(ca))
                {
                    conditionedActionsIncrementingTempGrpVis.Add(ca);
                }
            }
            return conditionedActionsIncrementingTempGrpVis;
        }

        #endregion

        //update dictionary mapping if condifions are chagned because of subfunctions.
        public static void UpdateTemplateGroupsMapping(IProductDefinitionGraph graph,
            IProductDefinitionGraph graphNew, Dictionary<InputElement, List<InputElement>> templateGroupsMappingList)
        {
            // For each group, every listed element whose Id also exists in graphNew is replaced by
            // the node with that Id from graph. The other elements keep their order and the
            // replacements go to the end, so [A, B] with only A's Id in graphNew becomes [B, A'].
            foreach (var mapping in templateGroupsMappingList)
            {
                var nodeListSource = mapping.Value;
                // Matches are collected first, because removing from a List while a foreach
                // enumerates it throws InvalidOperationException.
                var nodesToBeDeleted = new List<InputElement>();
                foreach (var templateGroup in nodeListSource)
                {
                    if (graphNew.Nodes.Any(n => n.Id == templateGroup.Id))
                    {
                        nodesToBeDeleted.Add(templateGroup);
                    }
                }

                foreach (var node in nodesToBeDeleted)
                {
                    nodeListSource.Remove(node);
                }
                foreach (var node in nodesToBeDeleted)
                {
                    var tempGrp = graph.Nodes.FirstOrDefault(n => n.Id == node.Id) as InputElement;
                    if (tempGrp != null)
                    {
                        nodeListSource.Add(tempGrp);
                    }
                    else
                    {
                        // Raised when graph has no InputElement with this Id. By then the lists of
                        // groups visited earlier are already rewritten.
                        throw new NullReferenceException($"Node with ID <<{node.Id}>> not found in ProductdefinitionGraph");
                    }
                }
            }
        }
    }
}
