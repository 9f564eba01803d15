using System;

namespace Cyravex.Business.ProductDefinition.Exceptions
{
    /// <summary>
    /// An exception that is thrown if there is something wrong with an IPC stuff
    /// </summary>
    public class IpcException : Exception
    {
        /// <summary>
        /// Thrown with a message that describes the IPC problem; there is no inner exception.
        /// </summary>
        public IpcException(string message) : base(message)
        {

        }
    }
}
