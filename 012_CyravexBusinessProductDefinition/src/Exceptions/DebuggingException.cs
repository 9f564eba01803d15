/*
 * Serializable exception with a parameterless constructor and one that passes a message to the
 * base Exception.
 */
using System;

namespace Cyravex.Business.ProductDefinition.Exceptions
{
    [Serializable]
    public class DebuggingException : Exception
    {
        public DebuggingException()
        {
            
        }

        public DebuggingException(string message)
            : base(message)
        {
            
        }
    }
}
