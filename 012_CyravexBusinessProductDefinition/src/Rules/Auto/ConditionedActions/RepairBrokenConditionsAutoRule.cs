/*
 * Finds expressions of conditioned actions that have no left operand, records them as one
 * constraint, and in Then1 removes each of them from the product definition graph. Both the
 * condition expressions and the action expressions of every conditioned action in the resolved
 * facts are checked. Before each removal, Then1 records a constraint violation naming the action
 * and the expression, and logs the node together with the nodes reachable from it. When1 must run
 * first, since Then1 reads the broken expressions only from WhenResults.
 */
#region

using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.BaseObjects;
using Cyravex.Business.ProductDefinition.Model.ConditionedActions;
using Cyravex.Business.ProductDefinition.Rules.Base;
using Cyravex.Graph;
using Cyravex.Graph.Algorithms;
using Cyravex.Logging;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.ServiceLocation;

#endregion

namespace Cyravex.Business.ProductDefinition.Rules.Auto.ConditionedActions
{
    /// <summary>
    ///    Removes all expressions of conditioned actions that have no left operand.
    /// </summary>
    public class RepairBrokenConditionsAutoRule : BaseRule
    {
        #region Public

        public override bool When1()
        {
            var objectFacts = FactLocator.Resolve<ObjectsFact<ConditionedAction>>(this);
            var productDefinitionGraph = FactLocator.ResolveGlobal<IProductDefinitionGraph>();
            // This projection and the query on the next line are lazy and are only enumerated by
            // the ToList below.
            var conditionedActionGroups = objectFacts.Select(objectFact => objectFact.Objects);
            var expressions = conditionedActionGroups.SelectMany(conditionedActions => conditionedActions
                                                         .SelectMany(productDefinitionGraph.GetActionExpressions));

            // Condition expressions come first in the list, then action expressions. The list is
            // materialised here, so Then1 works from a fixed list instead of re-running the query
            // against a graph it is changing.
            var brokenExpressions = conditionedActionGroups
                                    .SelectMany(conditionedActions => conditionedActions
                                        .SelectMany(productDefinitionGraph.GetConditionExpressions))
                                    .Where(exp => HasNoLeftOperand(exp, productDefinitionGraph))
                                    .Cast<Expression>()
                                    .Concat(expressions.Where(exp => HasNoLeftOperand(exp, productDefinitionGraph))
                                                       .Cast<Expression>())
                                    .ToList();

            if (!brokenExpressions.Any())
            {
                return false;
            }

            // All broken expressions go into a single constraint whose object is the whole list.
            WhenResults.Add(new RuleConstraint(brokenExpressions, this));
            return true;
        }

        public override void Then1()
        {
            Logger.Warning($"{this} repairing product definition graph:", this);
            var productDefinitionGraph = FactLocator.ResolveGlobal<IProductDefinitionGraph>();

            // Each result's object is expected to be an IEnumerable<Expression>, and the foreach
            // casts each element to Expression.
            foreach (Expression brokenExpression in WhenResults.SelectMany(result => result.Object as IEnumerable<Expression>))
            {
                IssueWarningConstraintViolation(brokenExpression, productDefinitionGraph);

                LogInfoForNodeSubtree(brokenExpression, productDefinitionGraph);

                // Order matters here: the owning conditioned action and the subtree are read from
                // the graph before the node is removed.
                productDefinitionGraph.RemoveNode(brokenExpression);
            }
        }

        #endregion Public

        #region Private

        ILogger Logger => ServiceLocator.Current.GetInstance<ILogger>();

        bool HasNoLeftOperand(Expression expression, IProductDefinitionGraph productDefinitionGraph)
        {
            // All over an empty operand set is true, so an expression with no operands at all also
            // counts as broken.
            return productDefinitionGraph.GetOperands(expression).All(op => op.Position != OperandPositions.Left);
        }

        void IssueWarningConstraintViolation(Expression expression, IProductDefinitionGraph productDefinitionGraph)
        {
            var conditionedAction = productDefinitionGraph.GetConditionedAction(expression);
            // The name joins the operator and the sorting number. For example, operator X with
            // sorting 2 gives "X_#2".
            var expressionName = $"{expression.GetOperator()}_#{expression.Sorting}";

            Logger.Warning($" - Removing invalid expression {expressionName} from CA {conditionedAction.Name}", this);
            var constraintViolation = new RuleConstraintViolation(conditionedAction, this)
            {
                InvolvedObjects = new object[] {conditionedAction.Name, expressionName}
            };
            ConstraintViolations.Add(constraintViolation);
        }

        void LogInfoForNodeSubtree(InputElement node, IXGraph productDefinitionGraph)
        {
            Logger.Warning($"Orphan node '{node.Id}' ({node.DefinedIn}) found, {node}", this);

            // Walks breadth-first along outgoing edges from the node and logs only the reached
            // nodes that are InputElements.
            foreach (var subtreeNode in Search<IXGraph, IXNode, IXEdge>.BreathFirst
                                                                      .OutgoingNodes(productDefinitionGraph, node)
                                                                      .OfType<InputElement>())
            {
                Logger.Warning($" - Subtree node to be removed: '{subtreeNode.Id}' ({subtreeNode.DefinedIn}), {subtreeNode}", this);
            }
        }

        #endregion Private
    }
}
