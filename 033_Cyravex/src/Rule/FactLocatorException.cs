/*
 * Exception type that carries only a message string and adds no data of its own.
 */
using System;

namespace Cyravex.Rule
{
    public class FactLocatorException : Exception
    {
        public FactLocatorException(string message)
            : base(message)
        {
        }
    }
}
