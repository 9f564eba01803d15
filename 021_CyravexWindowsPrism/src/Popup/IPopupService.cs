using Cyravex.Windows.Prism.Popup.Controls;

namespace Cyravex.Windows.Prism.Popup
{
    /// <summary> Interface provides methods to use a service witch show popup's (value can be configurated). </summary>
    public interface IPopupService
    {
        /// <summary>
        /// The manager that presenters register and unregister with.
        /// </summary>
        IPopupManager Manager
        {
            get;
        }

        /// <summary>
        /// ownerName picks the host for the popup; null leaves the choice to the service.
        /// </summary>
        void Show<T>(BasePopupViewModel content, string ownerName = null)
           where T : PopupControl, new();
        /// <summary>
        /// Non-generic form for a view type known only at runtime; it is expected to derive from
        /// PopupControl.
        /// </summary>
        void Show(BasePopupViewModel content, System.Type popupViewType, string ownerName = null);

        /// <summary>
        /// Returns the state the message was closed with.
        /// </summary>
        PopupResult ShowMessage(string title, string text, PopupButtons button, PopupIcon icon);

        /// <summary>
        /// Unlike Show, waits for the popup to close and returns how it was closed.
        /// </summary>
        PopupResult ShowModal<T>(BasePopupViewModel content, string ownerName = null)
            where T : PopupControl, new();

        PopupResult ShowModal(BasePopupViewModel content, System.Type popupViewType, string ownerName = null);
    }
}
