#region Using directives

using System;

#endregion

namespace Cyravex.Business.ProductDefinition.Model
{
    /// <summary>
    /// Exceptipn that indicates that the given instance base object is the wrong type for the required operation
    /// </summary>
    public class UnknownBusinessObjectException : Exception
    {
        /// <summary>
        /// Only the message identifies the offending object; the object itself is not attached.
        /// </summary>
        public UnknownBusinessObjectException(string message) : base(message)
        {
        }
    }
}
