/*
 * Registers and unregisters presenters, tells whether a popup is on top, and signals changes to
 * active popups with an integer.
 */
using System;
using Cyravex.Windows.Prism.Popup.Controls;

namespace Cyravex.Windows.Prism.Popup
{
    public interface IPopupManager
    {
        bool IsTop(PopupControl popupControl);
        void Regist(PopupsPresenter popupsPresenter);
        void Unregist(PopupsPresenter popupsPresenter);

        event Action<int> ActivPopupsChanged;
    }
}
