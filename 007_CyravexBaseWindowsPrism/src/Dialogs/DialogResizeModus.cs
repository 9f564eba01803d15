namespace Cyravex.Base.Windows.Prism.Dialogs
{
    /// <summary>
    /// No has the implicit value 0; Resize is explicitly 2.
    /// </summary>
    public enum DialogResizeModus
    {
        No,

        /// <summary>
        /// Another name of No: the dialog cannot be resized.
        /// </summary>
        NoResize = No,

        Resize = 2,
        /// <summary>
        /// The dialog can be resized.
        /// </summary>
        CanResize,
        /// <summary>
        /// The dialog cannot be resized.
        /// </summary>
        None
    }
}
