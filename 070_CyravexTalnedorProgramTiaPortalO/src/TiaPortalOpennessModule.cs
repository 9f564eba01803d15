/*
 * Listens for the state in which the application asks for this module's dialog. It builds an
 * export or import view model from that state and shows it modally. Once the dialog closes, it
 * sends a message that returns the application to the module and view recorded in the state. Each
 * selection runs Refresh, the modal dialog and Reset in that order, then processes the return
 * message.
 */
using System.IO;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.Views.Popups;
using Cyravex.Base.Prism.SelectionTool.Commands.Applications.ValueObjects;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Base.Services;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ComponentModel;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.State;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Program.TiaPortalOpenness.Core;
using Cyravex.Talnedor.Program.TiaPortalOpenness.ViewModels;
using Cyravex.Talnedor.Program.TiaPortalOpenness.ViewModels.Export;
using Cyravex.Talnedor.Program.TiaPortalOpenness.ViewModels.Import;
using Cyravex.Windows.Prism.Popup;
using Microsoft.Practices.Prism.Modularity;

namespace Cyravex.Talnedor.Program.TiaPortalOpenness
{
    /// <summary>
    /// Opens the TIA Portal Openness dialog when the application selects it: the export of the
    /// project for TIA Portal, or the import configurator. When the dialog closes, the application
    /// goes back to the module and view it came from.
    /// </summary>
    public class TiaPortalOpennessModule : IModule
    {
        private readonly IStateMachineClientApplication _stateMachineClientApplication;
        private readonly IPopupService _popupService;
        /// <summary>
        /// Built once from the injected services and handed to every view model this module
        /// creates.
        /// </summary>
        private readonly ServiceWrapper _serviceWrapper;

        public TiaPortalOpennessModule(IStateMachineClientApplication stateMachineClientApplication, IProductService productService,
            ISolutionGraph solutionGraph, ILocaleAppComponent localeAppComponent, ITextAppComponent textAppComponent, ILogger logger,
            IProductApplicationService productApplicationService, IDialogService dialogService, ICommercialService commercialService,
            IAccessoryTypeService accessoryTypeService, IDeviceFactoryService deviceFactoryService, IChangeTrackingService changeTrackingService,
            IUserSelectionService userSelectionService, IInfoWaitingPopUpService infoWaitingPopUpService,
            IProjectImportExportService projectImportExportService, IPopupService popupService,
            IBaseUnitOptimizationService baseUnitOptimizationService, IStatisticsService statisticsService)
        {
            _stateMachineClientApplication = stateMachineClientApplication;
            _popupService = popupService;
            _serviceWrapper = new ServiceWrapper(productService, solutionGraph, localeAppComponent, textAppComponent, logger, productApplicationService,
                dialogService, commercialService, accessoryTypeService, deviceFactoryService, changeTrackingService, userSelectionService,
                infoWaitingPopUpService, projectImportExportService, popupService, baseUnitOptimizationService, statisticsService);
        }

        public void Initialize()
        {
            // Only states whose AppModule equals MasterViewModel.ApplicationModuleName reach
            // OnDialogSelectedState.
            _stateMachineClientApplication.Subscribe<ModuleInDialogSelectedState>(OnDialogSelectedState,
                state => state.AppModule == MasterViewModel.ApplicationModuleName);
        }

        /// <summary>
        /// The dialog is an export unless the state asks for an import; an import writes its log
        /// into the temporary folder.
        /// </summary>
        public static TiaPortalOpennessMetaInfo CreateMetaInfo(ModuleInDialogSelectedState state)
        {
            // Any other AdditionalInformation, null included, means Export.
            var operationMode = state.AdditionalInformation is OperationModes ? (OperationModes)state.AdditionalInformation : OperationModes.Export;
            // Export gets null; every import uses the same fixed file name, so each import reuses
            // that path.
            var logFilePath = operationMode == OperationModes.Import ? Path.Combine(Path.GetTempPath(), "TiaPortalOpennessImport.log") : null;
            // Keeps the background module and view the application came from, which
            // CreateMessageAfterDialog reads when the dialog closes.
            return new TiaPortalOpennessMetaInfo(operationMode, new CurrentState(state.BackgroundAppModule, state.View), logFilePath);
        }

        private void OnDialogSelectedState(ModuleInDialogSelectedState state)
        {
            var metaInfo = CreateMetaInfo(state);
            // Both view models derive from MasterViewModel; the cast gives the conditional
            // expression that type.
            MasterViewModel viewModel = metaInfo.OperationMode == OperationModes.Import
                ? (MasterViewModel)new ImportViewModel(metaInfo, _serviceWrapper)
                : new ExportViewModel(metaInfo, _serviceWrapper);

            viewModel.Refresh();
            // ShowModal blocks until the dialog closes.
            _popupService.ShowModal<CatalogPopup>(viewModel);
            // Runs only after the modal dialog has returned, and before the return message is
            // sent.
            viewModel.Reset();

            _stateMachineClientApplication.Process(CreateMessageAfterDialog(metaInfo.CurrentState));
        }

        private Message CreateMessageAfterDialog(CurrentState from)
        {
            // With no module to return to, the application waits for input. A "Project" view
            // returns to that module's project view and "Portal" to its portal view. Any other
            // view also waits for input. For example, AppModule "A" with View "Portal" gives a
            // PortalModuleSelectedTechMessage for "A".
            if (string.IsNullOrEmpty(from.AppModule))
                return new ApplicationWaitingForInputMessage(this);
            if (from.View == "Project")
                return new ProjectModuleSelectedTechMessage(this, from.AppModule);
            if (from.View == "Portal")
                return new PortalModuleSelectedTechMessage(this, from.AppModule);
            return new ApplicationWaitingForInputMessage(this);
        }
    }
}
