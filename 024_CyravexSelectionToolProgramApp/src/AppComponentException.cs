using System;

namespace Cyravex.SelectionTool.Program.App
{
    /// <summary>
    ///     Raised by the <see cref="AppComponent" /> when a file operation cannot go on.
    /// </summary>
    [Serializable]
    public class AppComponentException : Exception
    {
        public AppComponentException() { }
        public AppComponentException(string message) : base(message) { }
        public AppComponentException(string message, Exception inner) : base(message, inner) { }
        protected AppComponentException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
        : base(info, context) { }
    }
}
