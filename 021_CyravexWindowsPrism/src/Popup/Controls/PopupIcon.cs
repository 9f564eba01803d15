namespace Cyravex.Windows.Prism.Popup.Controls
{
    /// <summary>
    /// Sets the symbol a message popup shows; Info is the default as value 0.
    /// </summary>
    public enum PopupIcon
    {
        /// <summary> The popup is a information.  </summary>
        Info,

        /// <summary> The popup is a warning. </summary>
        Warning,

        /// <summary> The popup is a error message. </summary>
        Error,

        /// <summary> The popup is a question. </summary>
        Question,

        /// <summary> The popup shows no icon. </summary>
        NoIcon
    }
}
