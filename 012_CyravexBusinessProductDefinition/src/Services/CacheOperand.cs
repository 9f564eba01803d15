/*
 * Holds one operand for the cached expression tree; the setter lets it be replaced later.
 */
using Cyravex.Business.ProductDefinition.Model.ConditionedActions;

namespace Cyravex.Business.ProductDefinition.Services
{
  public class CacheOperand
  {
    public CacheOperand(Operand operand)
    {
      Operand = operand;
    }

    public Operand Operand { get; set; }
  }
}
