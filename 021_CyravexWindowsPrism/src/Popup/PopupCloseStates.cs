namespace Cyravex.Windows.Prism.Popup
{
    /// <summary>
    /// Values are set explicitly, so reordering the members does not change them; Exception keeps
    /// 99 as the error state.
    /// </summary>
    public enum PopupCloseStates
    {
        Accept = 3,
        Cancel = 5,
        Close = 6,
        No = 2,
        Next = 4,
        Ok = 0,
        Yes = 1,
        Create = 7,
        Action = 8,
        Back = 9,
        Skip = 10,
        Cancelled = 11,
        Closed = 12,
        Default = 13,
        Exception = 99
    }
}
