/*
 * Finds conditioned actions that assign to the Count of a multi-count option list. When1 walks the
 * conditioned actions of the first ObjectsFact and keeps each action's Assign expressions. An
 * expression counts only if its first operand at position 0 with key "Count" targets an OptionList
 * in MultiCount mode. Each matching action is recorded with the comma-joined names of those lists.
 * Then1 reports every recorded pair as a violation.
 */
using System;
using System.Linq;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.ConditionedActions;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Business.ProductDefinition.Rules.Base;
using Cyravex.Rule;
using Cyravex.Rule.Fact;

namespace Cyravex.Business.ProductDefinition.Rules
{
    public class NoSetCountForMultiListRule : BaseBusinessRule
    {
        public override bool When1()
        {
            var actionFacts = FactLocator.Resolve< ObjectsFact< ConditionedAction > >( this );
            // A null or empty resolution means there is nothing to check.
            if( actionFacts == null || !actionFacts.Any() )
                return false;

            var productDefinitionGraph = FactLocator.ResolveGlobal< IProductDefinitionGraph >();
            // Only the objects of the first ObjectsFact are checked, and further facts are
            // ignored.
            foreach( var conditionedAction in actionFacts.FirstOrDefault().Objects )
            {
                // Each Assign expression keeps only the first operand matching position 0, key
                // "Count" and an OptionList target. Expressions without such an operand are
                // dropped before the selection-mode test.
                var actionExpressionsWithOperands =
                    productDefinitionGraph.GetActionExpressions( conditionedAction )
                        .Where( ae => ae.Operator == ActionOperators.Assign )
                        .Select(
                            ae => new
                            {
                                ActionExpression = ae,
                                Operand = productDefinitionGraph.GetOperands( ae )
                                    .FirstOrDefault( op => op.Position == 0 && op.Key == "Count" && op.Target is OptionList )
                            } )
                        .Where( aeOp => null != aeOp.Operand )
                        .Select( exp => new { exp.ActionExpression, OptionList = exp.Operand.Target as OptionList } )
                        .Where( expOpt => expOpt.OptionList.SelectionMode == SelectionModes.MultiCount )
                        .ToList();
                
                if( actionExpressionsWithOperands.Any() )
                {
                    // For example, matches on lists A and B give "A, B". A list assigned by two
                    // expressions appears twice.
                    var optionListNames =
                        string.Join( ", ", actionExpressionsWithOperands.Select( expOpt => expOpt.OptionList.Name ) );
                    WhenResults.Add( new RuleConstraint( new Tuple< ConditionedAction, string >( conditionedAction, optionListNames ), this ) );
                }
            }

            return WhenResults.Any();
        }

        public override void Then1()
        {
            foreach( var whenResult in WhenResults )
            {
                var tuple = whenResult.Object as Tuple< ConditionedAction, string >;
                if( tuple != null )
                {
                    var constraint = new RuleConstraintViolation( tuple.Item1, this );
                    // The first involved object is the conditioned action object itself rather
                    // than its name.
                    constraint.InvolvedObjects = new object[] { tuple.Item1, tuple.Item2 };
                    ConstraintViolations.Add( constraint );
                }
            }
        }
    }
}
