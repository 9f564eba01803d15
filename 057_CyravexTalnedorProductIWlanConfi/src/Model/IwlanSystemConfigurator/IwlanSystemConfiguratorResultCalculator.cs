/*
 * Turns the current configuration model into a result solution graph of devices plus preview
 * devices, and reports the outcome as an IwlanConfiguratorResult. CreateAllDevices does the shared
 * work: it resets the error list, builds a fresh graph and main project, and hands off to a
 * DeviceCreator. When a BackgroundWorker is given, it checks it for cancellation between these
 * steps. Three entry points wrap this work: OnDoWork for the background path finished by
 * OnRunWorkerCompleted, Start for a synchronous run that raises Completed, and StartExternal,
 * which returns the result directly. Apart from cancellation, whether ErrorMessages is empty
 * afterwards decides between success and failure.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.ValueObjects;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator
{
    public class ResultCalculator : ResultCalculatorBase
    {
        /// <summary>
        /// Keeps the model graph in ActualModel; nothing is calculated until a run is started.
        /// </summary>
        public ResultCalculator(ServiceWrapperBase serviceWrapper, IGraph model) : base(serviceWrapper)
        {
            ActualModel = model;
        }

        /// <summary>
        /// ErrorMessages is cleared first, so each run reports only its own errors. First() throws
        /// if the new graph holds no project, and each entry point in this class catches that
        /// exception. With a null worker, no cancellation check is made.
        /// </summary>
        protected override void CreateAllDevices(BackgroundWorker worker)
        {
            ErrorMessages.Clear();
            var rootItemName = ServiceWrapper.GetProgramText("IwlanSystemConfigurator.RootProjectNameId");
            ResultSolutionGraph = SolutionFactory.CreateGraphWithSolutionAndProject("tempSolution", rootItemName);
            MainProject         = SolutionHelper.GetProjects(ResultSolutionGraph, ResultSolutionGraph.GetSolution()).First();
            if ((worker != null) && worker.CancellationPending)
            {
                return;
            }
            var deviceCreator = GetDeviceCreator();
            if (deviceCreator == null)
            {
                return;
            }
            if ((worker != null) && worker.CancellationPending)
            {
                return;
            }
            // Devices are created only after both cancellation checks pass. The same worker,
            // possibly null, is passed on.
            deviceCreator.CreateObligatoryDevices(worker);
        }

        /// <summary>
        /// ToList copies the messages, so later additions to ErrorMessages do not change this
        /// result. ResultGraph is null, and the roots and preview devices are empty.
        /// </summary>
        protected override ConfiguratorResultBase CreateFailedResult(IEnumerable<string> errorMessages)
        {
            return new IwlanConfiguratorResult()
            {
                    SubGraphRoots = Enumerable.Empty<Identifiable>(),
                    Successful    = false,
                    ErrorMessages = errorMessages.ToList(),
                    ResultGraph   = null,
                    PreviewDevices = Enumerable.Empty<PreviewDevice>()
            };
        }

        /// <summary>
        /// Every caller in this class assigns PreviewDevices just before this call. It is copied
        /// with ToList, and the result carries the graph built by CreateAllDevices.
        /// </summary>
        protected override ConfiguratorResultBase CreateSuccessfulResult()
        {
            return new IwlanConfiguratorResult()
            {
                    SubGraphRoots  = GetSubGraphRoots(),
                    ResultGraph    = ResultSolutionGraph,
                    Successful     = true,
                    PreviewDevices = PreviewDevices.ToList(),
                    ErrorMessages  = Enumerable.Empty<String>()
            };
        }

        private DeviceCreator GetDeviceCreator()
        {
            return new DeviceCreator(this);
        }

        /// <summary>
        /// The handler removes itself from DoWork, so a reused worker runs it only once unless it
        /// is subscribed again. On cancellation, e.Result stays unset and e.Cancel makes
        /// OnRunWorkerCompleted build a failed result instead.
        /// </summary>
        protected override void OnDoWork(object sender, DoWorkEventArgs e)
        {
            var backgroundWorker = (BackgroundWorker) sender;
            backgroundWorker.DoWork -= OnDoWork;
            try
            {
                CreateAllDevices(backgroundWorker);
                if (backgroundWorker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
                PreviewDevices =  CreatePreviewDevices();
                e.Result       = ErrorMessages.Any() ? CreateFailedResult(ErrorMessages) : CreateSuccessfulResult();
            }
            catch (Exception ex)
            {
                ServiceWrapper.Logger.Error(ex, this);
                ErrorMessages.Add("IwlanSystemConfigurator.ErrorMessage.CalculationError");
                e.Result = CreateFailedResult(ErrorMessages);
            }
        }

        /// <summary>
        /// Runs on the caller's thread with a worker that is never started, so CancellationPending
        /// stays false. The result OnDoWork stores in args is discarded, and preview devices and
        /// the result are rebuilt from ErrorMessages. For example, if OnDoWork caught an exception,
        /// the calculation error key is already in ErrorMessages, so the rebuilt result is a failed
        /// one.
        /// </summary>
        public ConfiguratorResultBase StartExternal()
        {
            var backgroundWorker = new BackgroundWorker();
            var args  = new DoWorkEventArgs(null);
            try
            {
                OnDoWork(backgroundWorker, args);
                var _ = args.Result;
                PreviewDevices = CreatePreviewDevices();
                return ErrorMessages.Any() ? CreateFailedResult(ErrorMessages) : CreateSuccessfulResult();
            }
            catch (Exception ex)
            {
                ServiceWrapper.Logger.Error(ex, this);
                ErrorMessages.Add("IwlanSystemConfigurator.ErrorMessage.CalculationError");
                return CreateFailedResult(ErrorMessages);
            }
        }

        protected override void OnRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ConfiguratorResultBase result;
            // The as cast yields null when the stored result is of any other type, and that null
            // is passed on in the event args.
            if (!e.Cancelled)
            {
                result = e.Result as IwlanConfiguratorResult;
            }
            else
            {
                result = CreateFailedResult(new[] { "IwlanSystemConfigurator.ErrorMessage.CalculationError" });
            }
            Completed?.Invoke(this, new ResultCalculatedEventArgsBase(result));
        }

        /// <summary>
        /// Synchronous run with a null worker, so no cancellation check is made. Completed is
        /// raised on the calling thread with either the success or the failure result.
        /// </summary>
        public override void Start()
        {
            ConfiguratorResultBase result;
            try
            {
                CreateAllDevices(null);
                PreviewDevices = CreatePreviewDevices();
                result         = ErrorMessages.Any() ? CreateFailedResult(ErrorMessages) : CreateSuccessfulResult();
            }
            catch (Exception ex)
            {
                ServiceWrapper.Logger.Error(ex, this);
                ErrorMessages.Add("IwlanSystemConfigurator.ErrorMessage.CalculationError");
                result = CreateFailedResult(ErrorMessages);
            }
            Completed?.Invoke(this, new ResultCalculatedEventArgsBase(result));
        }

        public override event EventHandler<ResultCalculatedEventArgsBase> Completed;
    }

    /// <summary>
    /// Concrete result type built by the factory methods above. OnRunWorkerCompleted's cast only
    /// passes through results of this type.
    /// </summary>
    internal class IwlanConfiguratorResult : ConfiguratorResultBase
    {
    }
}
