using System;
using System.Windows.Threading;
using Cyravex.Windows.Prism.Popup;
using Cyravex.Windows.Prism.Popup.Content;
using Cyravex.Windows.Prism.Popup.Controls;

namespace Cyravex.Windows.Prism.Services
{
    /// <summary>
    /// Shows popup models in the registered presenters: the view gets the model as its DataContext
    /// (a view without content of its own also as content), and the model's close takes the view
    /// away again. The modal forms wait for that close.
    /// </summary>
    public class PopupService : IPopupService
    {
        private readonly PopupManager _manager = new PopupManager();

        public IPopupManager Manager
        {
            get { return _manager; }
        }

        public void Show<T>(BasePopupViewModel content, string ownerName = null)
            where T : PopupControl, new()
        {
            Open(content, new T(), ownerName, null);
        }

        public void Show(BasePopupViewModel content, Type popupViewType, string ownerName = null)
        {
            Open(content, (PopupControl)Activator.CreateInstance(popupViewType), ownerName, null);
        }

        /// <summary>
        /// The message is shown in a plain popup whose footer offers the given buttons.
        /// </summary>
        public PopupResult ShowMessage(string title, string text, PopupButtons button, PopupIcon icon)
        {
            return ShowModal(new MessageViewModel(title, text, button, icon), new PopupControl { FooterButton = button }, null);
        }

        public PopupResult ShowModal<T>(BasePopupViewModel content, string ownerName = null)
            where T : PopupControl, new()
        {
            return ShowModal(content, new T(), ownerName);
        }

        public PopupResult ShowModal(BasePopupViewModel content, Type popupViewType, string ownerName = null)
        {
            return ShowModal(content, (PopupControl)Activator.CreateInstance(popupViewType), ownerName);
        }

        /// <summary>
        /// Keeps the dispatcher running in a nested frame until the popup closes, so the UI stays
        /// alive while the caller waits.
        /// </summary>
        private PopupResult ShowModal(BasePopupViewModel content, PopupControl popup, string ownerName)
        {
            PopupResult result = null;
            var frame = new DispatcherFrame();

            Open(content, popup, ownerName, popupResult =>
            {
                result = popupResult;
                frame.Continue = false;
            });

            Dispatcher.PushFrame(frame);
            return result;
        }

        private void Open(BasePopupViewModel content, PopupControl popup, string ownerName, Action<PopupResult> closed)
        {
            var presenter = _manager.GetPresenter(ownerName);

            popup.DataContext = content;
            if(popup.Content == null)
                popup.Content = content;
            presenter.Add(popup);

            _manager.Popups.Open(content, result =>
            {
                presenter.Remove(popup);
                closed?.Invoke(result);
            });
        }
    }
}
