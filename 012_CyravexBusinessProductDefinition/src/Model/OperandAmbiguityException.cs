/*
 * Exception that carries only a message and adds no data of its own to the base Exception.
 */
#region Using directives

using System;

#endregion

namespace Cyravex.Business.ProductDefinition.Model
{
    public class OperandAmbiguityException : Exception
    {
        public OperandAmbiguityException(string message) : base(message)
        {
        }
    }
}
