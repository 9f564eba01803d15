using System;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.Windows.Prism.Popup
{
    /// <summary>
    /// Base of the models shown in popups. Each footer button has a command whose default closes
    /// the popup with the matching state; overrides may refuse it (CanExecute) or do their work
    /// first. Closed tells the popup service, and anyone else listening, how the popup ended.
    /// </summary>
    public abstract class BasePopupViewModel : ViewModelBase
    {
        /// <summary>
        /// Creates the commands, so the popup can be answered as soon as it is shown; overrides of
        /// RegistCommands therefore run before the derived constructor body.
        /// </summary>
        protected BasePopupViewModel()
        {
            RegistCommands();
        }

        /// <summary>
        /// Raised by ClosePopup with the state and the data the popup closed with.
        /// </summary>
        public event PopupClosedEventHandler Closed;

        #region Commands
        public DelegateCommand AcceptCommand { get; private set; }

        public DelegateCommand CancelCommand { get; private set; }

        public DelegateCommand CloseCommand { get; private set; }

        public DelegateCommand CreateCommand { get; private set; }

        public DelegateCommand NextCommand { get; private set; }

        public DelegateCommand NoCommand { get; private set; }

        public DelegateCommand OkCommand { get; private set; }

        public DelegateCommand YesCommand { get; private set; }
        #endregion

        #region Methods
        /// <summary>
        /// Ends the popup: every Closed handler gets this model, the state and the result.
        /// </summary>
        protected void ClosePopup(PopupCloseStates state = PopupCloseStates.Close, object result = null)
        {
            Closed?.Invoke(this, state, result);
        }

        /// <summary>
        /// Ends the popup with the state Exception; the exception is the result.
        /// </summary>
        protected void CloseByException(Exception exception)
        {
            ClosePopup(PopupCloseStates.Exception, exception);
        }

        protected virtual bool OnAcceptCommandCanExecute() { return true; }

        protected virtual void OnAcceptCommandExecute() { ClosePopup(PopupCloseStates.Accept); }

        protected virtual bool OnCancelCommandCanExecute() { return true; }

        protected virtual void OnCancelCommandExecute() { ClosePopup(PopupCloseStates.Cancel); }

        protected virtual bool OnCloseCommandCanExecute() { return true; }

        protected virtual void OnCloseCommandExecute() { ClosePopup(PopupCloseStates.Close); }

        protected virtual bool OnCreateCommandCanExecute() { return true; }

        protected virtual void OnCreateCommandExecute() { ClosePopup(PopupCloseStates.Create); }

        protected virtual bool OnNextCommandCanExecute() { return true; }

        protected virtual void OnNextCommandExecute() { ClosePopup(PopupCloseStates.Next); }

        protected virtual bool OnNoCommandCanExecute() { return true; }

        protected virtual void OnNoCommandExecute() { ClosePopup(PopupCloseStates.No); }

        protected virtual bool OnOkCommandCanExecute() { return true; }

        protected virtual void OnOkCommandExecute() { ClosePopup(PopupCloseStates.Ok); }

        protected virtual bool OnYesCommandCanExecute() { return true; }

        protected virtual void OnYesCommandExecute() { ClosePopup(PopupCloseStates.Yes); }

        /// <summary>
        /// Lets bound buttons ask their CanExecute again.
        /// </summary>
        protected virtual void RefreshCommands()
        {
            AcceptCommand?.RaiseCanExecuteChanged();
            CancelCommand?.RaiseCanExecuteChanged();
            CloseCommand?.RaiseCanExecuteChanged();
            CreateCommand?.RaiseCanExecuteChanged();
            NextCommand?.RaiseCanExecuteChanged();
            NoCommand?.RaiseCanExecuteChanged();
            OkCommand?.RaiseCanExecuteChanged();
            YesCommand?.RaiseCanExecuteChanged();
        }

        protected virtual void RegistCommands()
        {
            AcceptCommand = new DelegateCommand(OnAcceptCommandExecute, OnAcceptCommandCanExecute);
            CancelCommand = new DelegateCommand(OnCancelCommandExecute, OnCancelCommandCanExecute);
            CloseCommand = new DelegateCommand(OnCloseCommandExecute, OnCloseCommandCanExecute);
            CreateCommand = new DelegateCommand(OnCreateCommandExecute, OnCreateCommandCanExecute);
            NextCommand = new DelegateCommand(OnNextCommandExecute, OnNextCommandCanExecute);
            NoCommand = new DelegateCommand(OnNoCommandExecute, OnNoCommandCanExecute);
            OkCommand = new DelegateCommand(OnOkCommandExecute, OnOkCommandCanExecute);
            YesCommand = new DelegateCommand(OnYesCommandExecute, OnYesCommandCanExecute);
        }

        protected virtual void UnregistCommands()
        {
            AcceptCommand = null;
            CancelCommand = null;
            CloseCommand = null;
            CreateCommand = null;
            NextCommand = null;
            NoCommand = null;
            OkCommand = null;
            YesCommand = null;
        }

        /// <summary>
        /// The base listens to nothing; overrides subscribe here and call it.
        /// </summary>
        protected virtual void RegistEvents()
        {
        }

        /// <summary>
        /// The base listens to nothing; overrides unsubscribe here and call it.
        /// </summary>
        protected virtual void UnregistEvents()
        {
        }

        /// <summary>
        /// Drops the commands, the derived subscriptions and every Closed handler, so a disposed
        /// popup neither answers nor holds its listeners.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            UnregistCommands();
            UnregistEvents();
            Closed = null;
        }
        #endregion
    }
}
