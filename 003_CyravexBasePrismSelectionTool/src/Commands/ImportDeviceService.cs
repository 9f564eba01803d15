using System.Windows.Forms;
using Cyravex.Base.Prism.SelectionTool.AppComponent;
using Cyravex.Base.SelectionTool;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.ServiceLocation;
using Cyravex.Text;

namespace Cyravex.Base.Prism.SelectionTool.Commands
{
    /// <summary>
    /// Imports devices from another project file into the open project: the chosen file is read
    /// and its solution is shown in the device import dialog, which copies the selected projects and
    /// devices.
    /// </summary>
    public class ImportDeviceService : IImportDevicesService
    {
        private const string TiaFileFormat = "AppComponent.TiaFile";

        private readonly IDialogService _dialogService;
        private readonly IStateMachineClientApplication _stateMachineClientApplication;
        private readonly ITextProvider<string> _textProvider;
        private IAppComponent _appComponent;

        public ImportDeviceService(IDialogService dialogService, ITextProvider<string> textProvider, IStateMachineClientApplication stateMachineClientApplication)
        {
            _dialogService = dialogService;
            _textProvider = textProvider;
            _stateMachineClientApplication = stateMachineClientApplication;
        }

        /// <summary>
        /// Resolved on first use, so the application component is created with its start project
        /// before.
        /// </summary>
        private IAppComponent AppComponent => _appComponent ?? (_appComponent = ServiceLocator.Current.GetInstance<IAppComponent>());

        /// <summary>
        /// Devices are imported only while a project is shown.
        /// </summary>
        public bool CanExecute()
        {
            return _stateMachineClientApplication.GetCurrentState() is ModuleInProjectSelectedState;
        }

        public void Execute()
        {
            if (!CanExecute())
            {
                return;
            }

            var fileDialog = _dialogService.CreateOpenFileDialog("tia", _textProvider.GetText(TiaFileFormat));
            if (fileDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            // A file that cannot be read gives null; the application component has told the user.
            var importedGraph = AppComponent.ReadTiaFile(fileDialog.FileName, false, false);
            if (importedGraph == null)
            {
                return;
            }

            ShowImportDialog(_stateMachineClientApplication, this, importedGraph);
        }

        /// <summary>
        /// Opens the device import dialog over the shown project for the imported solution.
        /// </summary>
        internal static void ShowImportDialog(IStateMachineClientApplication stateMachineClientApplication, object sender, ISolutionGraph importedGraph)
        {
            var appState = stateMachineClientApplication.GetCurrentState() as ModuleInProjectSelectedState;
            if (appState == null)
            {
                return;
            }

            stateMachineClientApplication.Process(new DialogModuleSelectedTechMessage(sender, ModuleNames.DeviceImportModule, appState.AppModule, "Project")
            {
                AdditionalInformation = importedGraph
            });
        }
    }
}
