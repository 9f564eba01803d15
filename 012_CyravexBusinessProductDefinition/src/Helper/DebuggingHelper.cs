/*
 * Records debug information on an optional DebugSnapshot while conditioned actions are processed:
 * a loop entry, a record per conditioned action, each expression's evaluated result, and
 * delivery-element records through DeliveryElementDebugInfoFactory. Every method does nothing, or
 * returns null, when no snapshot is passed. That null action record in turn makes
 * RecordExpressionDebugInfo skip.
 */
#region using

using System;
using Expression = System.Linq.Expressions.Expression;
using Cyravex.Business.ProductDefinition.Debugging;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.ConditionedActions;

#endregion

namespace Cyravex.Business.ProductDefinition.Helper
{
    public static class DebuggingHelper
    {
        public static ConditionedActionDebugInfo RecordConditionedActionDebugInfo(DebugSnapshot debugSnapshot,
            ConditionedAction conditionedAction, int? templateInstanceIndex)
        {
            if (debugSnapshot == null)
            {
                return null;
            }
            // Attaching a record needs a current loop on the snapshot; without one, this throws
            // instead of dropping the record.
            if (debugSnapshot.CurrentLoop == null)
            {
                throw new NullReferenceException("No current loop information found for attaching ConditionedAction debug info");
            }
            return debugSnapshot.CurrentLoop.AddDebugInfoForConditionedAction(conditionedAction,
                templateInstanceIndex, false);
        }

        public static void RecordDeliveryElementsDebugInfo(IProductDefinitionGraph productDefinitionGraph,
            DebugSnapshot debugSnapshot)
        {
            if (debugSnapshot == null)
            {
                return;
            }
            DeliveryElementDebugInfoFactory.CreateForAllDeliveryElements(debugSnapshot.CurrentLoop,
                productDefinitionGraph);
        }

        public static void RecordExpressionDebugInfo(DebugSnapshot debugSnapshot,
            Expression expression, Model.ConditionedActions.Expression conditionExpression,
            ConditionedActionDebugInfo caDebugInfo)
        {
            if (debugSnapshot == null || caDebugInfo == null)
            {
                return;
            }
            // Here Expression is the LINQ type from the alias. The tree is wrapped in a
            // parameterless lambda, compiled and run, so it must take no parameters and yield a
            // bool, otherwise the cast throws. The result is then stored against the model
            // expression.
            var expressionEvaluationResult = (bool)Expression.Lambda(expression).Compile().DynamicInvoke();
            caDebugInfo.ExpressionsDebugInfo.SetExpressionEvaluationResult(conditionExpression,
                expressionEvaluationResult);
        }

        public static void RecordLoopDebugInfo(DebugSnapshot debugSnapshot)
        {
            if (debugSnapshot == null)
            {
                return;
            }
            debugSnapshot.AddDebugProcessorLoop(new DebugProcessorLoop(0));
        }
    }
}
