using Cyravex.Windows.Prism.Popup.Controls;
using System;

namespace Cyravex.Windows.Prism.Popup.Content
{
    /// <summary>
    /// Model for message boxes shown as popups; how it closes depends on which buttons it shows.
    /// </summary>
    internal class MessageViewModel : BasePopupViewModel
    {
        /// <summary> Creates a instance of type <see cref="MessageViewModel"/>. </summary>
        /// <param name="title">
        /// The title of the view.  
        /// </param>
        /// <param name="text">
        /// The message text of the view.
        /// </param>
        /// <param name="button">
        /// The buttons witch will added to view footer.
        /// </param>
        /// <param name="icon">
        /// The icon witch will added to view.
        /// </param>
        public MessageViewModel(string title, string text, PopupButtons button, PopupIcon icon)
        {
            Title = title;
            Text = text;
            Button = button;
            Icon = icon;
        }

        /// <summary> 
        /// The buttons witch will added to the view footer. 
        /// </summary>
        public PopupButtons Button { get; private set; }

        /// <summary> 
        /// The icon witch will added to view.
        /// </summary>
        public PopupIcon Icon { get; set; }

        /// <summary> 
        /// The message text of the view. 
        /// </summary>
        public string Text { get; private set; }

        /// <summary> 
        /// The title of the view. 
        /// </summary>
        public string Title { get; private set; }

        public override void Dispose()
        {
            base.Dispose();

            // Strings are cleared after base cleanup so a disposed message no longer holds its
            // text.
            Text = null;
            Title = null;
        }

        protected override void OnCloseCommandExecute()
        {
            // Closing without a button maps to the least committing choice: Cancel when the set
            // has one, No for Yes/No, otherwise a plain close.
            switch(Button)
            {
                case PopupButtons.None:
                case PopupButtons.Ok:
                case PopupButtons.Next:
                case PopupButtons.Accept:

                    base.OnCloseCommandExecute();
                    break;

                case PopupButtons.OkCancel:
                case PopupButtons.YesNoCancel:
                case PopupButtons.AcceptCanel:
                    OnCancelCommandExecute();
                    break;

                case PopupButtons.YesNo:
                    OnNoCommandExecute();
                    break;
                // Create and Custom have no defined close mapping here, so closing such a message
                // throws.
                case PopupButtons.Create:
                case PopupButtons.Custom:
                default:
                    throw new ArgumentOutOfRangeException("Button", Button,
                      string.Format("Invalied value of enum {0} (VALUE: {1})", "PopupButtons", Button));
            }
        }
    }
}
