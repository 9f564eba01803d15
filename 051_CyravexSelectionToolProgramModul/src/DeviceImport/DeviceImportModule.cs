/*
 * Shows the device import dialog when the application state machine enters a dialog state for
 * "DeviceImportModule", and hands control back once the dialog signals it is closing. Initialize
 * registers OnModuleInDialogSelectedState with the state machine. That handler builds a
 * MasterViewModel from the current and the imported solution graphs and opens it modally.
 * OnPropertyChanged waits for CloseSignal, disposes the view model and sends the follow-up
 * message. The last dialog state is kept between these two calls so the close step knows where to
 * return.
 */
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Base.Services;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Program.Modules.DeviceImport.View;
using Cyravex.SelectionTool.Program.Modules.DeviceImport.ViewModel;
using Cyravex.ServiceLocation;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Modularity;
using System.ComponentModel;

namespace Cyravex.SelectionTool.Program.Modules.DeviceImport
{
    public class DeviceImportModule : IActivatableModule
    {
        private readonly IDialogService _dialogService;
        private readonly INavigationManager _navigationManager;
        private readonly IStateMachineClientApplication _stateMachineClientApplication;        
        /// <summary>
        /// Holds the open dialog's view model; set back to null once a close arrives with
        /// CloseSignal true.
        /// </summary>
        private MasterViewModel _deviceImportViewModel;
        /// <summary>
        /// Kept from the opening state so the close handler can still read BackgroundAppModule.
        /// </summary>
        private ModuleInDialogSelectedState _lastDialogState;
        private readonly IStateMachineClientBusiness _stateMachineClientBusiness;
                
        private readonly IStatisticsService _statisticsService;

        public DeviceImportModule(INavigationManager navigationManager, IDialogService dialogService, IStateMachineClientBusiness stateMachineClientBusiness, IStateMachineClientApplication stateMachineClientApplication, IStatisticsService statisticsService)
        {
            _navigationManager = navigationManager;
            _dialogService = dialogService;
            _stateMachineClientApplication = stateMachineClientApplication;
            _statisticsService = statisticsService;
            _stateMachineClientBusiness = stateMachineClientBusiness;
        }

        private void OnModuleInDialogSelectedState(ModuleInDialogSelectedState state)
        {
            // Repeats the subscription filter, so a null state or one naming another module does
            // nothing.
            if (state == null || state.AppModule != "DeviceImportModule") return;

            _lastDialogState = state;
            var currentSolutionGraph = ServiceLocator.Current.GetInstance<ISolutionGraph>();
            // Null when AdditionalInformation is missing or is not an ISolutionGraph; it is passed
            // on as is.
            var importedSolutionGraph = state.AdditionalInformation as ISolutionGraph;

            _deviceImportViewModel = new MasterViewModel(currentSolutionGraph, importedSolutionGraph, _stateMachineClientBusiness, _statisticsService);
            _deviceImportViewModel.Refresh();
            // Attached after Refresh, so change notifications raised by Refresh itself never reach
            // OnPropertyChanged.
            _deviceImportViewModel.PropertyChanged += OnPropertyChanged;
            _dialogService.ShowModalDialog<MasterView>(null, _deviceImportViewModel, DialogResizeModus.Size);               
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "CloseSignal":
                    // Detached on every CloseSignal notification, whether the new value is true or
                    // false.
                    _deviceImportViewModel.PropertyChanged -= OnPropertyChanged;
                    if (_deviceImportViewModel.CloseSignal)
                    {
                        _deviceImportViewModel.Dispose();
                        _deviceImportViewModel = null;
                        if (_lastDialogState != null)
                        {
                            // With a BackgroundAppModule name the state machine is asked to select
                            // that module again; without one it is told the application is waiting
                            // for input.
                            if (!string.IsNullOrEmpty(_lastDialogState.BackgroundAppModule))
                            {
                                _stateMachineClientApplication.Process(new ProjectModuleSelectedTechMessage(this,
                                    _lastDialogState.BackgroundAppModule));
                            }
                            else
                            {
                                _stateMachineClientApplication.Process(new ApplicationWaitingForInputMessage(this));
                            }
                        }
                    }
                    break;
            }
        }

        public bool Active { get; private set; }

        public void Initialize()
        {
            // Only states naming "DeviceImportModule" pass the filter; no dialog opens before
            // Initialize has run.
            _stateMachineClientApplication.Subscribe<ModuleInDialogSelectedState>(OnModuleInDialogSelectedState, state => state.AppModule == "DeviceImportModule");
        }
    }
}
