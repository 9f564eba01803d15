using System;

namespace Cyravex.SelectionTool.Product.Assistent
{
    /// <summary>
    /// Raised when the assistant's view models are not in the state an action needs.
    /// </summary>
    [Serializable]
    public class AssistentModuleException : Exception
    {
        public AssistentModuleException(string message)
            : base(message)
        {
        }
    }
}
