/*
 * Provides a base for computing a configurator result on a BackgroundWorker. Start creates a
 * cancellable worker and wires it to the subclass's OnDoWork and OnRunWorkerCompleted. Subclasses
 * supply device creation, success and failure results, and the Completed event. Error and warning
 * messages are collected in sets, so duplicates are stored once. Once ResultSolutionGraph is
 * assigned, CreatePreviewDevices summarizes the ordered articles of each device, and
 * GetSubGraphRoots lists the main project's direct children followed by the networks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Cyravex.Base.AppComponents;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ValueObjects;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Core
{
	public class ResultCalculatedEventArgsBase : EventArgs
	{
		#region Constructors

		public ResultCalculatedEventArgsBase(ConfiguratorResultBase result)
		{
			Result = result;
		}

		#endregion Constructors

		#region Properties

		public ConfiguratorResultBase Result { get; private set; }

		#endregion Properties
	}

	public abstract class ResultCalculatorBase
	{
		#region Fields

		/// <summary>
		/// Each Start replaces this worker, so Cancel only reaches the most recent run.
		/// </summary>
		private BackgroundWorker _worker;

		#endregion Fields

		#region Constructors

		protected ResultCalculatorBase(ServiceWrapperBase serviceWrapper)
		{
			ErrorMessages = new HashSet<string>();
			WarningMessages = new HashSet<string>();
			ServiceWrapper = serviceWrapper;
		}

		#endregion Constructors

		#region Properties

		public IGraph ActualModel { get; set; }

		public ISet<string> ErrorMessages { get; private set; }

		public Project MainProject { get; set; }

		protected IEnumerable<PreviewDevice> PreviewDevices { get; set; }

		public ISolutionGraph ResultSolutionGraph { get; set; }

		public ServiceWrapperBase ServiceWrapper { get; }

		public ISet<string> WarningMessages { get; private set; }

		#endregion Properties

		#region Methods

		public void Cancel()
		{
			if (_worker != null)
				_worker.CancelAsync();
		}

		protected abstract void CreateAllDevices(BackgroundWorker worker);

		protected abstract ConfiguratorResultBase CreateFailedResult(IEnumerable<string> errorMessages);

		/// <summary>
		/// Enumeration is lazy, so ResultSolutionGraph must be set before the result is iterated.
		/// </summary>
		public IEnumerable<PreviewDevice> CreatePreviewDevices()
		{
			foreach (Device device in GetDevices())
			{
				// Only order articles count, and they are summed per number. For example, A with
				// quantity 2, A with 3 and B with 1 give A: 5 and B: 1.
				IEnumerable<PreviewArticle> previewArticles = from article in ResultSolutionGraph.GetArticles<Article>(device).Where(article => article.IsOrder)
															  group article by article.Mlfb
														into grouping
															  select new PreviewArticle(grouping.Key, grouping.Sum(article => article.ProposedOrderQuantity));
				string networkName = ResultSolutionGraph.GetParent<Project>(device).Name;
				yield return new PreviewDevice(device.DeviceTypeId, device.Name, previewArticles, networkName);
			}
		}

		protected abstract ConfiguratorResultBase CreateSuccessfulResult();

		private IEnumerable<Device> GetDevices()
		{
			return ResultSolutionGraph.GetChildren<Device>(ResultSolutionGraph.GetSolution());
		}

		protected virtual IEnumerable<Identifiable> GetSubGraphRoots()
		{
			Solution solution = ResultSolutionGraph.GetSolution();

			// The first project is treated as the main one, and First throws if the solution has
			// no project.
			Project mainProject = ResultSolutionGraph.GetProjects(solution).First();

			foreach (Identifiable identifiable in ResultSolutionGraph.GetDirectChildren<Identifiable>(mainProject))
				yield return identifiable;

			foreach (Network network in SolutionHelper.GetNetworks(ResultSolutionGraph, solution))
				yield return network;
		}

		protected abstract void OnDoWork(object sender, DoWorkEventArgs e);

		protected abstract void OnRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e);

		public virtual void Start()
		{
			// CancelAsync only sets CancellationPending on the old worker, and its handlers stay
			// attached. The superseded run must therefore honour the flag in OnDoWork, and
			// OnRunWorkerCompleted can still be raised for it.
			if (_worker != null && _worker.IsBusy)
				_worker.CancelAsync();

			_worker = new BackgroundWorker { WorkerSupportsCancellation = true };
			_worker.DoWork += OnDoWork;
			_worker.RunWorkerCompleted += OnRunWorkerCompleted;

			// OnDoWork runs on a thread-pool thread. OnRunWorkerCompleted is raised through the
			// synchronization context captured here.
			_worker.RunWorkerAsync();
		}

		public abstract event EventHandler<ResultCalculatedEventArgsBase> Completed;

		#endregion Methods
	}
}
