using System;

namespace Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting
{
    /// <summary>
    /// Thrown when the waiting popup is started with invalid values, such as a time of 0 or less.
    /// </summary>
    [Serializable]
    public class InfoWaitingPopUpException : Exception
    {
        public InfoWaitingPopUpException(string message)
            : base(message)
        {
        }
    }
}
