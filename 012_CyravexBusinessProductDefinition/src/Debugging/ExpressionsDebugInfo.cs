/*
 * Maps each evaluated expression to whether it came out true. Dump logs the count, then one line
 * per expression using its string form.
 */
using System.Collections.Generic;
using Cyravex.Business.ProductDefinition.Model.ConditionedActions;
using Cyravex.Logging;

namespace Cyravex.Business.ProductDefinition.Debugging
{
    public class ExpressionsDebugInfo
    {
        public ExpressionsDebugInfo()
        {
            DidEvaluateToTrue = new Dictionary<Expression, bool>();
        }

        public Dictionary<Expression, bool> DidEvaluateToTrue { get; private set; }

        public void Dump(ILogger logger)
        {
            logger.Info($"\t + ExpressionsDebugInfo ({DidEvaluateToTrue.Count} expressions):", this);
            foreach (var pair in DidEvaluateToTrue)
            {
                logger.Info($"\t\t * {pair.Key}: {pair.Value}", this);
            }
        }

        private void InternalAddExpression(Expression expression, bool didEvaluateToTrue)
        {
            // Entries are keyed by the expression, so recording the same expression again keeps
            // only the latest result.
            DidEvaluateToTrue[expression] = didEvaluateToTrue;
        }

        public void SetExpressionEvaluationResult(Expression expression, bool result)
        {
            InternalAddExpression(expression, result);
        }
    }
}
