/*
 * Reports input elements whose "Delivery" property is false while related nodes in the product
 * definition graph are still tied to conditioned actions. When1 takes the first InputElement
 * action fact that has a "Delivery" key and continues only if that value reads as false. It then
 * searches the graph recursively in both directions from the element and stops at the first
 * related node that has conditioned actions. That node's fact and the comma-joined action names go
 * into WhenResults, so each call records at most one result. Then1 turns each recorded tuple into
 * a violation.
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

namespace Cyravex.Business.ProductDefinition.Rules
{
    public class ConditionedActionElementsWithoutDeliveryFlagRule : BaseBusinessRule
    {
        public override void Then1()
        {
            foreach ( var whenResult in WhenResults )
            {
                var tuple = whenResult.Object as Tuple< IObjectActionFact< InputElement >, string >;
                if ( tuple != null )
                {
                    // The violation targets the element itself and carries its name and the
                    // comma-separated action names as involved objects.
                    var constraint = new RuleConstraintViolation( tuple.Item1.Object, this );
                    constraint.InvolvedObjects = new object[] { tuple.Item1.Object.Name, tuple.Item2 };
                    ConstraintViolations.Add( constraint );
                }
            }
        }

        public override bool When1()
        {
            var productDefinitionGraph = FactLocator.ResolveGlobal< IProductDefinitionGraph >();
            var elementFacts = FactLocator.Resolve< IObjectActionFact< InputElement > >( this );

            // Only the first fact with a Delivery key is examined, and any other facts from the
            // same resolution are ignored.
            var fact = elementFacts.FirstOrDefault( containerFact => containerFact.Properties.ContainsKey( "Delivery" ) );
            if ( fact == null )
                return false;

            //Check if fact contains delivery is false
            var containsValidDeliveryValue =
                    fact.Properties.Any( prop => prop.Key == "Delivery" && prop.Value.ToString() == bool.FalseString );

            // The value is compared by its string form, so a boolean false (ToString gives
            // "False") continues, while any other value ends the check with no result.
            if ( !containsValidDeliveryValue )
                return false;

            // Both searches are recursive, so indirect neighbours count too, and the loop below
            // checks incoming nodes before outgoing ones.
            var outgoingConditionedActions = Graph.Algorithms.Search< IXGraph, IXNode, IXEdge >.BreathFirst
                .OutgoingNodes( productDefinitionGraph, fact.Object, null, AggregationType.Recursive );

            var incomingNodes = Graph.Algorithms.Search< IXGraph, IXNode, IXEdge >.BreathFirst
                .IncomingNodes( productDefinitionGraph, fact.Object, null, AggregationType.Recursive );

            foreach ( var incomingNode in incomingNodes.Concat( outgoingConditionedActions ) )
            {
                // Collects the conditioned actions assigned to the node as an element and, for an
                // Expression node, also the conditioned action the graph returns for that
                // expression.
                var assignedConditionedActionsForElement = productDefinitionGraph.GetConditionedActionsFromInputElement( incomingNode as InputElement ).ToList();
                
                if( incomingNode is Expression )
                {
                    var conditionedActionForElement = productDefinitionGraph.GetConditionedAction( incomingNode as Expression );
                    assignedConditionedActionsForElement.Add( conditionedActionForElement );
                }

                if ( assignedConditionedActionsForElement.Any() )
                {
                    var conditionedActionNames = string.Join( ", ", assignedConditionedActionsForElement.Select( ca => ca.Name ) );
                    var element = new Tuple< IObjectActionFact< InputElement >, string >( fact, conditionedActionNames );
                    WhenResults.Add( new RuleConstraint( element, this ) );
                    // Returning here keeps only the first node with actions: if the second
                    // incoming node is the first to match, no later node is checked.
                    return true;
                }
            }

            return false;
        }
    }
}
