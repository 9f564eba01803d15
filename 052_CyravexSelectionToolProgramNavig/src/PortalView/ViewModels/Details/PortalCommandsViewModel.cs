using Cyravex.Base.Prism.SelectionTool.Commands.Applications;
using Cyravex.Messaging;
using Cyravex.ServiceLocation;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.SelectionTool.Program.Navigation.PortalView.ViewModels.Details
{
    /// <summary>
    /// View model containing all commands of project portal header
    /// </summary>
    public class PortalCommandsViewModel : ViewModelBase
    {
        #region Fields

        private IMessenger _messenger;

        #endregion

        #region Construction and Finalization

        /// <summary>
        /// Constructor.
        /// </summary>
        public PortalCommandsViewModel()
        {
            // Services are resolved before the commands are created. With no service locator,
            // _messenger stays null.
            DefineServices();
            RegistCommands();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Command to switch the application view.
        /// </summary>
        public DelegateCommand SwitchViewCommand { get; private set; }

        #endregion

        /// <summary>
        /// Handle service injection
        /// </summary>
        private void DefineServices()
        {
            var serviceLocator = ServiceLocator.Current;

            if (serviceLocator == null)
            {
                return;
            }

            _messenger = serviceLocator.GetInstance<IMessenger>();
        }

        /// <summary>
        /// Implement dispose.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            // The command is dropped on dispose. Because RefreshCommands uses the null-conditional
            // operator, it becomes a no-op afterwards.
            UnregistCommands();
        }


        /// <summary>
        /// Executes the switch app menu command.
        /// </summary>
        private void OnSwitchViewCommandExecute()
        {
            // A new command instance is created for each execution, and it ignores its parameter.
            new SwitchApplicationViewCommand().Execute(null);
        }

        /// <summary>
        ///   Updates the commands CanExecute.
        /// </summary>
        public void RefreshCommands()
        {
            SwitchViewCommand?.RaiseCanExecuteChanged();
        }

        /// <summary>
        ///   Registers the commands.
        /// </summary>
        private void RegistCommands()
        {
            // CanExecute always returns true, so raising CanExecuteChanged only makes bound
            // controls query it again.
            SwitchViewCommand = new DelegateCommand(OnSwitchViewCommandExecute, () => true);
        }

        /// <summary>
        ///   Unregisters the commands.
        /// </summary>
        private void UnregistCommands()
        {
            SwitchViewCommand = null;
        }
    }
}
