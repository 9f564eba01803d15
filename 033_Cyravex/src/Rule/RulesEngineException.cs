/*
 * Exception type that carries only a message and adds nothing else.
 */
using System;

namespace Cyravex.Rule
{
    public class RulesEngineException : Exception
    {
        public RulesEngineException(string message)
            : base(message)
        {
        }
    }
}
