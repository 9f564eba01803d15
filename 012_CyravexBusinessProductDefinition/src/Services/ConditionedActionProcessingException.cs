/*
 * Wraps an underlying error together with the conditioned action it concerns, so a handler can
 * tell which action failed.
 */
using System;
using Cyravex.Business.ProductDefinition.Model.ConditionedActions;

namespace Cyravex.Business.ProductDefinition.Services
{
  public class ConditionedActionProcessingException : Exception
  {
    public ConditionedActionProcessingException(string message, Exception innerException, ConditionedAction conditionedAction) : base(message, innerException)
    {
      ConditionedAction = conditionedAction;
    }

    public ConditionedAction ConditionedAction { get; private set; }
  }
}
