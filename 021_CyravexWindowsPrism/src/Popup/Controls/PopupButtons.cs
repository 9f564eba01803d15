/*
 * Footer button sets for popups; Custom is fixed at 99, and the others count up from zero.
 */
namespace Cyravex.Windows.Prism.Popup.Controls
{
    public enum PopupButtons
    {
        None,
        Ok,
        OkCancel,
        YesNoCancel,
        YesNo,
        Next,
        Accept,
        AcceptCanel,
        Create,
        Custom = 99
    }
}
