/*
 * Builds the result graph for an ident plant configuration. A run creates a fresh solution graph
 * with a root project and picks a device creator from the identification type in ActualModel. That
 * creator adds the plant devices to the graph, and then preview devices and a result object are
 * built. It can run synchronously by calling CreateAllDevices and then reading
 * ConfiguratorResultBase, or on a BackgroundWorker through OnDoWork and OnRunWorkerCompleted,
 * which raises Completed. ErrorMessages is shared across these steps, and any entry in it turns
 * the background result into a failed one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.ValueObjects;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;

namespace Cyravex.Talnedor.Product.IdentConfigurator.Core.ResultCalculation
{
	public class ResultCalculator : ResultCalculatorBase
	{
		public ResultCalculator(ServiceWrapperBase serviceWrapper, IGraph model, IGraph rfidModel, IGraph codeReaderModel, IAccessoryTypeService accessoryTypeService, IDeviceFactoryService deviceFactoryService) : base(serviceWrapper)
		{
			RfidModel = rfidModel;
			CodeReaderModel = codeReaderModel;
			AccessoryTypeService = accessoryTypeService;
			DeviceFactoryService = deviceFactoryService;

			ActualModel = model;
		}

		public IAccessoryTypeService AccessoryTypeService { get; set; }

		public IGraph CodeReaderModel { get; set; }

		/// <summary>
		/// Reading this property rebuilds PreviewDevices and always returns a successful result,
		/// even when ErrorMessages has entries. It relies on CreateAllDevices having set
		/// ResultSolutionGraph first.
		/// </summary>
		public ConfiguratorResultBase ConfiguratorResultBase
		{
			get
			{
				PreviewDevices = CreatePreviewDevices();
				return CreateSuccessfulResult();
			}
		}

		public override event EventHandler<ResultCalculatedEventArgsBase> Completed;

		public IDeviceFactoryService DeviceFactoryService { get; }

		public IGraph RfidModel { get; set; }

		/// <summary>
		/// This synchronous version has no cancellation checks; when no creator can be chosen, the
		/// only trace is the error message that GetCreator added.
		/// </summary>
		public void CreateAllDevices()
		{
			ErrorMessages.Clear();

			var rootProjectName = ServiceWrapper.GetProgramText("IdentPlantConfigurator.RootProjectNameId1");
			ResultSolutionGraph = SolutionFactory.CreateGraphWithSolutionAndProject("tempSolution", rootProjectName);

			// First() throws if the solution returns no project.
			MainProject = SolutionHelper.GetProjects(ResultSolutionGraph, ResultSolutionGraph.GetSolution()).First();

			var deviceCreator = GetCreator();
			deviceCreator?.CreatePlantDevices();
		}

		protected override void CreateAllDevices(BackgroundWorker worker)
		{
			ErrorMessages.Clear();

			var rootProjectName = ServiceWrapper.GetProgramText("IdentPlantConfigurator.RootProjectNameId1");
			ResultSolutionGraph = SolutionFactory.CreateGraphWithSolutionAndProject("tempSolution", rootProjectName);

			MainProject = SolutionHelper.GetProjects(ResultSolutionGraph, ResultSolutionGraph.GetSolution()).First();
			// Cancellation is checked between steps; an early return leaves a partly built graph,
			// and OnDoWork then marks the run as cancelled.
			if (worker.CancellationPending) return;

			var deviceCreator = GetCreator();
			// A null creator means GetCreator already recorded an error, which makes OnDoWork
			// produce a failed result.
			if (deviceCreator == null) return;
			if (worker.CancellationPending) return;

			deviceCreator.CreatePlantDevices();
		}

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
				ErrorMessages = Enumerable.Empty<string>()
			};
		}

		private IdentDeviceCreator GetCreator()
		{
			// The creator type depends on the identification type option; when that option has no
			// value, an error key is recorded and no devices are created.
			var identificationTypeOption = IdentPlantStructureHelper.GetIdentificationTypeOption(ActualModel);
			if (identificationTypeOption.HasValue)
				return IdentDeviceCreator.Create(identificationTypeOption.Value, this);

			ErrorMessages.Add("IdentPlantConfigurator.IdentificationTypeError");
			return null;
		}

		protected override void OnDoWork(object sender, DoWorkEventArgs e)
		{
			var worker = (BackgroundWorker)sender;
			// The handler detaches itself, so it runs only once per subscription; any later run on
			// the same worker must attach it again.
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

				// For example, an identification type error recorded earlier yields a failed
				// result that carries that message, even though no exception occurred.
				e.Result = !ErrorMessages.Any()
					? CreateSuccessfulResult()
					: CreateFailedResult(ErrorMessages);
			}
			catch (Exception exception)
			{
				// Any exception is logged and becomes a failed result in e.Result, so it never
				// reaches RunWorkerCompleted as e.Error.
				ServiceWrapper.Logger.Error(exception, this);
				ErrorMessages.Add("IdentPlantConfigurator.CalculationError");
				e.Result = CreateFailedResult(ErrorMessages);
			}
		}

		protected override void OnRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			ConfiguratorResultBase result;

			// e.Result is read only when the run was not cancelled, because reading it on a
			// cancelled run throws. The as-cast gives null if the result is of another type.
			if (!e.Cancelled)
			{
				result = e.Result as ConfiguratorResultBase;
			}
			else
			{
				result = CreateFailedResult(new[] {"IdentPlantConfigurator.CalculationError"});
			}

			Completed?.Invoke(this, new ResultCalculatedEventArgsBase(result));
		}
	}
}
