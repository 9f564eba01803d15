using System;

namespace Cyravex.IpcPromotionTool.Base
{
    /// <summary>
    /// Raised by a command whose properties do not allow it to run.
    /// </summary>
    public class CommandException : Exception
    {
        public CommandException(string message) : base(message)
        {
        }
    }
}
