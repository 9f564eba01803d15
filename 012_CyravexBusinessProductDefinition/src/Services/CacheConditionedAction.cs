/*
 * Builds a cached tree for a conditioned action once, at construction: a root logical operator,
 * which CacheLogicalOperator expands recursively, and the action's expressions wrapped as
 * CacheExpression. The graphHasTemplateGroups flag is handed to every nested expression, so the
 * template-group search runs only when the caller asks for it.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.ConditionedActions;

namespace Cyravex.Business.ProductDefinition.Services
{
  [DebuggerDisplay("CA={ConditionedAction.Name}")]
  public class CacheConditionedAction
  {
    public CacheConditionedAction(IProductDefinitionGraph productDefinitionGraph,
      ConditionedAction conditionedAction, bool graphHasTemplateGroups)
    {
      ProductDefinitionGraph = productDefinitionGraph;
      ConditionedAction = conditionedAction;

      RootLogicalOperator =
        new CacheLogicalOperator(productDefinitionGraph, ProductDefinitionGraph.GetLogicalOperator(conditionedAction),
          graphHasTemplateGroups);

      IEnumerable<ActionExpression> expressions = ProductDefinitionGraph.GetActionExpressions(ConditionedAction);

      // ToList queries the graph here, once, instead of each time the list is enumerated.
      ActionExpressions = expressions.Select(actionExpression =>
        new CacheExpression(ProductDefinitionGraph, actionExpression, graphHasTemplateGroups)).ToList();
    }

    public List<CacheExpression> ActionExpressions { get; }

    public ConditionedAction ConditionedAction { get; }

    public IProductDefinitionGraph ProductDefinitionGraph { get; }

    public CacheLogicalOperator RootLogicalOperator { get; }
  }
}
