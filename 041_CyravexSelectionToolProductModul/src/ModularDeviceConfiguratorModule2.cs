/*
 * Plugs the configurator into the application. Initialize creates one MasterViewModel named by
 * ApplicationModuleName, registers it with the navigation, attaches four print providers to the
 * printing service's manager, and subscribes to selection and unselection of this module. Active
 * follows those events: true after a project or portal selection, false after an unselect message.
 * The same view model instance is refreshed or reset each time. Initialize must run first, because
 * the handlers use the view model it creates.
 */
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Printing;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Messaging;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Printing;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2
{
    /// <summary>
    /// Prism module of the modular device configurator: registers its master view model with the
    /// navigation under "ModularDeviceConfigurator" and the configurator's print providers; the
    /// view model is refreshed when the module is selected in a project or in the portal and reset
    /// when it is left.
    /// </summary>
    public class ModularDeviceConfiguratorModule2 : IActivatableModule
    {
        /// <summary>
        /// Serves both as the navigation key and as the name every state and message is filtered
        /// on, so changing it changes which events this class reacts to.
        /// </summary>
        public const string ApplicationModuleName = "ModularDeviceConfigurator";

        private readonly INavigationManager _navigationManager;
        private readonly IMessenger _messenger;
        private readonly IStateMachineClientApplication _stateMachineClientApplication;
        private readonly IPrintingService _printingService;
        /// <summary>
        /// Null until Initialize runs.
        /// </summary>
        private MasterViewModel _masterViewModel;

        public ModularDeviceConfiguratorModule2(INavigationManager navigationManager, IMessenger messenger,
            IStateMachineClientApplication stateMachineClientApplication, IPrintingService printingService)
        {
            _navigationManager = navigationManager;
            _messenger = messenger;
            _stateMachineClientApplication = stateMachineClientApplication;
            _printingService = printingService;
        }

        public bool Active { get; private set; }

        public void Initialize()
        {
            _masterViewModel = new MasterViewModel(ApplicationModuleName);
            _navigationManager.RegisterModule(ApplicationModuleName, _masterViewModel);

            _printingService.Manager.Attach(new GraphicPrintProvider());
            _printingService.Manager.Attach(new GraphicDetailsPrintProvider());
            _printingService.Manager.Attach(new SlotListPrintProvider());
            _printingService.Manager.Attach(new PinAssignmentPrintProvider());

            // Project and portal selection share one handler, and the filter passes only states
            // that name this module.
            _stateMachineClientApplication.Subscribe<ModuleInProjectSelectedState>(OnModuleInProjectOrPortalSelectedState, state => IsThisModule(state.AppModule));
            _stateMachineClientApplication.Subscribe<ModuleInPortalSelectedState>(OnModuleInProjectOrPortalSelectedState, state => IsThisModule(state.AppModule));
            _messenger.Subscribe<AppModuleUnselectedTechMessage>(OnAppModuleUnselectedTechMessage, message => IsThisModule(message.AppModule));
        }

        private static bool IsThisModule(string appModule)
        {
            // An ordinal comparison; a null name never matches.
            return appModule == ApplicationModuleName;
        }

        private void OnAppModuleUnselectedTechMessage(AppModuleUnselectedTechMessage message)
        {
            Active = false;
            _masterViewModel.Reset();
        }

        private void OnModuleInProjectOrPortalSelectedState(ApplicationModuleSelectedState state)
        {
            // Active is set before Refresh, so it already reads true while the view model
            // refreshes.
            Active = true;
            _masterViewModel.Refresh();
        }
    }
}
