/*
 * Works out which engineering-system integration paths are open to every device being exported,
 * offers them as choices with the first one preselected, and reports the choice when the dialog
 * ends. For each of two integration kinds, every device must pass the helper check, which uses the
 * subgraph of that device's outgoing edges in the solution graph. A single failing device removes
 * that kind from the list. If neither kind qualifies, one "no export format" entry is added and
 * selected, so SelectedEngineeringSystem is never null after construction. Both the export and the
 * close command publish the current selection and then raise the close signal.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using Cyravex.Base.Prism.SelectionTool.Messages;
using Cyravex.Base.Windows.Prism;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Microsoft.Practices.Prism.Commands;
using Cyravex.Messaging;
using Cyravex.ServiceLocation;

namespace Cyravex.SelectionTool.Program.Modules.HwConfigIntegrationEngineeringSystem.ViewModel
{
    public class HwConfigIntegrationEngineeringSystemViewModel : ModuleViewModelBase
    {
        public const string ApplikationModuleName = "HwConfigIntegrationEngineeringSystem";
        public const string CloseSignalChanged = "CloseSignal";
        private readonly IProductApplicationService _productApplicationService;
        private readonly IProductService _productService;
        private readonly IMessenger _messenger;
        private bool _closeSignal;

        /// <summary>
        /// exportDevices must be non-null; SetDatas enumerates it once per integration kind, so a
        /// lazy sequence runs twice. An empty sequence passes both All checks, so both kinds are
        /// offered.
        /// </summary>
        public HwConfigIntegrationEngineeringSystemViewModel(IMessenger messenger,
            IProductApplicationService productApplicationService, IProductService productService,
            IEnumerable<Device> exportDevices)
            : base(ApplikationModuleName)
        {
            ExportDevices = exportDevices;
            _messenger = messenger;
            _productApplicationService = productApplicationService;
            _productService = productService;
            CreateCommands();
            SetDatas();
        }

        public DelegateCommand ButtonCloseCommand { get; private set; }

        public bool CloseSignal
        {
            get { return _closeSignal; }
            set
            {
                _closeSignal = value;
                RaisePropertyChanged(() => CloseSignal);
            }
        }

        private void CreateCommands()
        {
            ExportDevicesCommand = new DelegateCommand(OnExportDevicesCommandExecute, OnExportDevicesCommandCanExecute);
            ButtonCloseCommand = new DelegateCommand(OnButtonCloseCommandExecute, OnButtonCloseCommandCanExecute);
        }

        /// <summary>
        /// Disposal drops the commands and the selection but keeps the device list and the choice
        /// list.
        /// </summary>
        public override void Dispose()
        {
            ExportDevicesCommand = null;
            ButtonCloseCommand = null;
            SelectedEngineeringSystem = null;
        }

        public IEnumerable<Device> ExportDevices { get; set; }

        public DelegateCommand ExportDevicesCommand { get; private set; }

        private static bool OnButtonCloseCommandCanExecute()
        {
            return true;
        }

        /// <summary>
        /// Closing does not cancel: it publishes the same result message as the export command,
        /// carrying whatever is selected.
        /// </summary>
        private void OnButtonCloseCommandExecute()
        {
            _messenger.Publish(
                new HwConfigIntegrationEngineeringSystemResultTechMessage(this, SelectedEngineeringSystem));
            CloseSignal = true;
        }

        private bool OnExportDevicesCommandCanExecute()
        {
            return true;
        }

        private void OnExportDevicesCommandExecute()
        {
            _messenger.Publish(
                new HwConfigIntegrationEngineeringSystemResultTechMessage(this, SelectedEngineeringSystem));
            CloseSignal = true;
        }

        private void SetDatas()
        {
            PossibleEngineeringSystems = new List<string>();

            // The graph is resolved from the service locator, so the locator must be configured
            // before this view model is built.
            var graph = ServiceLocator.Current.GetInstance<ISolutionGraph>();

            // Example: with three devices where only two pass the GSD check but all three pass the
            // Step 7 check, the list holds only the Step 7 entry, and that entry becomes the
            // selection.
            if (ExportDevices.All(dev =>
            {
                var outDevices = graph.CreateSubGraphFromOutgoingEdges(dev);
                return IntegrationToEngineeringSystemHelper.IsIntegrationPossibleForDevice(dev, _productService,
                    outDevices, "IntegrationOverGsdOrGsdmlFile");
            }))
            {
                // The list stores prefixed text keys, not the plain check names passed to the
                // helper.
                PossibleEngineeringSystems.Add("IntegrationToEngineeringSystem.IntegrationOverGsdOrGsdmlFile");
            }

            if (ExportDevices.All(dev =>
            {
                var outDevices = graph.CreateSubGraphFromOutgoingEdges(dev);
                return IntegrationToEngineeringSystemHelper.IsIntegrationPossibleForDevice(dev, _productService,
                    outDevices, "IntegrationOverStep7V5xNativeOrHsp");
            }))
            {
                PossibleEngineeringSystems.Add("IntegrationToEngineeringSystem.IntegrationOverStep7V5xNativeOrHsp");
            }

            // The first qualifying kind is preselected, so the GSD path wins whenever both kinds
            // qualify.
            if (PossibleEngineeringSystems.Any())
            {
                SelectedEngineeringSystem = PossibleEngineeringSystems.First();
            }
            else
            {
                // The fallback entry is added so that the list and the selection always hold a
                // value, even when no export is possible.
                PossibleEngineeringSystems.Add("IntegrationToEngineeringSystem.NoExportFormatPossible");
                SelectedEngineeringSystem = PossibleEngineeringSystems.First();
            }
        }

        public List<string> PossibleEngineeringSystems { get; set; }
        public string SelectedEngineeringSystem { get; set; }
    }
}
