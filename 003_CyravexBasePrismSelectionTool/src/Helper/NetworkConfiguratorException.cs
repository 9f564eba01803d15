#region Usings

using System;
using System.Runtime.Serialization;

#endregion

namespace Cyravex.Base.Prism.SelectionTool.Helper
{
    /// <summary>
    /// Serializable together with the protected (SerializationInfo, StreamingContext) constructor
    /// lets the exception be serialized with its message and inner exception. The attribute is not
    /// inherited, so subclasses must add it themselves. Passing false to the bool constructor
    /// leaves the message null, so Message shows the framework's default text.
    /// </summary>
    [Serializable]
    public class NetworkConfiguratorException : Exception
    {
        #region Constructors and Destructors

        /// <summary>
        ///     Default Ctor.
        /// </summary>
        public NetworkConfiguratorException()
        {
        }

        /// <summary>
        ///     Default Ctor with default Error
        /// </summary>
        /// <param name="defaultError"></param>
        public NetworkConfiguratorException(bool defaultError) : base(defaultError ? "unknown configurator type" : null)
        {
        }

        /// <summary>
        ///     Ctor with message string
        /// </summary>
        /// <param name="message"></param>
        public NetworkConfiguratorException(string message) : base(message)
        {
        }

        /// <summary>
        ///     Ctor with message string and inner exception
        /// </summary>
        /// <param name="message"></param>
        /// <param name="inner"></param>
        public NetworkConfiguratorException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        ///     Serialization ctor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected NetworkConfiguratorException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        #endregion
    }
}
