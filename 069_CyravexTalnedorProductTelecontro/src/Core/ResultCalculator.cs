/*
 * Builds the result solution for the telecontrol selection. It creates a fresh graph with one
 * solution and its first project, picks a device creator from the "Controller" option of the
 * user's model, and has it add obligatory devices, network components and TIMs. It then checks
 * that a non-wireless communication processor has a network component. The override
 * CreateAllDevices(worker) runs inside OnDoWork on a background worker and stops between steps
 * when cancellation is pending. The public parameterless CreateAllDevices runs the same steps
 * synchronously. Both collect problems in the inherited ErrorMessages, and any entry there turns
 * the result into a failed one.
 */
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Business.SelectionTool.Model;
using System;
using System.ComponentModel;
using System.Linq;
using Cyravex.Talnedor.Base.UserSelection.Engine.ValueObjects;
using Cyravex.Talnedor.Product.TelecontrolConfigurator.Core.DeviceCreators;
using Cyravex.Talnedor.Product.TelecontrolConfigurator.Helpers;

namespace Cyravex.Talnedor.Product.TelecontrolConfigurator.Core
{
    /// <summary>
    /// Result Calculator
    /// </summary>
    public class ResultCalculator : ResultCalculatorBase
    {
        /// <summary>Initializes a new instance of the <see cref="ResultCalculator"/> class.</summary>
        public ResultCalculator(ServiceWrapperBase serviceWrapper, IGraph model) : base(serviceWrapper)
        {
            // ActualModel is the user selection graph that GetDeviceCreator reads the controller
            // from.
            ActualModel = model;
        }

        /// <summary>Creates all Devices</summary>
        protected override void CreateAllDevices(BackgroundWorker worker)
        {
            // Messages left from an earlier run are cleared first, otherwise a good run would
            // still be reported as failed; ResultSolutionGraph and MainProject are replaced each
            // time.
            ErrorMessages.Clear();
            var rootProjectName = ServiceWrapper.GetProgramText("TelecontrolConfigurator.RootProjectNameId");
            ResultSolutionGraph = SolutionFactory.CreateGraphWithSolutionAndProject("tempSolution", rootProjectName);
            // MainProject is the first project of the solution in the new graph; First throws if
            // the solution has none.
            MainProject = SolutionHelper.GetProjects(ResultSolutionGraph, ResultSolutionGraph.GetSolution()).First();

            // Cancellation is checked before each creator step, so a cancelled run stops early and
            // also skips CheckConfiguration; OnDoWork then sees CancellationPending and marks the
            // work as cancelled.
            if (worker.CancellationPending)
                return;

            var creator = GetDeviceCreator();

            // A null creator means GetDeviceCreator has already added an error message, so
            // OnDoWork builds a failed result.
            if (creator == null)
                return;

            if (worker.CancellationPending)
                return;

            creator.CreateObligatoryDevicesWithArticles(worker);

            if (worker.CancellationPending)
                return;

            creator.CreateNetworkComponents(worker);

            if (worker.CancellationPending)
                return;

            creator.CreateTims(worker);

            // CheckConfiguration runs after all three creator steps because it inspects the
            // articles they put into ResultSolutionGraph; it only adds a message and does not
            // throw.
            CheckConfiguration();
        }

        /// <summary>
        /// Creates all devices.
        /// </summary>
        /// <returns>A <see cref="ConfiguratorResultBase"/> with the new devices and the used devices.</returns>
        public ConfiguratorResultBase CreateAllDevices()
        {
            ErrorMessages.Clear();
            var rootProjectName = ServiceWrapper.GetProgramText("TelecontrolConfigurator.RootProjectNameId");
            ResultSolutionGraph = SolutionFactory.CreateGraphWithSolutionAndProject("tempSolution", rootProjectName);
            MainProject = SolutionHelper.GetProjects(ResultSolutionGraph, ResultSolutionGraph.GetSolution()).First();

            var creator = GetDeviceCreator();

            if (creator == null)
                return CreateFailedResult(ErrorMessages);

            // Nothing calls CancelAsync on this local worker, so its CancellationPending stays
            // false and the creator steps run to the end.
            var worker = new BackgroundWorker();
            worker.RunWorkerAsync();

            creator.CreateObligatoryDevicesWithArticles(worker);
            creator.CreateNetworkComponents(worker);
            creator.CreateTims(worker);

            // PreviewDevices must be set before CreateSuccessfulResult, which copies it into the
            // result.
            PreviewDevices = CreatePreviewDevices();
            CheckConfiguration();

            // A message from GetDeviceCreator, from the creators or from CheckConfiguration all
            // make this a failed result.
            return ErrorMessages.Any()
                       ? CreateFailedResult(ErrorMessages)
                       : CreateSuccessfulResult();
        }

        /// <summary>
        /// Checks the configuration.
        /// </summary>
        public void CheckConfiguration()
        {
            // Only the first article in the CommunicationProcessor group is checked; with no such
            // article there is nothing to validate.
            var allArticles = ResultSolutionGraph.GetIdentifiables<Article>();
            var cpArticle = allArticles.FirstOrDefault(item => ServiceWrapper.ProductService.IsMemberOfArticleGroup(item.Mlfb, "CommunicationProcessor"));

            if (cpArticle == null)
                return;

            // A non-null CommunicationProcessorWireless value on that article ends the check. Only
            // a wired CP needs a network component.
            if (!ServiceWrapper.ProductService.GetArticlePropertyValue(cpArticle.Mlfb,"CommunicationProcessorWireless").IsNull)
                return;

            // For example, a wired CP with no ScalanceM or ScalanceS article in the graph falls
            // through and gets the NoNetworkComponentForCp message.
            if (allArticles.Any(item => ServiceWrapper.ProductService.IsMemberOfArticleGroup(item.Mlfb, "ScalanceM") || ServiceWrapper.ProductService.IsMemberOfArticleGroup(item.Mlfb, "ScalanceS")))
                return;

            ErrorMessages.Add("TelecontrolConfigurator.ErrorMessage.NoNetworkComponentForCp");
        }

        /// <summary>Creates the configurator result for the failed calculation case.</summary>
        protected override ConfiguratorResultBase CreateFailedResult(System.Collections.Generic.IEnumerable<string> errorMessages)
        {
            // ToList copies the messages, so a later ErrorMessages.Clear on the next run does not
            // empty this result's list.
            return new TelecontrolConfiguratorResult
            {
                SubGraphRoots = Enumerable.Empty<Identifiable>(),
                Successful = false,
                ErrorMessages = errorMessages.ToList(),
                ResultGraph = null,
                PreviewDevices = Enumerable.Empty<PreviewDevice>()
            };
        }

        /// <summary>Creates the configurator result for the successful calculation case.</summary>
        protected override ConfiguratorResultBase CreateSuccessfulResult()
        {
            // The result points at the live ResultSolutionGraph object; the next run assigns a new
            // graph to the property rather than changing this one.
            return new TelecontrolConfiguratorResult
            {
                SubGraphRoots = GetSubGraphRoots(),
                ResultGraph = ResultSolutionGraph,
                Successful = true,
                PreviewDevices = PreviewDevices.ToList(),
                ErrorMessages = Enumerable.Empty<string>()
            };
        }

        /// <summary>Creates the right <see cref="DeviceCreator"/> for the selected controller.</summary>
        private DeviceCreator GetDeviceCreator()
        {
            // Reads the Controller option of the System page; a null or empty value adds
            // NoControllerAvailable and returns null.
            var controller = TelecontrolConfiguratorStructureHelper.TryGetValueFromOption(ActualModel, "System", "Controller");

            if(string.IsNullOrEmpty(controller))
            {
                ErrorMessages.Add("TelecontrolConfigurator.ErrorMessage.NoControllerAvailable");
                return null;
            }

            TelecontrolConfiguratorStructureHelper.GetSelectedProcessor(ActualModel);

            return DeviceCreator.Create(controller,this);
        }

        protected override void OnDoWork(object sender, DoWorkEventArgs e)
        {
            var worker = (BackgroundWorker)sender;
            // The handler unsubscribes itself, so one subscription runs the calculation at most
            // once per worker start.
            worker.DoWork -= OnDoWork;

            try
            {
                CreateAllDevices(worker);

                // On cancellation no result is set; OnRunWorkerCompleted then reports a
                // CalculationError failure instead.
                if (worker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                PreviewDevices = CreatePreviewDevices();

                e.Result = ErrorMessages.Any()
                    ? CreateFailedResult(ErrorMessages)
                    : CreateSuccessfulResult();
            }
            catch (Exception ex)
            {
                // Any exception is logged and CalculationError is appended to the messages already
                // collected, so the caller always gets a failed result rather than the exception.
                ServiceWrapper.Logger.Error(ex, this);

                ErrorMessages.Add("TelecontrolConfigurator.ErrorMessage.CalculationError");
                e.Result = CreateFailedResult(ErrorMessages);
            }
        }

        /// <summary>
        /// Called when the background worker completes his job.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RunWorkerCompletedEventArgs"/> instance containing the event data.</param>
        protected override void OnRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ConfiguratorResultBase result;

            if(!e.Cancelled)
            {
                // The as cast gives null when the Result is not a TelecontrolConfiguratorResult;
                // OnDoWork only stores that type.
                result = e.Result as TelecontrolConfiguratorResult;
            }
            else
            {
                result = CreateFailedResult(new[] { "TelecontrolConfigurator.ErrorMessage.CalculationError" });
            }

            // The event is raised only when a handler is subscribed.
            Completed?.Invoke(this, new ResultCalculatedEventArgsBase(result));
        }

        public override event EventHandler<ResultCalculatedEventArgsBase> Completed;
    }

    /// <summary>
    /// Adds no members; both result builders create this type, and OnRunWorkerCompleted casts back
    /// to it.
    /// </summary>
    internal class TelecontrolConfiguratorResult : ConfiguratorResultBase
    {
    }
}
