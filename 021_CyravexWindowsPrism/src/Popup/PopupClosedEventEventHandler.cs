/*
 * Handler that receives the closing popup view model, its close state and extra arguments.
 */
namespace Cyravex.Windows.Prism.Popup
{
    public delegate void PopupClosedEventHandler(BasePopupViewModel sender,
                                                 PopupCloseStates state,
                                                 object args);
}
