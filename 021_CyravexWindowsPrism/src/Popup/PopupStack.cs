using System;
using System.Collections.Generic;

namespace Cyravex.Windows.Prism.Popup
{
    /// <summary>
    /// The popups that are open, beneath their views: the one opened last is on top. A popup
    /// leaves the stack when its model raises Closed; the close state and data reach the
    /// callback given on opening as a <see cref="PopupResult"/>.
    /// </summary>
    internal class PopupStack
    {
        private readonly List<BasePopupViewModel> _contents = new List<BasePopupViewModel>();

        /// <summary>
        /// Raised after a popup was opened or closed; the int is the number still open.
        /// </summary>
        public event Action<int> CountChanged;

        public bool IsTop(BasePopupViewModel content)
        {
            return _contents.Count > 0 && _contents[_contents.Count - 1] == content;
        }

        public void Open(BasePopupViewModel content, Action<PopupResult> closed)
        {
            PopupClosedEventHandler onClosed = null;
            onClosed = (sender, state, args) =>
            {
                // Unhooked first, so a second ClosePopup of the same model reaches nobody here.
                content.Closed -= onClosed;
                _contents.Remove(content);
                CountChanged?.Invoke(_contents.Count);
                closed(new PopupResult(state, args));
            };

            content.Closed += onClosed;
            _contents.Add(content);
            CountChanged?.Invoke(_contents.Count);
        }
    }
}
