/*
 * Implements IPopupService without displaying popups. The generic ShowModal returns an Ok result
 * at once, so callers go on as if the user had confirmed.
 */
using System;
using Cyravex.Windows.Prism;
using Cyravex.Windows.Prism.Popup;
using Cyravex.Windows.Prism.Popup.Controls;

namespace Cyravex.TstCloud.Base.Services
{
    public class WebPopupService : IPopupService
    {
        #region Implementation of IPopupService

        /// <summary>
        /// The property has no initializer, and the class declares no constructor, so it reads as
        /// null.
        /// </summary>
        public IPopupManager Manager { get; }

        public void Show<T>(BasePopupViewModel content, string ownerName = null) where T : PopupControl, new()
        {
            throw new NotImplementedException();
        }

        public void Show(BasePopupViewModel content, Type popupViewType, string ownerName = null)
        {
            throw new NotImplementedException();
        }

        public PopupResult ShowMessage(string title, string text, PopupButtons button, PopupIcon icon)
        {
            throw new NotImplementedException();
        }

        public PopupResult ShowModal<T>(BasePopupViewModel content, string ownerName = null) where T : PopupControl, new()
        {
            // Content and ownerName are ignored; the result is Ok whatever popup type T names.
            return new PopupResult(PopupCloseStates.Ok);
        }

        public PopupResult ShowModal(BasePopupViewModel content, Type popupViewType, string ownerName = null)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
