using System;

namespace Cyravex.SelectionTool.Product.Modules.UserSelectionAssistant.Core
{
    /// <summary>
    /// Thrown by the user selection assistant when it is asked for a device type it cannot build.
    /// </summary>
    [Serializable]
    public class UserSelectionAssistantException : Exception
    {
        public UserSelectionAssistantException(string message) : base(message)
        {
        }
    }
}
