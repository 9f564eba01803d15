namespace Cyravex.Windows.Clipboard
{
    /// <summary>
    /// Named formats accepted by the IClipboard.SetData overload that takes this enum.
    /// </summary>
    public enum ClipboardFormat
    {
        Csv,
        Text
    }
}
