namespace Cyravex.Base.Windows.Prism
{
    /// <summary>
    /// Signals a view can send to close or cancel.
    /// </summary>
    public enum CommandSignals
    {
        Close,
        Cancel
    }
}
