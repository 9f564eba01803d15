using System;

namespace Cyravex.Base.SelectionTool.IO
{
    /// <summary>
    /// Thrown when the proxy process cannot be started.
    /// </summary>
    public class ProcessException : Exception
    {
        public ProcessException(string message) : base(message) { }
    }
}
