using System;

namespace Cyravex.Business.ProductDefinition.Helper.ConditionedActionSortingHelper
{
    /// <summary>
    /// Thrown when the conditioned actions depend on each other in a cycle and cannot be sorted.
    /// </summary>
    public class CyclicConditionedActionException : Exception
    {
        public CyclicConditionedActionException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
