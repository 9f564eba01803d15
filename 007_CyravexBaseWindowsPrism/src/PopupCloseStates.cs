/*
 * Lists the results a popup can close with, including abort by exception.
 */
namespace Cyravex.Base.Windows.Prism
{
    public enum PopupCloseStates
    {
        Correct,
        Abort,
        AbortByException,
        Ok,
        Yes,
        Saved
    }
}
