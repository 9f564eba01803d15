using Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.ValueObjects;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.ViewModels
{
    /// <inheritdoc />
    /// <summary>
    ///     Common base class for ipc configurator view models
    /// </summary>
    public abstract class BaseViewModel : ViewModelBase
    {
        /// <summary>
        ///     Gets a value indicating whether this instance is user edit IPC price.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is user edit IPC price; otherwise, <c>false</c>.
        /// </value>
        public abstract bool IsUserEditIpcPrice { get; }

        /// <summary>
        ///     Gets the reset edit IPC price command.
        /// </summary>
        public DelegateCommand ResetEditIpcPriceCommand { get; private set; }

        /// <summary>
        ///     Gets or sets a value with the resource key for exclamation mark warning.
        /// </summary>
        public virtual string WarningPriceTextId { get; set; }


        /// <summary>
        ///     Gets all important meta infos for the ipc configurator.
        /// </summary>
        public IpcConfiguratorMetaInfos IpcMetaInfos { get; private set; }

        #region constructor

        /// <inheritdoc />
        /// <summary>
        ///     Initializes a new instance of the <see cref="BaseViewModel" /> class.
        /// </summary>
        /// <param name="ipcMetaInfos">All important meta information for the ipc configurator.</param>
        protected BaseViewModel(IpcConfiguratorMetaInfos ipcMetaInfos)
        {
            // Meta infos are set before the commands are registered, so overrides of
            // RegistCommands can read them.
            IpcMetaInfos = ipcMetaInfos;

            RegistCommands();
        }

        #endregion

        /// <summary>
        ///     Dispose this view model.
        /// </summary>
        public override void Dispose()
        {
            // Commands are cleared after the base disposal; RefreshCommand checks for null so it
            // can run after this point.
            base.Dispose();
            UnregistCommands();
            IpcMetaInfos = null;
            WarningPriceTextId = null;
        }


        /// <summary>
        ///     Refreshes the command.
        /// </summary>
        protected virtual void RefreshCommand()
        {
            // The command is null before registration and after disposal.
            if (ResetEditIpcPriceCommand != null)
            {
                ResetEditIpcPriceCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        ///     Registers the commands.
        /// </summary>
        protected virtual void RegistCommands()
        {
            ResetEditIpcPriceCommand = new DelegateCommand(OnResetEditIpcPriceCommandExecute,
                OnResetEditIpcPriceCommandCanExecute);
        }

        /// <summary>
        ///     Unregisters the commands.
        /// </summary>
        protected virtual void UnregistCommands()
        {
            ResetEditIpcPriceCommand = null;
        }

        /// <summary>
        ///     Checks whether the reset edit ipc price command can be executed.
        /// </summary>
        /// <returns>
        ///     <c>True</c> if the reset edit ipc price command can be executed, otherwise <c>false</c>.
        /// </returns>
        protected abstract bool OnResetEditIpcPriceCommandCanExecute();

        /// <summary>
        ///     Executes the reset edit ipc price command.
        /// </summary>
        protected abstract void OnResetEditIpcPriceCommandExecute();
    }
}
