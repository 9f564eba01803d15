using System;

namespace Cyravex.Base.Windows.Prism.Dialogs
{
    /// <summary>
    /// Thrown by the dialog service when a dialog cannot be opened or its owner window cannot be
    /// found; the cause, if any, is the inner exception.
    /// </summary>
    [Serializable]
    public class DialogServiceException : Exception
    {
        public DialogServiceException(string message)
            : base(message)
        {
        }

        public DialogServiceException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
