/*
 * Base for popup view models. The constructor sets the popup name, starts the close state at
 * Abort, then builds the close command and lets the subclass subscribe its events. Executing
 * ClosePopupCommand passes the current PopupCloseState and the command parameter to PopupClosed
 * subscribers. Dispose drops the command and calls UnregistEvents, mirroring that setup.
 */
using Microsoft.Practices.Prism.Commands;
using Cyravex.DesignPatterns;
using Cyravex.Windows.Prism;
using System;

namespace Cyravex.Base.Windows.Prism
{
    public abstract class BasePopupViewModel : ViewModelBase
    {
       

        #region Properties

        #region ClosePopupCommand
        /// <summary>
        /// Befehl zum schliessen des Popups
        /// </summary>
        public DelegateCommand<Object> ClosePopupCommand { get; set; }

        #endregion

        #region Popupname

        private string _popupName;
        public string PopupName
        {
            get { return _popupName; }
            protected set
            {
                // Only a real change assigns the field and raises PropertyChanged, so setting the
                // same name again notifies nobody.
                if (_popupName != value)
                {
                    _popupName = value;
                    RaisePropertyChanged(() => PopupName);
                }
            }
        }        
        #endregion

        /// <summary>
        /// This is the value the close command reports. Subclasses change it before closing;
        /// otherwise listeners receive the Abort set in the constructor.
        /// </summary>
        protected PopupCloseStates PopupCloseState { get; set; }

        #endregion

        #region Events

        public event Action<PopupCloseStates, object> PopupClosed;

        #endregion

        #region Init
        
        /// <summary>
        /// Initialisiert das PopupViewModel. Empfohlen wird, dass alle abgeleiteten Subscribe Methoden in RegistEvents und alle abgeleiteten Unsubscribe Methoden in
        /// UnregistEvents stehen.
        /// PopupName wird hier auch gesetzt.
        /// </summary>
        protected BasePopupViewModel(string popupName)
        {
            PopupName = popupName;
            PopupCloseState = PopupCloseStates.Abort;
            // Both calls are virtual and run before any derived constructor body, so overrides
            // must not rely on fields the subclass constructor sets.
            RegistCommands();
            RegistEvents();
        }

        internal virtual bool OnClosePopupCommandCanExecute(object obj)
        {
            return true;
        }

        internal virtual void OnClosePopupCommandExecute(object obj)
        {
            // With no subscriber, executing the command raises no notification and has no other
            // effect.
            if (PopupClosed != null)
            {
                PopupClosed(PopupCloseState, obj);
            }
        }
       

        #endregion        

        #region Methods

        protected virtual void Refresh(object additionalInfos)
        {
            // additionalInfos is ignored here; overrides can make use of it.
            Refresh();
        }

        #region Commands

        protected virtual void RefreshCommands()
        {
            if (ClosePopupCommand != null)
                ClosePopupCommand.RaiseCanExecuteChanged();
        }

        protected virtual void RegistCommands()
        {
            ClosePopupCommand = new DelegateCommand<object>(OnClosePopupCommandExecute, OnClosePopupCommandCanExecute);
        }

        protected virtual void UnregistCommands()
        {
            // RefreshCommands checks for null, so it stays callable after this.
            ClosePopupCommand = null;
        }

        #endregion

        #region Overrides

        public override void Dispose()
        {
            base.Dispose();
            UnregistCommands();
            UnregistEvents();
        }

        public abstract void RegistEvents();

        public abstract void UnregistEvents();

        #endregion
        #endregion
    }
}
