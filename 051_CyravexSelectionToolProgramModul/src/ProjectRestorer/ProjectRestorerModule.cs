/*
 * Connects the project restorer module to navigation, the application state machine and the
 * messenger. Initialize registers a master view model and subscribes to three notifications, each
 * filtered to this module's name. Selection in the portal refreshes the master view, being
 * unselected resets it, and selection in a dialog opens a modal restore dialog. When that dialog
 * signals close, the module disposes it. It then sends a message selecting the background module
 * remembered from the dialog state, or a waiting-for-input message when there is none.
 */
using System.ComponentModel;
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.DesignPatterns;
using Cyravex.Messaging;
using Cyravex.SelectionTool.Program.Modules.ProjectRestorer.ViewModels;
using Cyravex.SelectionTool.Program.Modules.ProjectRestorer.Views;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Modularity;

namespace Cyravex.SelectionTool.Program.Modules.ProjectRestorer
{
  public class ProjectRestorerModule : IActivatableModule
  {
    #region Constructors

    public ProjectRestorerModule(INavigationManager navigationManager,
                                 IDialogService dialogService,
                                 IMessenger messenger,
                                 IStateMachineClientApplication stateMachineClientApplication)
    {
      _navigationManager = navigationManager;
      _dialogService = dialogService;
      _messenger = messenger;
      _stateMachineClientApplication = stateMachineClientApplication;
    }
    #endregion

    #region Functions

    /// <summary>
    ///   Verhindert, dass dieses Module via IEnumerable für die Initialisierung in Frage kommt.
    ///   Somit muss das Module manuell initialisiert werden.
    /// </summary>
    public bool Active
    {
      get;
      private set;
    }

    public void Initialize()
    {
      // The master view model must exist before the subscriptions below, because their handlers
      // call Refresh and Reset on it.
      _masterViewModel = new MasterViewModel();
      _navigationManager.RegisterModule(MasterViewModel.ApplikationModuleName, _masterViewModel);

      _stateMachineClientApplication.Subscribe<ModuleInDialogSelectedState>(OnModuleInDialogSelectedState,
                                                                            state => state.AppModule == MasterViewModel.ApplikationModuleName);

      _stateMachineClientApplication.Subscribe<ModuleInPortalSelectedState>(OnMoudleInPortalSelectedState,
                                                                            state => state.AppModule == MasterViewModel.ApplikationModuleName);

      _messenger.Subscribe<AppModuleUnselectedTechMessage>(OnAppModuleUnselectedTechMessage,
                                                           message => message.AppModule == MasterViewModel.ApplikationModuleName);
    }

    private void OnAppModuleUnselectedTechMessage(AppModuleUnselectedTechMessage messageArgs)
    {
      // This repeats the subscription filter, so the reset happens only for this module's name.
      if (messageArgs.AppModule == MasterViewModel.ApplikationModuleName)
        _masterViewModel.Reset();
    }

    private void OnModuleInDialogSelectedState(ModuleInDialogSelectedState state)
    {
      // This is cleared before the guard, so even a null or foreign state wipes the remembered
      // background module.
      _lastBackgroundAppModule = string.Empty;

      // Only handle my states
      if (null == state || state.AppModule != MasterViewModel.ApplikationModuleName)
        return;

      _lastDialogState = state;
      _lastBackgroundAppModule = _lastDialogState.BackgroundAppModule;
      // A new dialog view model is created for each showing and refreshed before the close
      // listener is attached.
      _projectRestorerDialogViewModel = new ProjectRestorerDialogViewModel();
      _projectRestorerDialogViewModel.Refresh();
      // The listener is attached before the dialog is shown, so a close signal raised while the
      // dialog is open reaches the module.
      _projectRestorerDialogViewModel.PropertyChanged += OnPropertyChanged;
      _dialogService.ShowModalDialog<ProjectRestorerDialogView>(null, _projectRestorerDialogViewModel);
    }

    private void OnMoudleInPortalSelectedState(ModuleInPortalSelectedState state)
    {
      if (state.AppModule == MasterViewModel.ApplikationModuleName)
      {
        _masterViewModel.Refresh();
      }
    }

    private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      var propertyName = e.PropertyName;
      // Only changes of CloseSignal matter. Other property changes of the dialog are ignored.
      if (propertyName == ProjectRestorerDialogViewModel.CloseSignalChanged)
      {
        // The handler is detached on any CloseSignal change, before its value is checked.
        _projectRestorerDialogViewModel.PropertyChanged -= OnPropertyChanged;
        if (_projectRestorerDialogViewModel.CloseSignal)
        {
          _projectRestorerDialogViewModel.Dispose();
          _projectRestorerDialogViewModel = null;

          // Back to Background Module
          if (null != _lastDialogState)
          {
            // The background module stored on the state is preferred, with the copy taken when the
            // dialog opened as the fallback. For example, BackgroundAppModule "X" selects X. If
            // both are empty, the message is ApplicationWaitingForInputMessage.
            var appModuleInDialog = string.IsNullOrEmpty(_lastDialogState.BackgroundAppModule)
              ? _lastBackgroundAppModule
              : _lastDialogState.BackgroundAppModule;
            if (!string.IsNullOrEmpty(appModuleInDialog))
              _stateMachineClientApplication.Process(new ProjectModuleSelectedTechMessage(this, appModuleInDialog));
            else
              _stateMachineClientApplication.Process(new ApplicationWaitingForInputMessage(this));
          }
        }
      }
    }

    #endregion

    #region Preallocations

    private readonly IDialogService _dialogService;

    private readonly IMessenger _messenger;

    private readonly INavigationManager _navigationManager;

    private readonly IStateMachineClientApplication _stateMachineClientApplication;
    private string _lastBackgroundAppModule;
    private ModuleInDialogSelectedState _lastDialogState;
    private MasterViewModel _masterViewModel;
    private ProjectRestorerDialogViewModel _projectRestorerDialogViewModel;

    #endregion
  }
}
