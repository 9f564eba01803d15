namespace Cyravex.Windows.Prism.Popup
{
    /// <summary>
    /// Values are set explicitly, so reordering the members does not change them; Exception keeps
    /// 99 as the error state.
    /// </summary>
    public enum PopupCloseStates
    {
        Accept = 3,
        /// <summary>
        /// Closed by the accept command; another name of Accept.
        /// </summary>
        ViaAcceptCommand = Accept,
        /// <summary>
        /// Closed by the positive, accepting button of the popup; another name of Accept.
        /// </summary>
        Positive = Accept,
        Cancel = 5,
        Close = 6,
        No = 2,
        Next = 4,
        Ok = 0,
        Yes = 1,
        ByUser = 13,
        ByProgram = 14,
        /// <summary>
        /// Closed by the Yes button; another name of Yes.
        /// </summary>
        ButtonYes = Yes,
        Create = 7,
        Action = 8,
        Back = 9,
        Skip = 10,
        Cancelled = 11,
        /// <summary>
        /// Another spelling of Cancelled.
        /// </summary>
        Canceled = Cancelled,
        Closed = 12,
        Exception = 99,
        AbortTask = 15,
        NoProperEndCondition = 16,
        Confirm = 17,
        CompleteSuccess = 18,
        Selected = 19,
        ArgumentAccepted = 20,
        OkButtonClicked = 21,
        ClosedByViewModel = 22,
        OtherReason = 23,
        /// <summary>
        /// Closed with the result of the popup's work (a mall configuration); another name of Ok.
        /// </summary>
        Success = Ok,
        /// <summary>
        /// Closed because the popup's work failed (the mall called its error hook); another name of Dispose.
        /// </summary>
        Error = Dispose,
        Dispose = 26,
        Default = 27,
        /// <summary>
        /// Closed by the close button of the popup's window.
        /// </summary>
        CloseWindow = 28,
        /// <summary>
        /// Closed by the second of the footer's buttons (No in a Yes/No footer).
        /// </summary>
        Second = 29
    }
}
