/*
 * Checks each removal of an input element for related input elements that are still tied to
 * conditioned actions. For each remove fact, When1 gathers nodes that reach the removed element
 * recursively and nodes it points to directly, keeping the distinct InputElements. For each such
 * element it collects the conditioned actions above the operands pointing at it, plus, for an
 * Expression, the graph's conditioned action for it. Every element that has actions adds one
 * result, so a single removal can produce several. Then1 reports each result against the removed
 * element with a "Sorting - Name" list.
 */
using System;
using System.Linq;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.BaseObjects;
using Cyravex.Business.ProductDefinition.Model.ConditionedActions;
using Cyravex.Business.ProductDefinition.Rules.Base;
using Cyravex.Graph;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using System.Collections.Generic;

namespace Cyravex.Business.ProductDefinition.Rules
{
    public class ObjectIsPartOfConditionedActionRule : BaseBusinessRule
    {
        public override bool When1()
        {
            var elementRemoveFacts = FactLocator.Resolve< ObjectRemoveFact< InputElement > >( this ).ToList();
            var productDefinitionGraph = FactLocator.ResolveGlobal< IProductDefinitionGraph >();

            foreach( var elementRemove in elementRemoveFacts )
            {
                var incomingNodes = Graph.Algorithms.Search< IXGraph, IXNode, IXEdge >.BreathFirst
                    .IncomingNodes( productDefinitionGraph, elementRemove.Object, null, AggregationType.Recursive ).ToList();
                var outgoingNodes = Graph.Algorithms.Search< IXGraph, IXNode, IXEdge >.BreathFirst
                    .OutgoingNodes( productDefinitionGraph, elementRemove.Object, null, AggregationType.Direct ).ToList();
                // Distinct keeps an element once even when it is reached from both directions.
                var allRelatedInputElements = incomingNodes.Concat( outgoingNodes ).OfType< InputElement >().Distinct();

                foreach( var element in allRelatedInputElements )
                {
                    var assignedConditionedActionsForElement = GetConditionedActionsForInputElement( element,
                        productDefinitionGraph ).ToList();
                    // Elements that are also Expressions add the conditioned action the graph
                    // returns for that expression.
                    if( element is Expression )
                    {
                        var conditionedActionForElement = productDefinitionGraph.GetConditionedAction( element as Expression );
                        assignedConditionedActionsForElement.Add( conditionedActionForElement );
                    }

                    if( assignedConditionedActionsForElement.Any() )
                    {
                        // For example, an action with Sorting 3 and Name "X" appears as "3 - X".
                        var conditionedActionNames = string.Join(", ", assignedConditionedActionsForElement.Select(ca => ca.Sorting + " - " + ca.Name));
                        var constraintElement = new Tuple<ObjectRemoveFact<InputElement>, string>(elementRemove, conditionedActionNames);
                        WhenResults.Add(new RuleConstraint(constraintElement, this));
                    }
                }
            }

            // The rule fires when any removal produced at least one result.
            return WhenResults.Any();
        }

        private IEnumerable< ConditionedAction > GetConditionedActionsForInputElement(
            InputElement inputElement, IProductDefinitionGraph productDefinitionGraph )
        {
            // Takes every Operand edge reaching the element, directly or through other nodes. It
            // then collects the direct incoming nodes of each operand's Source that are
            // ConditionedActions. Distinct drops actions found through more than one operand.
            return inputElement.GetIncomingEdges(AggregationType.Recursive)
                .OfType< Operand >()
                .SelectMany(
                    operand =>
                        Graph.Algorithms.Search< IXGraph, IXNode, IXEdge >.BreathFirst.IncomingNodes(
                            productDefinitionGraph, operand.Source, AggregationType.Direct ) )
                .OfType< ConditionedAction >()
                .Distinct();
        }

        public override void Then1()
        {
            foreach( var whenResult in WhenResults )
            {
                var tuple = whenResult.Object as Tuple< ObjectRemoveFact< InputElement >, string >;
                if( tuple != null )
                {
                    // The violation targets the removed element, not the related element that
                    // still has actions.
                    var constraint = new RuleConstraintViolation( tuple.Item1.Object, this );
                    constraint.InvolvedObjects = new object[] { tuple.Item1.Object.Name, tuple.Item2 };
                    ConstraintViolations.Add( constraint );
                }
            }
        }
    }
}
