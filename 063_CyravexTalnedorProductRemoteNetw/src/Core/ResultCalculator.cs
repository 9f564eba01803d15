/*
 * Computes the outcome of the remote networks configuration from the user's selection model. It
 * runs either on a BackgroundWorker through OnDoWork and OnRunWorkerCompleted, or synchronously
 * through the public CreateAllDevices. Both paths clear ErrorMessages, build a fresh result
 * solution graph whose first project becomes MainProject, and ask GetDeviceCreator whether the
 * model allows devices. They then run the returned RemoteNetworksDeviceCreator, which receives
 * this calculator. Preview devices are computed afterwards, and the shared inherited state
 * (ErrorMessages, ResultSolutionGraph, MainProject, PreviewDevices) is packed into a
 * ConfiguratorResultBase.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ValueObjects;
using Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Core.DeviceCreators;
using Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Helpers;

namespace Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Core
{
    public class ResultCalculator : ResultCalculatorBase
    {
        #region Konstruktoren

        public ResultCalculator(ServiceWrapperBase serviceWrapper, Graph.IGraph model)
            : base(serviceWrapper)
        {
            // The selection model that GetDeviceCreator inspects for the remote networks and VPN
            // options.
            ActualModel = model;
        }

        #endregion

        #region Methoden

        protected override void CreateAllDevices(BackgroundWorker worker)
        {
            // Cleared first so messages from an earlier run on the same instance do not carry over
            // into this result.
            ErrorMessages.Clear();

            // Create result solution
            string projectName = ServiceWrapper.GetProgramText("RemoteNetworksConfigurator.ProjectNameId");
            ResultSolutionGraph = SolutionFactory.CreateGraphWithSolutionAndProject("tempSolution", projectName);
            // First() throws if the newly created solution contains no project.
            MainProject = ResultSolutionGraph.GetProjects(ResultSolutionGraph.GetSolution()).First();

            // Checked between building the graph and creating devices, so a cancelled run skips
            // device creation; OnDoWork then marks the run as cancelled.
            if (worker.CancellationPending)
                return;

            var deviceCreator = GetDeviceCreator();

        

            // A null creator means GetDeviceCreator has already added a message key, which
            // OnDoWork turns into a failed result.
            if (deviceCreator != null)
                deviceCreator.Create(worker);
        }

        /// <summary>
        /// Synchronous counterpart used by ResultPageViewModel.StartAndGetCalculationResult: runs
        /// the same steps on the calling thread and also computes the preview devices. The result
        /// is always built as successful; any message added by GetDeviceCreator travels in its
        /// ErrorMessages.
        /// </summary>
        public ConfiguratorResultBase CreateAllDevices()
        {
            ErrorMessages.Clear();

            // Create result solution
            string projectName = ServiceWrapper.GetProgramText("RemoteNetworksConfigurator.ProjectNameId");
            ResultSolutionGraph = SolutionFactory.CreateGraphWithSolutionAndProject("tempSolution", projectName);
            MainProject = ResultSolutionGraph.GetProjects(ResultSolutionGraph.GetSolution()).First();

            RemoteNetworksDeviceCreator deviceCreator = GetDeviceCreator();
            BackgroundWorker dummyWorker = new BackgroundWorker();
            dummyWorker.RunWorkerAsync();


            if (deviceCreator == null)
            {
            }
            else
            {
                deviceCreator.Create(dummyWorker);
            }
   

         

            PreviewDevices = CreatePreviewDevices();

            return CreateSuccessfulResult();
        }

        /// <summary>
        /// Returns null after adding a message key when the remote networks option has no value, or
        /// when the VPN-exceeded option has the value true. Example: remote networks set and VPN
        /// option unset or false yields a new creator.
        /// </summary>
        private RemoteNetworksDeviceCreator GetDeviceCreator()
        {
            if (!StructureHelper.GetRemoteNetworksOption(ActualModel).HasValue)
            {
                ErrorMessages.Add("RemoteNetworksConfigurator.NoDevices");
                return null;
            }

            UserSelectionConfiguratorOptionalBool vpnExceeded = StructureHelper.GetVpnExceededOption(ActualModel);

            if (vpnExceeded.HasValue && vpnExceeded.Value)
            {
                ErrorMessages.Add("RemoteNetworksConfigurator.NetworksPage.VpnExceeded");
                return null;
            }

            return new RemoteNetworksDeviceCreator(this);
        }

        /// <summary>
        /// Uses empty sequences rather than null for roots and preview devices, so callers can
        /// enumerate them without checks; only ResultGraph is null. ToList copies the messages into
        /// a new list.
        /// </summary>
        protected override ConfiguratorResultBase CreateFailedResult(IEnumerable<string> errorMessages)
        {
            return new ConfiguratorResultBase
                {
                    SubGraphRoots = Enumerable.Empty<Identifiable>(),
                    Successful = false,
                    ErrorMessages = errorMessages.ToList(),
                    ResultGraph = null,
                    PreviewDevices = Enumerable.Empty<PreviewDevice>()
                };
        }

        protected override ConfiguratorResultBase CreateSuccessfulResult()
        {
            return new ConfiguratorResultBase
                {
                    SubGraphRoots = GetSubGraphRoots(),
                    ResultGraph = ResultSolutionGraph,
                    Successful = true,
                    PreviewDevices = PreviewDevices.ToList(),
                    ErrorMessages = ErrorMessages
                };
        }

        /// <summary>
        /// Detaches itself first so the handler runs once even if the worker is started again.
        /// Exceptions from the calculation are logged and reach the completion handler as a failed
        /// result in e.Result rather than as e.Error.
        /// </summary>
        protected override void OnDoWork(object sender, DoWorkEventArgs e)
        {
            var worker = (BackgroundWorker)sender;
            worker.DoWork -= OnDoWork;

            try
            {
                CreateAllDevices(worker);

                if (worker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                PreviewDevices = CreatePreviewDevices();

                // Example: GetDeviceCreator added the VpnExceeded key, so the list is non-empty
                // and a failed result carrying that key is returned.
                e.Result = !ErrorMessages.Any() ? CreateSuccessfulResult() : CreateFailedResult(ErrorMessages);
            }
            catch (System.Exception ex)
            {
                ServiceWrapper.Logger.Error(ex, this);
                ErrorMessages.Add("RemoteNetworksConfigurator.CalculationError");
                e.Result = CreateFailedResult(ErrorMessages);
            }
        }

        /// <summary>
        /// e.Result is read only when the run was not cancelled, because
        /// RunWorkerCompletedEventArgs.Result throws on a cancelled run. The as cast yields null if
        /// e.Result holds another type. A cancelled run is reported as a failed result with the
        /// calculation error key, and Completed is raised in both cases.
        /// </summary>
        protected override void OnRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ConfiguratorResultBase result;

            if (!e.Cancelled)
                result = e.Result as ConfiguratorResultBase;
            else
                result = CreateFailedResult(new[] { "RemoteNetworksConfigurator.CalculationError" });

            Completed?.Invoke(this, new ResultCalculatedEventArgsBase(result));
        }

        #endregion

        #region Besonderheiten

        public override event System.EventHandler<ResultCalculatedEventArgsBase> Completed;

        #endregion
    }
}
