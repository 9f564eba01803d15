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
        /// The service leaves the resize mode the dialog's view sets.
        /// </summary>
        None,

        /// <summary>
        /// The dialog can be resized in both directions.
        /// </summary>
        Both,

        /// <summary>
        /// The dialog's size can be changed.
        /// </summary>
        Size,

        /// <summary>
        /// The dialog keeps the fixed size of its view model's view; it cannot be resized.
        /// </summary>
        FixedSizeOfModel,

        /// <summary>
        /// The dialog takes the size of its content.
        /// </summary>
        ContentSize,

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
