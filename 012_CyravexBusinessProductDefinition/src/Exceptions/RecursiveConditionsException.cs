using System;

namespace Cyravex.Business.ProductDefinition.Exceptions
{
    /// <summary>
    ///     Some ConditionedActions are depending on their recursion. This might go into an infinite state: In this case, this
    ///     Exception should be thrown.
    /// </summary>
    public class RecursiveConditionsException : Exception
    {
        /// <summary>
        /// The message should name the actions involved, because this type carries no other data
        /// about the recursion.
        /// </summary>
        public RecursiveConditionsException(string message)
            : base(message)
        {
        }
    }
}
