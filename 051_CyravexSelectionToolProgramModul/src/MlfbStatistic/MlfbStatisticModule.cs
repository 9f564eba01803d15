/*
 * Opens the statistics dialog and returns the application to its previous screen afterwards. When
 * a dialog-selected state names "MlfbStatistic", the module remembers that state, creates a view
 * model and shows it in a modal dialog. When that view model signals close or cancel, the module
 * unsubscribes and disposes it. It then tells the client state machine to reselect the remembered
 * background module in its Project or Portal view, or to wait for input.
 */
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.SelectionTool.Program.Modules.MlfbStatistic.ViewModels;
using Cyravex.SelectionTool.Admin.Tools.TSTAdmin.Module.Miscellaneous.Views.Dialogs;
using Cyravex.Windows.Prism;
using Cyravex.ServiceLocation;
using Microsoft.Practices.Prism.Modularity;

namespace Cyravex.SelectionTool.Program.Modules.MlfbStatistic
{
    public class MlfbStatisticModule : IActivatableModule, IModule
    {
        private readonly IDialogService _dialogService;
        private readonly INavigationManager _navigationManager;
        private readonly IStateMachineClientApplication _stateMachineClientApplication;

        /// <summary>
        /// Kept so that the close and cancel handlers know which background module and view to go
        /// back to; each matching state replaces it.
        /// </summary>
        private ModuleInDialogSelectedState _lastDialogState;

        private MasterViewModel _mlfbStatisticMasterViewModel;

        public MlfbStatisticModule(INavigationManager navigationManager, IDialogService dialogService)
        {
            _navigationManager = navigationManager;
            _dialogService = dialogService;
            _stateMachineClientApplication = ServiceLocator.Current.GetInstance<IStateMachineClientApplication>();
        }

        /// <summary>
        /// Unsubscribing before disposal stops the view model from calling back into this module. A
        /// second call does nothing because the field is then null.
        /// </summary>
        private void DisposeConverterArea()
        {
            if (null == _mlfbStatisticMasterViewModel)
            {
                return;
            }

            _mlfbStatisticMasterViewModel.CloseSignal -= OnStatisticFinish;
            _mlfbStatisticMasterViewModel.CancelSignal -= OnStatisticCancel;

            _mlfbStatisticMasterViewModel.ToBeClosed = true;
            _mlfbStatisticMasterViewModel.Dispose();
            _mlfbStatisticMasterViewModel = null;
        }


        private void OnModuleInProjectSelectedState(ModuleInDialogSelectedState state)
        {
            // States for any other module are ignored and leave the remembered state unchanged.
            if (null != state && state.AppModule == "MlfbStatistic")
            {
                _lastDialogState = state;

                _mlfbStatisticMasterViewModel = new MasterViewModel();
                _mlfbStatisticMasterViewModel.CloseSignal += OnStatisticFinish;
                _mlfbStatisticMasterViewModel.CancelSignal += OnStatisticCancel;
                _dialogService.ShowModalDialog<MlfbStatistcDialog>(null, _mlfbStatisticMasterViewModel,
                    DialogResizeModus.ContentSize);
            }
        }

        private void OnStatisticCancel()
        {
            DisposeConverterArea();

            // If the background module is null or empty, the application waits for input instead.
            // If View is neither "Project" nor "Portal", no message is sent at all.
            if (null != _lastDialogState && !string.IsNullOrEmpty(_lastDialogState.BackgroundAppModule))
            {
                switch (_lastDialogState.View)
                {
                    case "Project":
                        _stateMachineClientApplication.Process(new ProjectModuleSelectedTechMessage(this,
                            _lastDialogState.BackgroundAppModule));
                        break;
                    case "Portal":
                        _stateMachineClientApplication.Process(new PortalModuleSelectedTechMessage(this,
                            _lastDialogState.BackgroundAppModule));
                        break;
                    default: break;
                }
            }
            else
            {
                _stateMachineClientApplication.Process(new ApplicationWaitingForInputMessage(this));
            }
        }

        /// <summary>
        /// Finishing and cancelling end the same way.
        /// </summary>
        private void OnStatisticFinish()
        {
            OnStatisticCancel();
        }

        #region IModule

        public void Initialize()
        {
        }

        #endregion IModule

        #region IActivatableModule

        public bool Active { get; private set; }

        #endregion IActivatableModule
    }
}
