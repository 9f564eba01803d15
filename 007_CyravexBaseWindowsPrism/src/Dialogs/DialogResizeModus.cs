namespace Cyravex.Base.Windows.Prism.Dialogs
{
    /// <summary>
    /// No has the implicit value 0; Resize is explicitly 2.
    /// </summary>
    public enum DialogResizeModus
    {
        No,
        Resize = 2,
        /// <summary>
        /// The dialog can be resized.
        /// </summary>
        CanResize,
        /// <summary>
        /// The dialog takes the size of its content.
        /// </summary>
        SizeToContent,
        /// <summary>
        /// The dialog cannot be dragged away from where it opened.
        /// </summary>
        DisableDragging
    }
}
