using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.ConditionedActions;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Business.ProductDefinition.Services;
using Cyravex.Graph;
using Cyravex.Graph.Algorithms;
using Group = Cyravex.Business.ProductDefinition.Model.Structure.Group;

namespace Cyravex.Business.ProductDefinition.Helper
{
    /// <summary>
    /// This class sets the visibility property of a product definition element
    /// to visible recursively. This includes the conditions to the visibility property,
    /// that have to be set to a fitting state.
    /// </summary>
    internal class VisibilitySetter
    {
        #region Constructor

        /// <summary>
        /// Create a new VisibilitySetter.
        /// </summary>
        /// <param name="productDefinitionGraph">The graph to set visibility in.</param>
        /// <param name="processor">The conditionedAction processor used to update optionlists.</param>
        /// <param name="node">The node that is set to visible.</param>
        public VisibilitySetter(IProductDefinitionGraph productDefinitionGraph,
                                ConditionedActionProcessor processor, IXNode node)
        {
            _productDefinitionGraph = productDefinitionGraph;
            _processor = processor;
            _node = node;
        }

        #endregion

        #region Privat Felder

        /// <summary>
        /// The graph to set visibility in.
        /// </summary>
        private readonly IProductDefinitionGraph _productDefinitionGraph;
        
        /// <summary>
        /// The processor to make the needed option changes to trigger visibility condtions.
        /// </summary>
        private readonly ConditionedActionProcessor _processor;

        /// <summary>
        /// The node that is set to visible.
        /// </summary>
        private readonly IXNode _node;

        /// <summary>
        /// Is true when all containing elements of the given node were visible before the set.
        /// </summary>
        private bool _wasSuccessful;

        #endregion

        /// <summary>
        /// Starts the visibility setting.
        /// </summary>
        /// <returns>True if the given element was already visible. Else false.</returns>
        public bool Run()
        {
            // Reset on every run so a previous run's result does not carry over; any hidden option
            // list value on the path clears it to false.
            _wasSuccessful = true;
            SetToVisible(_node);
            return _wasSuccessful;
        }

        /// <summary>
        /// Sets the given node to Visible and set conditions to a stadt that triggers
        /// the visibility. 
        /// </summary>
        /// <param name="node">The node to be set to visible.</param>
        private void SetToVisible(IXNode node)
        {
            // Containing groups are made visible first, so the node is not still hidden by an
            // ancestor once its own conditions are satisfied.
            MakeContainingGroupsVisible(node);

            // An option list value is only shown when its option list is shown, so the list is
            // made visible by the same rules before the value's own actions are handled.
            var optionListValue = node as OptionListValue;
            if (null != optionListValue)
            {
                var value = (OptionListValue)optionListValue;

                if (!value.DefaultVisible)
                {
                    // A value that is not visible by default cannot be restored by setting
                    // conditions, so the run reports that visibility could not simply be taken
                    // over.
                    _wasSuccessful = false;
                }

                var parent = _productDefinitionGraph.GetOptionList(value);
                SetToVisible(parent);
            }

            // All conditioned actions of the graph are searched on every call, including the
            // recursive calls made for condition operands and parent option lists.
            var conditionedActions = _productDefinitionGraph.GetConditionedActions(GraphSearchLevels.Recursive)
                .ToList();
            HandleConstantVisibilityActions(node, conditionedActions);
            HandleVariableVisibilityActions(node, conditionedActions);
        }

        /// <summary>
        /// Makes the Visible Property of Groups that contain the given node visible recursively.
        /// </summary>
        /// <param name="node">The node that should be shown.</param>
        private void MakeContainingGroupsVisible(IXNode node)
        {
            // Every ancestor reached through incoming edges is checked, not only the direct
            // parent; only Group nodes among them get Visible set to true.
            var ancestors = Search<IXGraph, IXNode, IXEdge>.BreathFirst
                .IncomingNodes(_productDefinitionGraph, node).OfType<Group>();
            foreach (var ancestor in ancestors)
            {
                ProcessorValueHelper.SetBusinessObjectValue(_productDefinitionGraph, ancestor,
                    "Visible", true);
            }
        }

        /// <summary>
        /// Looks for conditioned actions that have the given node as a target via visible
        /// and sets the righthand value to the needed value in order to trigger the action.
        /// </summary>
        /// <param name="node">The node to set visible.</param>
        /// <param name="conditionedActions">The graph to search for conditioned actions in.</param>
        private void HandleConstantVisibilityActions(IXNode node,
                                                     IEnumerable<ConditionedAction> conditionedActions)
        {
            // Only actions that assign the constant "True" to this node's Visible property are
            // handled here; their conditions are then forced to hold.
            foreach (
                var conditionedAction in conditionedActions.Where(conditionedAction => SetsVisibleTrue(conditionedAction, node)))
            {
                SetRequiredConditions(conditionedAction);
            }
        }
        
        /// <summary>
        /// Handles actions whose right operand refers to another element rather than a constant;
        /// that source element is set to "True" so the visibility follows it.
        /// </summary>
        private void HandleVariableVisibilityActions(IXNode node,
                                                     IEnumerable<ConditionedAction> conditionedActions)
        {
            foreach (var conditionedAction in conditionedActions)
            {
                var actions = _productDefinitionGraph.GetActionExpressions(conditionedAction)
                    .Where(expression => IsLeftOperandVisibility(expression, node))
                    .Select(action => 
                        GetOperand(action, OperandPositions.Right))
                    .Where(operand => !IsConstant(operand));
                
                foreach (var operand in actions)
                {
                    SetUserInput(operand, bool.TrueString);
                }
            }
        }

        private static bool IsConstant(Operand operand)
        {
            // An operand whose Target equals its Source is treated as a constant; its value is
            // then read from ConstantValue.
            return operand.Target == operand.Source;
        }

        /// <summary>
        /// Gets a specific Operand from a expression.
        /// </summary>
        /// <param name="expression">The expression to search through.</param>
        /// <param name="position">The position of the operand we are looking for.</param>
        /// <returns>The specified operand, if it exists, throws if null.</returns>
        private Operand GetOperand(Expression expression, OperandPositions position)
        {
            var rightOperand =
                _productDefinitionGraph.GetOperands(expression).FirstOrDefault(operand => operand.Position == position);
            // A missing operand means the expression is malformed, so the restoration stops with
            // an exception instead of skipping the expression.
            if (null == rightOperand)
            {
                throw new SelectionRestorationException("Operand not found.");
            }
            return rightOperand;
        }

        /// <summary>
        /// Checks if the given conditioned action sets the given node to visible to true.
        /// </summary>
        /// <param name="conditionedAction">The action, that should set visibility of the node to true.</param>
        /// <param name="node">The affected node.</param>
        /// <returns>True if the conditionedAction sets visibility of node to true, otherwise false.</returns>
        private bool SetsVisibleTrue(ConditionedAction conditionedAction, IXNode node)
        {
            return _productDefinitionGraph.GetActionExpressions(conditionedAction)
                .Any(expression => SetsVisibleTrue(expression, node));
        }

        /// <summary>
        /// Checks if the given actionExpression sets the given node to visible to true.
        /// </summary>
        /// <param name="actionExpression">The actionExpression that should set visibility of the node to true.</param>
        /// <param name="node">The affected node.</param>
        /// <returns>True if the actionExpression sets visibility of node to true, otherwise false.</returns>
        private bool SetsVisibleTrue(ActionExpression actionExpression, IXNode node)
        {
            return IsRightOperandTrue(actionExpression) && IsLeftOperandVisibility(actionExpression, node);
        }

        private bool IsRightOperandTrue(ActionExpression expression)
        {
            // Compared as text against bool.TrueString ("True"); a right operand that is not a
            // constant has a different ConstantValue and does not match.
            return GetOperand(expression, OperandPositions.Right).ConstantValue == bool.TrueString;
        }

        /// <summary>
        /// Sets the conditions of the ConditionExpressions of the given ConditionedAction
        /// so it will validate to true.
        /// 
        /// Also makes visible the Options they depend on, they should be Lists.
        /// </summary>
        /// <param name="conditionedAction">The conditionedAction to set fitting conditions.</param>
        private void SetRequiredConditions(ConditionedAction conditionedAction)
        {
            var conditions = _productDefinitionGraph.GetConditionExpressions(conditionedAction);

            foreach (var condition in conditions)
            {
                var rightOperand = GetOperand(condition, OperandPositions.Right);
                // Only conditions that compare against a constant can be forced to hold; any other
                // right operand aborts the whole restoration.
                if (!IsConstant(rightOperand))
                {
                    throw new SelectionRestorationException("Right operand in condition not constant.");
                }
                var leftOperand = GetOperand(condition, OperandPositions.Left);
                // The option a condition depends on must be visible before it can be set, which
                // can recurse further through that option's own conditions.
                SetToVisible(leftOperand.Target);
                SetUserInput(leftOperand, rightOperand.ConstantValue);
            }
        }

        /// <summary>
        /// Checks if the given actionExpression has a lefthand operand that targets a the visible property
        /// of the given node.
        /// </summary>
        /// <param name="expression">The expression to check.</param>
        /// <param name="node">The node that is supposed to be the target of the expression.</param>
        /// <returns>
        /// True if the left operand targets the Visible property of the given node, otherwise false.
        /// </returns>
        private bool IsLeftOperandVisibility(ActionExpression expression, IXNode node)
        {
            var leftOperand = GetOperand(expression, OperandPositions.Left);
            // Both the target node and the property key must match; actions on other properties of
            // the same node are ignored.
            return leftOperand.Target == node && leftOperand.Key == "Visible";
        }

        /// <summary>
        /// Processes a Selection based on a operand identifying the
        /// OptionListValue/OptionList/Option that has been selected.
        /// First makes the OptionListValue visible if needed. the selects it or, if given,
        /// sets its property value to the given constant value.
        /// 
        /// constantValue is map assuming that a value of bool.TrueString adds the value to a multiselect
        /// and an empty value clears a multiselect.
        /// </summary>
        /// <param name="operand">The operand identifying the OptionListValue/OptionList/Option to set.</param>
        /// <param name="constantValue">If given, determines the specific property to set.</param>
        private void SetUserInput(Operand operand, string constantValue)
        {
            Option option = operand.Target as Option;
            OptionValue optionValue = operand.Target as OptionValue;

            if (null != optionValue)
            {
                // For an option value, the selection is applied to its owning option, and the
                // value itself is passed on as the entry to select.
                option = _productDefinitionGraph.GetOption(optionValue);
            }

            if (null == option)
            {
                throw new SelectionRestorationException("Target of Operand is not an Option or OptionValue.");
            }

            // Only option lists are changed; operands on other option kinds end here without an
            // error.
            if (!(option is OptionList))
            {
                return;
            }

            // A list value that is not visible by default is never selected.
            if (null != optionValue && !optionValue.DefaultVisible)
            {
                return;
            }

            SetOptionValueSelection(option, optionValue, constantValue);
            // The processor is run right after each change so that dependent option lists are
            // updated before the next condition is set.
            _processor.Process(option);
        }

        private void SetOptionValueSelection(Option option, OptionValue optionValue, string selectionValue)
        {
            bool selectionValueBool;
            // Values that parse as a boolean ("True"/"False", any case) select or deselect the
            // entry; any other string, including an empty one, is set as given.
            if (bool.TryParse(selectionValue, out selectionValueBool))
            {
                ProcessorValueHelper.SetOptionValue(_productDefinitionGraph, option, selectionValueBool, optionValue);
                return;
            }
            ProcessorValueHelper.SetOptionValue(_productDefinitionGraph, option, selectionValue, optionValue);
        }
    }
}
