/*
 * Exception that carries just a message, which it passes to the base Exception.
 */
using System;

namespace Cyravex.Business.ProductDefinition.Exceptions
{
    public class StructureException : Exception
    {
        public StructureException(string message)
            : base(message)
        {
        }
    }
}
