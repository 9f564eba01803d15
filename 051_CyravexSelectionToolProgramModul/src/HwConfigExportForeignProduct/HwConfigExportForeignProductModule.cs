/*
 * Shows a modal export notice when the client state machine enters a dialog state for this module,
 * and returns control when the dialog closes. Initialize subscribes a handler filtered on the view
 * model's module name. The handler expects a boxed bool in AdditionalInformation that says whether
 * foreign products are involved. It stores the state, builds the view model with that flag,
 * watches its close signal and shows the window. On close the view model is detached and disposed,
 * and the state machine goes either to the stored background module or back to waiting for input.
 */
using System.Windows;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ServiceLocation;
using Microsoft.Practices.Prism.Modularity;
using Cyravex.SelectionTool.Program.Modules.HwConfigExportForeignProduct.View;
using Cyravex.SelectionTool.Program.Modules.HwConfigExportForeignProduct.ViewModel;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Program.Modules.HwConfigExportForeignProduct
{
    public class HwConfigExportForeignProductModule : IModule
    {
        /// <summary>
        /// Holds the open dialog's view model until its close signal; null before the first dialog
        /// and after each close.
        /// </summary>
        private HwConfigExportForeignProductViewModel _ddsViewModel;
        private readonly IDialogService _dialogService;
        private readonly IProductService _productService;
        private readonly ITextAppComponent _textAppComponent;
        private readonly IStatisticsService _statisticsService;
        private readonly IStateMachineClientApplication _stateMachineClientApplication;
        /// <summary>
        /// The state that opened the latest dialog, read on close to pick the follow-up message.
        /// </summary>
        private ModuleInDialogSelectedState _lastDialogState;

        public HwConfigExportForeignProductModule(IDialogService dialogService, IProductService productService, ITextAppComponent textAppComponent, IStatisticsService statisticsService)
        {
            _dialogService = dialogService;
            _productService = productService;
            _textAppComponent = textAppComponent;
            _statisticsService = statisticsService;
            // Unlike the other services, this one is resolved from the service locator, so the
            // locator must be configured before this module is constructed.
            _stateMachineClientApplication = ServiceLocator.Current.GetInstance<IStateMachineClientApplication>();
        }

        public void Initialize()
        {
            _stateMachineClientApplication.Subscribe<ModuleInDialogSelectedState>(
                HwConfigExportForeignProductModuleSelectedState,
                state => state.AppModule == HwConfigExportForeignProductViewModel.ApplikationModuleName);
        }

        private void OnDdModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case HwConfigExportForeignProductViewModel.CloseSignalChanged:
                    _ddsViewModel.PropertyChanged -= OnDdModelPropertyChanged;
                    _ddsViewModel.Dispose();
                    _ddsViewModel = null;

                    // ModuleInDialogSelectedState is a reference type, so this is a null test that
                    // covers a close before any state was stored.
                    if (default(ModuleInDialogSelectedState) != _lastDialogState &&
                        !string.IsNullOrEmpty(_lastDialogState.BackgroundAppModule))
                    {
                        // The background module name is passed on unchanged, with no check of the
                        // view and no excluded names.
                        _stateMachineClientApplication.Process(new Base.SelectionTool.Message.ProjectModuleSelectedTechMessage(this, _lastDialogState.BackgroundAppModule));
                    }
                    else
                    {
                        _stateMachineClientApplication.Process(new Base.SelectionTool.Message.ApplicationWaitingForInputMessage(this));
                    }
                    break;
            }
        }

        private void HwConfigExportForeignProductModuleSelectedState(ModuleInDialogSelectedState state)
        {
            if (state.AppModule == HwConfigExportForeignProductViewModel.ApplikationModuleName)
            {
                if (null == state.AdditionalInformation)
                {
                    throw new HwConfigExportForeignProductException("state AdditionalInformation is null");
                }

                // The unboxing cast throws InvalidCastException for any value that is not a bool;
                // only null gets the module's own exception.
                bool hasForeignProduct = (bool)state.AdditionalInformation;

                // Stored before the window opens so the close handler can read it.
                _lastDialogState = state;
                _ddsViewModel = new HwConfigExportForeignProductViewModel(_productService, _textAppComponent, _statisticsService, hasForeignProduct);

                // Subscribed before the window is shown so that the close signal reaches this
                // module.
                _ddsViewModel.PropertyChanged += OnDdModelPropertyChanged;
                _dialogService.ShowModalDialog<HwConfigExportForeignProductWindow>(null, _ddsViewModel, DialogResizeModus.FixedSizeOfModel);
            }
            else
            {
                // For another module's state, any view model still held is disposed, while the
                // field and the handler subscription stay as they are.
                _ddsViewModel?.Dispose();
            }
        }
    }
}
