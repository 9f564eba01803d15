/*
 * Mirrors a logical operator tree: each instance fetches its child operators and condition
 * expressions from the graph and wraps them. Building the root therefore builds the whole subtree
 * at once, and the template-group flag reaches every level.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.ConditionedActions;

namespace Cyravex.Business.ProductDefinition.Services
{
  public class CacheLogicalOperator
  {
    public CacheLogicalOperator(IProductDefinitionGraph productDefinitionGraph,
      LogicalOperator logicalOperator, bool graphHasTemplateGroups)
    {
      ProductDefinitionGraph = productDefinitionGraph;
      LogicalOperator = logicalOperator;

      IEnumerable<LogicalOperator> subOperators = ProductDefinitionGraph.GetLogicalOperators(logicalOperator);
      // Each child constructs its own children in turn, so the recursion ends where
      // GetLogicalOperators returns nothing.
      LogicalOperators = subOperators.Select(lOperator => new CacheLogicalOperator(ProductDefinitionGraph, lOperator, graphHasTemplateGroups))
        .ToList();

      IEnumerable<ConditionExpression> expressions = ProductDefinitionGraph.GetConditionExpressions(logicalOperator);
      ConditionExpressions = expressions.Select(conditionExpression =>
        new CacheExpression(ProductDefinitionGraph, conditionExpression, graphHasTemplateGroups)).ToList();
    }

    public List<CacheExpression> ConditionExpressions { get; }

    public LogicalOperator LogicalOperator { get; }

    public List<CacheLogicalOperator> LogicalOperators { get; }

    public IProductDefinitionGraph ProductDefinitionGraph { get; }
  }
}
