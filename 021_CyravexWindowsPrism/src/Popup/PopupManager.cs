using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Windows.Prism.Popup.Controls;

namespace Cyravex.Windows.Prism.Popup
{
    /// <summary>
    /// Knows the presenters that can host popups and, through its <see cref="PopupStack"/>, the
    /// popups that are open.
    /// </summary>
    public class PopupManager : IPopupManager
    {
        private readonly List<PopupsPresenter> _presenters = new List<PopupsPresenter>();

        internal PopupStack Popups { get; } = new PopupStack();

        public event Action<int> ActivPopupsChanged
        {
            add { Popups.CountChanged += value; }
            remove { Popups.CountChanged -= value; }
        }

        /// <summary>
        /// ownerName picks the presenter of that name; without one the master presenter is
        /// taken, else the one registered last.
        /// </summary>
        internal PopupsPresenter GetPresenter(string ownerName)
        {
            var presenter = ownerName == null
                ? _presenters.FirstOrDefault(p => p.IsMaster) ?? _presenters.LastOrDefault()
                : _presenters.FirstOrDefault(p => p.Name == ownerName);

            if(presenter == null)
                throw new InvalidOperationException(string.Format("no popup presenter registered for owner '{0}'.", ownerName));

            return presenter;
        }

        public bool IsTop(PopupControl popupControl)
        {
            return Popups.IsTop(popupControl.DataContext as BasePopupViewModel);
        }

        public void Regist(PopupsPresenter popupsPresenter)
        {
            _presenters.Add(popupsPresenter);
        }

        public void Unregist(PopupsPresenter popupsPresenter)
        {
            _presenters.Remove(popupsPresenter);
        }
    }
}
