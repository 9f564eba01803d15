/*
 * Builds a plant configuration as a fresh solution graph and wraps it, with preview devices and
 * messages, in a configurator result. The background path runs OnDoWork, then
 * OnRunWorkerCompleted, which raises Completed. The synchronous path is CreateAllDevices()
 * followed by reading ConfiguratorResultBase. Both paths make a temporary solution with one root
 * project and hand it to SiriusPlantCreator. That creator adds devices and appends to the shared
 * ErrorMessages and WarningMessages lists, which each run clears first.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ValueObjects;

namespace Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.ResultCalculation
{
	public class ResultCalculator : ResultCalculatorBase
	{
		private readonly SiriusPlantValueObject _siriusPlantValueObject;

		public ResultCalculator(ServiceWrapperBase serviceWrapper, SiriusPlantValueObject siriusPlantValueObject, IGraph coreModel)
			: base(serviceWrapper)
		{
			_siriusPlantValueObject = siriusPlantValueObject;

			// ActualModel is the existing model handed to SiriusPlantCreator alongside the new
			// result graph.
			ActualModel = coreModel;
		}

		public ConfiguratorResultBase ConfiguratorResultBase
		{
			get
			{
				// This reads ResultSolutionGraph and the messages left by CreateAllDevices(), so
				// that method must run first; ErrorMessages is not checked here.
				PreviewDevices = CreatePreviewDevices();
				return CreateSuccessfulResult();
			}
		}

		protected override void CreateAllDevices(BackgroundWorker worker)
		{
            ErrorMessages.Clear();
		    WarningMessages.Clear();

		    var rootProj = ServiceWrapper.GetProgramText("SiriusPlantConfigurator.RootProjectNameId");

		    ResultSolutionGraph = SolutionFactory.CreateGraphWithSolutionAndProject("tempSolution", rootProj);
            // First() throws if the solution has no project; in OnDoWork that exception becomes a
            // failed result.
            MainProject = ResultSolutionGraph.GetProjects(ResultSolutionGraph.GetSolution()).First();

			// If cancelled here, the graph exists but has no devices; OnDoWork then marks the run
			// as cancelled.
			if (worker.CancellationPending)
				return;

			var config = new SiriusPlantCreator(ServiceWrapper, _siriusPlantValueObject, ResultSolutionGraph, MainProject, ActualModel,
                ErrorMessages, WarningMessages);

			config.CreatePlantDevices(worker);
		}

	    public void CreateAllDevices()
	    {
	        ErrorMessages.Clear();
	        WarningMessages.Clear();

	        var rootProj = ServiceWrapper.GetProgramText("SiriusPlantConfigurator.RootProjectNameId");

	        ResultSolutionGraph = SolutionFactory.CreateGraphWithSolutionAndProject("tempSolution", rootProj);
	        MainProject = ResultSolutionGraph.GetProjects(ResultSolutionGraph.GetSolution()).First();

	        var config = new SiriusPlantCreator(ServiceWrapper, _siriusPlantValueObject, ResultSolutionGraph, MainProject, ActualModel,
	            ErrorMessages, WarningMessages);

	        config.CreatePlantDevices();
	    }

	    protected override ConfiguratorResultBase CreateFailedResult(IEnumerable<string> errorMessages)
		{
			return new ConfiguratorResultBase
			{
				SubGraphRoots = Enumerable.Empty<Identifiable>(),
				Successful = false,
				ErrorMessages = errorMessages.ToList(),
				PreviewDevices = Enumerable.Empty<PreviewDevice>(),
				ResultGraph = null
			};
		}

		protected override ConfiguratorResultBase CreateSuccessfulResult()
		{
			var result = new ConfiguratorResultBase
			{
				SubGraphRoots = GetSubGraphRoots(),
				ResultGraph = ResultSolutionGraph,
				Successful = true,
				PreviewDevices = PreviewDevices.ToList(),
				ErrorMessages = Enumerable.Empty<string>()
			};

			var warnMessages = WarningMessages;
			// A null warning list becomes an empty sequence, so consumers need no null check.
			result.WarningMessages = warnMessages ?? Enumerable.Empty<string>();

			return result;
		}

		protected override void OnDoWork(object sender, DoWorkEventArgs e)
		{
			var worker = (BackgroundWorker)sender;
			// Detaches itself, so a reused worker runs this handler again only if it is subscribed
			// anew.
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
				// Any error message, even alongside created devices, yields a failed result.
				e.Result = ErrorMessages.Any() ? CreateFailedResult(ErrorMessages) : CreateSuccessfulResult();

			}
			catch (Exception exc)
			{
				ServiceWrapper.Logger.Error(exc, this);
				// The resource key is appended to messages already collected, so earlier errors
				// are kept.
				ErrorMessages.Add("SiriusPlantConfigurator.CalculationError");
				e.Result = CreateFailedResult(ErrorMessages);
			}
		}

		public override event EventHandler<ResultCalculatedEventArgsBase> Completed;

		protected override void OnRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// Reading Result on a cancelled run throws, so cancellation gets its own failed result
			// instead.
			var configuratorResult = !e.Cancelled
				? e.Result as ConfiguratorResultBase
				: CreateFailedResult(new[] { "SiriusPlantConfigurator.CalculationError" });

			if (Completed != null)
				Completed(this, new ResultCalculatedEventArgsBase(configuratorResult));
		}
	}
}
