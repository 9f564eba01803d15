/*
 * Exception type with no state of its own; each constructor passes its arguments straight to the
 * base Exception.
 */
using System;
using System.Runtime.Serialization;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.AsiSystemConfigurator
{
    [Serializable]
    public class AsiSystemConfiguratorException : Exception
    {
        public AsiSystemConfiguratorException()
        {

        }

        public AsiSystemConfiguratorException(string message) : base(message)
        {

        }

        public AsiSystemConfiguratorException(string message, Exception inner) : base(message, inner)
        {

        }

        /// <summary>
        /// Rebuilds an instance from serialized data, pairing with the Serializable attribute
        /// above.
        /// </summary>
        protected AsiSystemConfiguratorException(SerializationInfo info, StreamingContext context) : base(info, context)
        {

        }
    }
}
