namespace Cyravex.Base.Windows.Prism
{
    /// <summary>
    /// Signals a view can send to close or cancel.
    /// </summary>
    public enum CommandSignals
    {
        Close,
        Cancel,
        /// <summary>
        /// Confirms and closes; raised like Close.
        /// </summary>
        OkSignal,
        /// <summary>
        /// The user finished the dialog's inputs; raises the close signal as Close does.
        /// </summary>
        Finish,
        /// <summary>
        /// Another name of Cancel.
        /// </summary>
        CancelSignal = Cancel,
        /// <summary>
        /// Another name of Cancel.
        /// </summary>
        Canceled = Cancel
    }
}
