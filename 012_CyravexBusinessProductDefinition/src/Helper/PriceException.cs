/*
 * Declares an Exception subtype with empty, message and message-plus-inner constructors, each
 * passing its arguments straight to Exception.
 */
using System;

namespace Cyravex.Business.ProductDefinition.Helper
{
    public class PriceException : Exception
    {
        public PriceException()
        {
        }

        public PriceException(string message)
            : base(message)
        {
        }

        public PriceException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
