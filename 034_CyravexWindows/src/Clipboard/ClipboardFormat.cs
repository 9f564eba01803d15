namespace Cyravex.Windows.Clipboard
{
    /// <summary>
    /// Named formats accepted by the IClipboard.SetData overload that takes this enum.
    /// </summary>
    public enum ClipboardFormat
    {
        Csv,
        Text,

        /// <summary>
        /// The object itself (e.g. a DataTable), kept inside the application instead of being
        /// turned into text.
        /// </summary>
        Local
    }
}
