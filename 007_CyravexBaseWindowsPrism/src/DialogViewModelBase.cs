/*
 * Dialog view model built on the module base. It keeps which button ended the dialog in
 * ExitSignal, turns that signal into a CloseSignal or CancelSignal event, and can flag ToBeClosed
 * for the view to react to. CancelCommand and CloseCommand are not created here; subclasses assign
 * them, and RefreshCommands tolerates either being null.
 */
using System;
using Microsoft.Practices.Prism.Commands;
using Cyravex.Text;

namespace Cyravex.Base.Windows.Prism
{
    public class DialogViewModelBase : ModuleViewModelBase
    {
        #region Properties

        public DelegateCommand CancelCommand { get; set; }
        public DelegateCommand CloseCommand { get; set; }


        /// <summary>
        /// Über dieses Signal, wird signalisiert, welcher Button geklickt wurde.
        /// </summary>
        public CommandSignals ExitSignal { get; set; }

        #region ToBeClosed
        private bool _toBeClosed;
        public bool ToBeClosed
        {
            get { return _toBeClosed; }
            // Raises PropertyChanged on every assignment, even when the value is unchanged.
            set
            {
                _toBeClosed = value;
                RaisePropertyChanged(() => ToBeClosed);
            }
        }        
        #endregion

        #endregion

        #region Events

        public event Action CancelSignal;
        public event Action CloseSignal;

        #endregion

        #region Init

        /// <summary>
        /// The module base resolves the text provider and throws if none is registered.
        /// </summary>
        public DialogViewModelBase(string moduleNameId)
            : base(moduleNameId)
        {
        }

        #endregion        

        #region Methods

        public override void Dispose()
        {
            base.Dispose();
            CancelCommand = null;
            CloseCommand = null;
        }

        /// <summary>
        /// Records the signal in ExitSignal before raising the matching event, so handlers can read
        /// it; any value other than Close, OkSignal or Cancel throws after ExitSignal is already set.
        /// </summary>
        protected void RaiseCommandSignal(CommandSignals signal, bool autoCloseDialog = false)
        {
            ExitSignal = signal;
            switch (signal)
            {
                // Close, OkSignal and Finish all end up in CloseSignal; handlers tell them apart
                // through ExitSignal.
                case CommandSignals.Close:
                case CommandSignals.OkSignal:
                case CommandSignals.Finish:
                    if (CloseSignal != null)
                        CloseSignal();
                    break;
                case CommandSignals.Cancel:
                    if (CancelSignal != null)
                        CancelSignal();
                    break;
                default:
                    throw new Exception("unknown command signal type");
            }
            // This is set only after the event handlers return, and it is not reached when the
            // default case throws.
            if (autoCloseDialog)
                ToBeClosed = true;
        }
        #region Commands

        public virtual void RefreshCommands()
        {
            if (CloseCommand != null)
                CloseCommand.RaiseCanExecuteChanged();
            if (CancelCommand != null)
                CancelCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Empty hook; nothing in this class calls it.
        /// </summary>
        public virtual void RegistCommands()
        {

        }

        #endregion

        #endregion
    }
}
