/*
 * Wraps an expression together with its operands, fetched from the graph and ordered by Position
 * and then Sorting. When the graph has template groups, it also finds a template Group that some
 * operand target is, or lies downstream of. TemplateCount exposes that group's count.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.BaseObjects;
using Cyravex.Business.ProductDefinition.Model.ConditionedActions;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Graph;
using Cyravex.Graph.Algorithms;

namespace Cyravex.Business.ProductDefinition.Services
{
  public class CacheExpression
  {
    private Group _targetedTemplateGroup;

    public CacheExpression(IProductDefinitionGraph productDefinitionGraph, Expression expression, bool graphHasTemplateGroups)
    {
      ProductDefinitionGraph = productDefinitionGraph;
      Expression = expression;

      IEnumerable<Operand> operands = productDefinitionGraph.GetOperands(expression)
        .OrderBy(op => op.Position)
        .ThenBy(op => op.Sorting);

      Operands = operands.Select(operand => new CacheOperand(operand)).ToList();

      if (graphHasTemplateGroups)
      {
        FindTemplateGroup();
      }
    }

    public Expression Expression { get; }

    public List<CacheOperand> Operands { get; }

    public IProductDefinitionGraph ProductDefinitionGraph { get; }

    /// <summary>
    /// Null when no template group was found, or when the search was skipped because the graph has
    /// no template groups.
    /// </summary>
    public int? TemplateCount => _targetedTemplateGroup?.Count;

    /// <summary>
    /// Looks only at operand targets that are InputElements, in operand order, and stops at the
    /// first hit, so an earlier operand wins over a later one.
    /// </summary>
    private void FindTemplateGroup()
    {
      foreach (IXNode node in Operands.Select(operand => operand.Operand.Target))
      {
        if (!(node is InputElement))
        {
          continue;
        }

        if (node is Group targetGroup && targetGroup.Template)
        {
          _targetedTemplateGroup = targetGroup;
        }
        else
        {
          // A breadth-first walk over incoming nodes yields closer ancestors first, so the nearest
          // template Group upstream is taken.
          IEnumerable<IXNode> upstreamNodes =
            Search<IXGraph, IXNode, IXEdge>.BreathFirst.IncomingNodes(ProductDefinitionGraph, node, null);

          _targetedTemplateGroup = upstreamNodes.OfType<Group>().FirstOrDefault(n => n.Template);
        }

        if (_targetedTemplateGroup != null)
        {
          break;
        }
      }
    }
  }
}
