/*
 * Connects the solution graph to change tracking, the rules engine, undo/redo and application
 * messaging, and runs the HwConfig export and import commands on it. The constructor registers
 * this object as the change-tracking observer, so each edit to a graph object reaches
 * ObserverSubjectUpdated. That method opens a transaction, records the changed objects, fires
 * rules on the related facts, commits, and forwards rule violations. Each commit that has a
 * context then reaches OnTransactionCompleted, which turns the recorded objects into an undo patch
 * group. File new and file close messages build or clear the graph. HwConfig import is a chain of
 * message-driven dialogs: parse, Mlfb conversion, accessory selection, and a final merge into the
 * graph. The steps share _hwConfigFileName, _hwConfigFilePath and _importDeviceTypes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Forms;
using System.Xml.Linq;
using Cyravex.Base.AppComponents;
using Cyravex.Base.AppComponents.Rules;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.BaseModules.RulesViewer;
using Cyravex.Base.Prism.SelectionTool.Commands;
using Cyravex.Base.Prism.SelectionTool.Messages;
using Cyravex.Base.SelectionTool;
using Cyravex.Base.SelectionTool.Helper;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.Settings;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Base.Services;
using Cyravex.Base.Text;
using Cyravex.Base.ValueObjects.PatchGroups;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting;
using static Cyravex.Business.GlobalConstants;
using Cyravex.Business.Messages;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using static Cyravex.Business.SelectionTool.Model.DeviceTypes;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific.DeviceCreation;
using Cyravex.Business.SelectionTool.States;
using Cyravex.Collections.Generic;
using Cyravex.ComponentModel;
using Cyravex.DesignPatterns;
using Cyravex.Graph;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.Reflection;
using Cyravex.Rule;
using Cyravex.Runtime.Serialization;
using Cyravex.SelectionTool.Base.Rules;
using Cyravex.SelectionTool.Platform.HwConfig;
using Cyravex.SelectionTool.Platform.HwConfig.Export;
using Cyravex.SelectionTool.Platform.HwConfig.Import;
using Cyravex.ServiceLocation;
using Cyravex.State;
using Cyravex.Text;
using Cyravex.Transaction;
using Cyravex.Undo;
using Cyravex.Windows;
using Cyravex.Windows.ApplicationTermination;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Program.Solution
{
	using Network = Cyravex.Business.SelectionTool.Model.Network;
	using Solution = Cyravex.Business.SelectionTool.Model.Solution;

	public partial class SolutionGraphAppComponent : ISolutionGraphAppComponent, IObserver, IDisposable, ISerializationSubscriber<string, XElement>, IBusinessCommandContext
    {
		/// <summary>
		/// Observer created by the application termination service; OnApplicationTermination
		/// answers its notification by calling Terminate(true) on it.
		/// </summary>
		private readonly IApplicationTerminationObserver _applicationTerminationObserver;

		private readonly IChangeTrackingService _changeTracking;

		private readonly IDialogService _dialogService;

		/// <summary>
		/// The one solution graph this component edits; it is registered as a change-tracking
		/// subject and added as a global to the rules engine.
		/// </summary>
		private readonly ISolutionGraph _graph;

		private readonly ILocaleAppComponent _localeAppComponent;

		private readonly IMessenger _messenger;

		private readonly IRulesEngine _rulesEngine;

		private readonly IStateMachineClientApplication _stateMachineClientApplication;

		private readonly IStateMachineClientBusiness _stateMachineClientBusiness;

		private readonly ITextAppComponent _textAppComponent;

		/// <summary>
		/// Gets one patch group per completed transaction that has a context; it is cleared
		/// whenever a solution is created, closed or reset, so undo never reaches past those
		/// points.
		/// </summary>
		private readonly UndoRedoManager<IStatePatchGroup<PatchGroupState>> _undoRedoManager;

		/// <summary>
		/// Holds the device name as a suggested file name, set in GetCanExportHwConfigError, until
		/// a file dialog replaces it with the full chosen path; OnAccessoryImportResult later
		/// imports from that path.
		/// </summary>
		private string _hwConfigFileName;

		/// <summary>
		/// Directory of the last file picked in either HwConfig dialog; it is passed back as the
		/// starting directory of the next dialog.
		/// </summary>
		private string _hwConfigFilePath;

		private ILogger _logger;

		private IProductService _productService;

		/// <summary>
		/// Filled by GetHwConfigIntegrationEngineeringSystemResult while CheckEngineeringSystem is
		/// subscribed, passed to the export service, and set to an empty string after each export
		/// attempt, whether it succeeds or fails.
		/// </summary>
		private string _hwConfigIntegrationEngineeringSystemResult;

		/// <summary>
		/// Devices parsed from the HwConfig file in OnHwConfigImportExecute; Mlfb replacements are
		/// applied to them in OnConvertMlfbsResultTechMessage, and they are set back to null at the
		/// end of a successful OnAccessoryImportResult.
		/// </summary>
		private IEnumerable<HwConfigImportDevice> _importDeviceTypes;

		private readonly IInfoWaitingPopUpService _infoWaitingPopUpService;

		/// <summary>
		/// Last identifiable announced by a SelectedIdentifiableTechMessage; every business state
		/// change clears it, and HwConfig export falls back to it when there is no selection state.
		/// </summary>
		private Identifiable _techSelectedIdentifierable;

		private IViolationReceiver _violationReceiver;

		private readonly ICommandService _commandService;

		private readonly IStatisticsService _statisticsService;

		private IAppSettings _appSettings;

		/// <summary>
		/// Resolved with TryGetInstance rather than GetInstance, so it is the only service here
		/// whose absence does not stop construction.
		/// </summary>
		private IRulesPopupPresenter _rulesPopupPresenter;

		/// <summary>
		/// Resolves every service from the locator. The transaction-completed handler and the
		/// observer registration are made before the graph is registered as a subject, so the first
		/// change to the graph already reaches both ObserverSubjectUpdated and
		/// OnTransactionCompleted.
		/// </summary>
		public SolutionGraphAppComponent()
		{
			IServiceLocator serviceLocator = ServiceLocator.Current;
			this._localeAppComponent = serviceLocator.GetInstance<ILocaleAppComponent>();
			this._changeTracking = serviceLocator.GetInstance<IChangeTrackingService>();
			this._graph = serviceLocator.GetInstance<ISolutionGraph>();
			this._graph.RaiseAggregatesObjectChanged = true;
			// Every commit on the shared transaction, including commits made by other callers,
			// runs OnTransactionCompleted.
			this._changeTracking.Manager.Transaction.TransactionCompleted += this.OnTransactionCompleted;
			this._changeTracking.Manager.Attach(this, 1);
			this._changeTracking.Manager.RegisterSubject(this._graph);
			this._messenger = serviceLocator.GetInstance<IMessenger>();
			this._messenger.Subscribe<FileOpenTechMessage>(new Action<FileOpenTechMessage>(this.OnFileOpen));
			this._messenger.Subscribe<FileCloseTechMessage>(new Action<FileCloseTechMessage>(this.OnFileClose));
			this._messenger.Subscribe<FileNewTechMessage>(new Action<FileNewTechMessage>(this.OnFileNew));
			this._messenger.Subscribe<SelectedIdentifiableTechMessage>(new Action<SelectedIdentifiableTechMessage>(this.OnSelectedIdentifiableTechMessage));
			this._rulesEngine = serviceLocator.GetInstance<IRulesEngine>();
			// Globals are objects that rules can reach while firing; here that means the graph and
			// the model services.
			this._rulesEngine.AddGlobal(this._graph);
			this._rulesEngine.AddGlobal(serviceLocator.GetInstance<INetworkDevicePlacementService>());
			this._rulesEngine.AddGlobal(serviceLocator.GetInstance<IProductService>());
			this._rulesEngine.AddGlobal(serviceLocator.GetInstance<ITextProvider<string>>());
			this._rulesEngine.AddGlobal(serviceLocator.GetInstance<IChangeTrackingService>());
			this._rulesEngine.AddGlobal(serviceLocator.GetInstance<INonPersistentProductService>());
			this._rulesEngine.AddGlobal(serviceLocator.GetInstance<ISoftwareForHardwareUpdater>());
			this._rulesEngine.AddGlobal(serviceLocator.GetInstance<IGroupService>());
			this.Logger.Info("SolutionGraphAppComponent: Loading RulesEngine", this);
			// The rule set is loaded after the first group of globals; the calculation service
			// locator and the logger are added only after loading.
			RulesLoader.Load(this._rulesEngine);
			this._rulesEngine.AddGlobal(serviceLocator.GetInstance<ICalculationServiceLocator>());
			this._rulesEngine.AddGlobal(serviceLocator.GetInstance<ILogger>());
			this._stateMachineClientBusiness = serviceLocator.GetInstance<IStateMachineClientBusiness>();
			// Both state machine subscriptions only refresh command state; the business one also
			// clears the tech selection.
			this._stateMachineClientBusiness.Subscribe(new Action<IState>(this.OnBusinessStateChanged));
			this._stateMachineClientApplication = serviceLocator.GetInstance<IStateMachineClientApplication>();
			this._stateMachineClientApplication.Subscribe(new Action<IState>(this.OnApplicationStateChanged));
			this._textAppComponent = serviceLocator.GetInstance<ITextAppComponent>();
			this._infoWaitingPopUpService = serviceLocator.GetInstance<IInfoWaitingPopUpService>();
			this._commandService = serviceLocator.GetInstance<ICommandService>();
			IUndoRedoService undoRedoService = serviceLocator.GetInstance<IUndoRedoService>();
			this._undoRedoManager = undoRedoService.Manager;
			this._rulesPopupPresenter = serviceLocator.TryGetInstance<IRulesPopupPresenter>();
			this._dialogService = serviceLocator.GetInstance<IDialogService>();
			IApplicationTerminationService applicationTerminationService = serviceLocator.GetInstance<IApplicationTerminationService>();
			this._applicationTerminationObserver = applicationTerminationService.CreateObserver();
			this._applicationTerminationObserver.PublisherNotification += this.OnApplicationTermination;
			// Subscribed in queued call mode, so the termination notification is delivered through
			// the publisher's queue rather than called directly.
			applicationTerminationService.Subscribe(this._applicationTerminationObserver, 1, Cyravex.Windows.Threading.AsynchronousPublisher.CallMode.Queued);
			this._statisticsService = serviceLocator.GetInstance<IStatisticsService>();
		}

		/// <summary>
		/// This property and ProductService, ViolationReceiver and Logger below resolve their
		/// service on first access and cache it in the backing field, so later calls skip the
		/// locator.
		/// </summary>
		private IAppSettings AppSettings
		{
			get
			{
				return this._appSettings ?? (this._appSettings = ServiceLocator.Current.GetInstance<IAppSettings>());
			}
		}

		private IProductService ProductService
		{
			get
			{
				return this._productService ?? (this._productService = ServiceLocator.Current.GetInstance<IProductService>());
			}
		}

		private IViolationReceiver ViolationReceiver
		{
			get
			{
				return this._violationReceiver ?? (this._violationReceiver = ServiceLocator.Current.GetInstance<IViolationReceiver>());
			}
		}

		private ILogger Logger
		{
			get
			{
				return this._logger ?? (this._logger = ServiceLocator.Current.GetInstance<ILogger>());
			}
		}

		/// <summary>
		/// Adds each item to the open transaction's recording strategy with a null argument, so
		/// objects changed as a side effect become part of the same undo patch group; a transaction
		/// must already be open.
		/// </summary>
		private void AddItemsToRecordingStrategyObject(IEnumerable<Identifiable> items)
		{
			foreach (Identifiable associatedObject in items)
			{
				this._changeTracking.Manager.Transaction.RecordingStrategy.AddObject(associatedObject, null);
			}
		}

		/// <summary>
		/// Opens a transaction, creates the solution and, if requested, a first project, fires
		/// rules on the solution, and commits. It returns the new project, or null when
		/// inclusiveNewProject is false. Example: solutionName null or "" gives the solution the
		/// text for "SGA.DefaultSolutionName".
		/// </summary>
		private Project CreateDefaultSolutionValues(ISolutionGraph graph, ITextAppComponent textAppComponent, string solutionName, bool inclusiveNewProject)
		{
			this._changeTracking.Manager.Transaction.Begin("FileNew.CreateDefaultSolutionValues");

			Solution solution = graph.CreateSolution(string.IsNullOrEmpty(solutionName) ? this._textAppComponent.GetText("SGA.DefaultSolutionName") : solutionName);

			Project project = null;
			TransactionContext context;
			if (inclusiveNewProject)
			{
				// The project gets a generated name, a fresh LastWriteTime and the default editor
				// user from the app settings before rules run.
				project = graph.CreateProject(solution, CreateProjectName(textAppComponent));
				this.UpdateLastWriteTime(project);

				AppSettingsHelper.SetDefaultEditorUser(AppSettings, project);

				// The context pairs a created message as the action with a removed message as the
				// inverse action, so undo and redo can announce the opposite operation.
				context = new TransactionContext("SGA.ProjectCreate", new ProjectCreatedMessage(this, project), new ProjectRemovedMessage(this, project));
			}
			else
			{
				context = new TransactionContext("SGA.SolutionCreate", new SolutionCreatedMessage(this, solution), new SolutionRemovedMessage(this, solution));
			}

			// Only the solution is passed in; GetFactsToAssert expands it to its networks and
			// their connected interfaces.
			FireAllRules(solution);

			this._changeTracking.Manager.Transaction.Commit(context);

			// A newly created solution does not count as an unsaved change.
			this._changeTracking.Manager.HasSubjectChanged = false;

			// Clearing after the commit, rather than before it, also discards any patch group that
			// the commit added through OnTransactionCompleted, so the creation itself cannot be
			// undone.
			this._undoRedoManager.Clear();

			return project;
		}

		/// <summary>
		/// Reads the current solution from _graph and lets ModelHelper derive a default project
		/// name from it, the text id and the text component.
		/// </summary>
		private string CreateProjectName(ITextAppComponent textAppComponent, string defaultProjectNameId = "NAVI.SN.12")
		{
			Solution solution = _graph.GetSolution();
			return ModelHelper.CreateDefaultProjectName(_graph, solution, defaultProjectNameId, textAppComponent);
		}

		/// <summary>
		/// Detaching the observer stops further ObserverSubjectUpdated calls; the change-tracking
		/// manager is the only registration undone here.
		/// </summary>
		public void Dispose()
		{
			this._changeTracking.Manager.Detach(this);
			this.Logger.Info("SolutionGraphAppComponent disposed", this);
		}

		/// <summary>
		/// Drops Device facts that are no longer nodes of the graph. Any other fact, including an
		/// object that is not an INode, is allowed.
		/// </summary>
		private bool FactIsAllowed(object fact)
		{
			INode node = fact as INode;
			if (node is Device && !_graph.Exists(node))
				return false;
			return true;
		}

		/// <summary>
		/// Returns true at once when no solution is loaded. Otherwise it resets change tracking,
		/// empties the graph and the undo history, and tells the business state machine that the
		/// solution closed, unless that machine is already in a FinalState.
		/// </summary>
		private bool FileClose()
		{
			Solution solution = this._graph.GetSolution();

			if (null == solution)
				return true;

			this._changeTracking.Manager.UnregisterAllSubjects(new List<object> { this._graph });
			this._changeTracking.Manager.HasSubjectChanged = false;
			// The graph is cleared while StopNotify is true, and notification is switched on again
			// right after, ready for the next solution.
			this._changeTracking.Manager.StopNotify = true;

			this._graph.Clear();

			this._changeTracking.Manager.StopNotify = false;

			this._undoRedoManager.Clear();

			if (this._stateMachineClientBusiness.GetCurrentState() is FinalState)
			{
				return true;
			}

			this._stateMachineClientBusiness.Process(new SolutionClosedMessage(this));

			return true;
		}

		/// <summary>
		/// Expands the facts, asserts each one, and fires rules in three phases: the
		/// "GeneralInitial" group, then every other group whose member predicate matches a fact,
		/// then the "GeneralFinal" group. Example: a lone device matching group X fires
		/// GeneralInitial, X, GeneralFinal. The initial and final groups fire even when no fact
		/// matches them.
		/// </summary>
		public void FireAllRules(params object[] facts)
		{
			List<object> factsToAssert = this.GetFactsToAssert(facts).ToList();

			foreach (object fact in factsToAssert)
			{
				this._rulesEngine.Assert(fact);
			}

			IEnumerable<IRulesGroup> updatedRulesGroups = this.GetRulesGroups(factsToAssert);
			IEnumerable<IRulesGroup> firstRulesGroup = this._rulesEngine.Groups.Where(g => g.Name == "Cyravex.SelectionTool.Business.Rules.GeneralInitial");
			IEnumerable<IRulesGroup> lastRulesGroup = this._rulesEngine.Groups.Where(g => g.Name == "Cyravex.SelectionTool.Business.Rules.GeneralFinal");
			// The two fixed groups are taken out of the matched set, so neither can fire twice in
			// one call.
			IEnumerable<IRulesGroup> rulesGroups = updatedRulesGroups.Where(g => g.Name != "Cyravex.SelectionTool.Business.Rules.GeneralInitial" && g.Name != "Cyravex.SelectionTool.Business.Rules.GeneralFinal");
			this._rulesEngine.FireAllRules(firstRulesGroup, rulesGroups, lastRulesGroup);
			// Retracting everything afterwards means each call starts with an empty working memory
			// and sees only its own facts.
			this._rulesEngine.RetractAll();
		}

		/// <summary>
		/// Adds facts implied by those passed in. Example: [solution] also yields every network of
		/// the solution and each network interface connected to them. [project] yields the project,
		/// its child projects found with GetChildren(p, false), and the devices of all of these
		/// from ProjectHelper.GetDevices.
		/// </summary>
		private IEnumerable<object> GetFactsToAssert(IEnumerable<object> facts)
		{
			List<object> factsToAssert = facts.ToList();

			IEnumerable<Solution> solutions = factsToAssert.OfType<Solution>();

			// Networks passed in directly and networks found under solutions are collected into
			// one list, and connected interfaces are looked up for both.
			List<Network.Network> nestedNetworks = factsToAssert.OfType<Network.Network>().ToList()
				.Concat(solutions.SelectMany(s => _graph.GetNetworks(s)).ToList())
				.ToList();

			IEnumerable<NetworkInterface> relatedNetworkInterfaces = nestedNetworks
				.SelectMany(n => _graph.GetConnectedNetworkInterfaces(n));


			List<Project> projects = factsToAssert.OfType<Project>().ToList();
			List<Project> nestedProjects = projects
				.Concat(projects
					.SelectMany(p => _graph.GetChildren<Project>(p, false))
				)
				.ToList();

			IEnumerable<Device> relatedDevices = nestedProjects.SelectMany(p => ProjectHelper.GetDevices(_graph, p, false));

			// The HashSet removes duplicates, such as a network that was both passed in and found
			// under its solution, so no fact is asserted twice.
			var allFacts = new HashSet<object>(factsToAssert);
			allFacts.UnionWith(nestedNetworks);
			allFacts.UnionWith(relatedNetworkInterfaces);
			allFacts.UnionWith(nestedProjects);
			allFacts.UnionWith(relatedDevices);

			return allFacts.Where(FactIsAllowed);
		}

		/// <summary>
		/// A group is chosen when its MemberPredicate accepts at least one fact of type T; facts of
		/// other types are ignored for this call.
		/// </summary>
		private IEnumerable<IRulesGroup> GetRuleGroups<T>(IEnumerable<object> facts)
		{
			return _rulesEngine.Groups.Where(g => facts.OfType<T>().Any(d => g.MemberPredicate.Execute(d)));
		}

		/// <summary>
		/// Collects the groups matched by device, network, project, solution and transmission
		/// medium facts. Distinct removes a group that matched more than one type.
		/// </summary>
		private IEnumerable<IRulesGroup> GetRulesGroups(List<object> factsToAssert)
		{
			List<IRulesGroup> result = new List<IRulesGroup>();

			result.AddRange(GetRuleGroups<Device>(factsToAssert));
			result.AddRange(GetRuleGroups<Network.Network>(factsToAssert));
			result.AddRange(GetRuleGroups<Project>(factsToAssert));
			result.AddRange(GetRuleGroups<Solution>(factsToAssert));
			result.AddRange(GetRuleGroups<ITransmissionMedium>(factsToAssert));

			return result.Distinct();
		}

		public void Init()
		{
		}

		/// <summary>
		/// For a Modified action, copies the container's IsOrder flag to each article it holds and
		/// returns those articles so the caller can record them; any other action returns null. arg
		/// must be an ObjectChangedEventArgs, because the direct cast throws otherwise.
		/// </summary>
		private IEnumerable<Article> IsOrderPropertyChanged(ArticleContainer articleContainer, object arg)
		{
			ObjectChangedAction action = ((ObjectChangedEventArgs)arg).Action;
			if (action == ObjectChangedAction.Modified)
			{
				List<Article> articles = ArticleContainerHelper.GetArticles<Article>(_graph, articleContainer, false).ToList();
				foreach (Article article in articles)
				{
					article.IsOrder = articleContainer.IsOrder;
				}
				return articles;
			}
			return null;
		}

		/// <summary>
		/// Same as the container overload, but the articles come from DeviceHelper.GetArticles with
		/// true, and the flag is taken from the device.
		/// </summary>
		private IEnumerable<Article> IsOrderPropertyChanged(Device device, object arg)
		{
			ObjectChangedAction action = ((ObjectChangedEventArgs)arg).Action;
			if (action == ObjectChangedAction.Modified)
			{
				List<Article> articles = DeviceHelper.GetArticles<Article>(_graph, device, true).ToList();
				foreach (Article article in articles)
				{
					article.IsOrder = device.IsOrder;
				}
				return articles;
			}
			return null;
		}

		/// <summary>
		/// Runs for every change reported by a tracked subject. It records the sender, copies
		/// IsOrder changes down to articles, fires rules on the facts related to the sender,
		/// commits the transaction, and then pushes the resulting violations to the violation
		/// receiver. All of this happens inside one transaction, so it forms one undo step.
		/// </summary>
		public void ObserverSubjectUpdated(object sender, object arg)
		{
			this._changeTracking.Manager.Transaction.Begin("ObserverSubjectUpdated");

			this._changeTracking.Manager.Transaction.RecordingStrategy.AddObject(sender, arg);

			// Is null when the sender does not implement IIdentifiable<string>; that null then
			// goes into both messages of the commit context.
			IIdentifiable<string> updatedIdentifiable = sender as IIdentifiable<string>;

			if (sender is Device)
			{
				var articles = this.IsOrderPropertyChanged(sender as Device, arg);
				if (articles != null)
					this.AddItemsToRecordingStrategyObject(articles);
			}
			if (sender is ArticleContainer)
			{
				var articles = this.IsOrderPropertyChanged(sender as ArticleContainer, arg);
				if (articles != null)
					this.AddItemsToRecordingStrategyObject(articles);
			}

			List<IIdentifiable<string>> facts = new List<IIdentifiable<string>>();
			// When the graph itself is the sender, no rules fire and facts stays empty, but the
			// transaction is still committed and violations are still sent.
			if (!(sender is ISolutionGraph))
			{
				if (sender is Identifiable)
				{
					Identifiable identifiableSender = sender as Identifiable;
					List<IIdentifiable<string>> fact = this.GetFacts(identifiableSender).ToList();
					if (!fact.Any())
					{
						// An Identifiable sender must yield at least one fact; an empty result
						// throws before the commit.
						throw new SolutionGraphAppComponentException("ObserverSubjectUpdated: fact is null for identifiableSender: " + identifiableSender);
					}
					facts.AddRange(fact);
					// Only Identifiable senders refresh LastWriteTime; association changes leave
					// the timestamps as they are.
					this.UpdateLastWriteTime(identifiableSender);
				}
				else if (sender is IdentifiableAssociation)
				{
					IdentifiableAssociation identifiableAssociationSender = sender as IdentifiableAssociation;
					IEnumerable<IIdentifiable<string>> fact = this.GetFacts(identifiableAssociationSender);
					facts.AddRange(fact);
				}
				else
				{
					// Any sender that is not the graph, an Identifiable or an
					// IdentifiableAssociation is rejected.
					throw new SolutionGraphAppComponentException("invalid type");
				}

				this.FireAllRules(facts.ToArray().OfType<object>().ToArray());
			}

			// The project's devices are added after rules have fired, so they are not asserted;
			// they only widen the set handed to the violation receiver.
			if (sender is Project)
			{
				facts.AddRange(ProjectHelper.GetDevices(_graph, sender as Project, false));
			}

			// Action and inverse action are the same IdentifiableChangedMessage, because undoing
			// or redoing a property change is announced in the same way.
			this._changeTracking.Manager.Transaction.Commit(new TransactionContext("SGA.PropertyChange", new IdentifiableChangedMessage(this, updatedIdentifiable), new IdentifiableChangedMessage(this, updatedIdentifiable)));

			this.SendRuleConstraintViolations(facts.ToArray());
			this.RaiseCanExecuteChanged();
		}

		private void OnFileClose(FileCloseTechMessage message)
		{
			if (!this.FileClose())
			{
				return;
			}

			this.RaiseCanExecuteChanged();
		}

		/// <summary>
		/// A null message throws. Otherwise it builds the default solution, checks that a solution
		/// now exists, advances the business state machine, and publishes a project-created message
		/// when a project was made, or a solution-created message otherwise.
		/// </summary>
		private void OnFileNew(FileNewTechMessage message)
		{
			if (message == null)
			{
				throw new ArgumentNullException("message");
			}

			Project emptyProject = this.CreateDefaultSolutionValues(this._graph, this._textAppComponent, message.FileName, message.InclusiveNewProject);
			Solution solution = _graph.GetSolution();
			if (null == solution)
			{
				throw new SolutionGraphAppComponentException("missing solution");
			}

			// Process is called without a message, unlike FileClose, which passes a
			// SolutionClosedMessage.
			this._stateMachineClientBusiness.Process();

			if (emptyProject != null)
				this._messenger.Publish<IdentifiableMessage>(new ProjectCreatedMessage(this, emptyProject));
			else
				this._messenger.Publish<IdentifiableMessage>(new SolutionCreatedMessage(this, solution));
		}

		/// <summary>
		/// A null message is ignored. Otherwise the identifiable becomes the fallback target for
		/// HwConfig export, and command state is refreshed.
		/// </summary>
		private void OnSelectedIdentifiableTechMessage(SelectedIdentifiableTechMessage message)
		{
			if (message == null)
			{
				return;
			}

			this._techSelectedIdentifierable = message.Identifiable;
			this.RaiseCanExecuteChanged();
		}

		/// <summary>
		/// Turns the finished transaction into an undo patch group. Transactions without a context,
		/// or with no recorded objects, leave the undo history unchanged.
		/// </summary>
		private void OnTransactionCompleted()
		{
			if (null == this._changeTracking.Manager.Transaction.Context)
			{
				return;
			}

			if (null == this._changeTracking.Manager.Transaction.RecordingStrategy.RecordedObjects)
			{
				return;
			}

			// The patch group state carries the context id and both messages, so undo and redo can
			// show text and publish the matching message.
			var patchGroup = new RecordedObjectsPatchGroup<IGraph, PatchGroupState>(new GraphPatchFactory())
			{
				State = new PatchGroupState
				{
					TextId = this._changeTracking.Manager.Transaction.Context.Id,
					ActionMessage = this._changeTracking.Manager.Transaction.Context.Action,
					InverseActionMessage = this._changeTracking.Manager.Transaction.Context.InverseAction
				}
			};

			patchGroup.AddFromPatchValue(_graph);
			List<IEnumerable<object>> recordedObjects = _changeTracking.Manager.Transaction.RecordingStrategy.RecordedObjects.ToList();
			// Batches are popped from a copy, so removing entries from recordedObjects does not
			// disturb the loop.
			Stack<IEnumerable<object>> recordedObjectsStack = new Stack<IEnumerable<object>>(_changeTracking.Manager.Transaction.RecordingStrategy.RecordedObjects);
			while (recordedObjectsStack.Count > 0)
			{
				IEnumerable<object> recordedBatch = recordedObjectsStack.Pop();
				List<object> recordedObjectList = recordedBatch?.ToList();
				// Batches whose first object is a Solution are dropped. Example: batches
				// [[solution, x], [device]] leave only [device] in the patch group.
				if (recordedObjectList?.First() is Solution)
				{
					recordedObjects.Remove(recordedBatch);
				}
			}
			
			patchGroup.AddFromRecordedObjects(recordedObjects);

			// The patch group is added to the undo stack, and commands are told that the context
			// changed, so the undo and redo buttons update.
			this._undoRedoManager.AddPatchGroup(patchGroup);
			this._commandService.RaiseContextChanged();
		}

		protected void RaiseCanExecuteChanged()
		{
			this._commandService.RaiseContextChanged();
		}

		/// <summary>
		/// Marks the model as unchanged, advances the business state machine without a message, and
		/// empties the undo history.
		/// </summary>
		public void ResetToClearedBusinessState()
		{
			this._changeTracking.Manager.HasSubjectChanged = false;
			this._stateMachineClientBusiness.Process();
			this._undoRedoManager.Clear();
		}

		public void RollbackTransaction()
		{
			// Rolls back the shared transaction with a null context.
			this._changeTracking.Manager.Transaction.Rollback(null);
		}

		/// <summary>
		/// Takes a snapshot list of the engine's current constraint violations and passes it,
		/// together with the conformities and the given facts, to the violation receiver.
		/// </summary>
		private void SendRuleConstraintViolations(params IIdentifiable<string>[] facts)
		{
			var ruleConstraintViolations = this._rulesEngine.ConstraintViolations.ToList();
			var ruleConformities = this._rulesEngine.Conformities;
			this.ViolationReceiver.UpdateRuleConstraintViolations(facts, ruleConstraintViolations, ruleConformities);
		}

		/// <summary>
		/// With unhandleErrors true, every violation whose rule type is "Error" is marked UnHandled
		/// before sending; the import path uses this after merging a project.
		/// </summary>
		public void SendRuleConstraintViolations(bool unhandleErrors, params IIdentifiable<string>[] facts)
		{
			if (unhandleErrors)
			{
				foreach (var error in this._rulesEngine.ConstraintViolations.Where(constraint =>
									constraint.Rule.RuleType == "Error"))
				{
					error.UnHandled = true;
				}
			}

			SendRuleConstraintViolations(facts);
		}

		/// <summary>
		/// Stores the default editor user under the "Editor" key of the project's properties.
		/// </summary>
		public static void SetDefaultEditorUser(IAppSettings appSettings, Project project)
		{
			project.Properties.SetKeyValue("Editor", appSettings.DefaultEditorUser);
		}

		/// <summary>
		/// Copies the device's timestamp to its parent project, so both carry the same value; a
		/// device without a parent project is left alone.
		/// </summary>
		private void UpdateDeviceParentLastWriteTime(Device device)
		{
			var parent = this._graph.GetParent<Project>(device);
			if (null != parent)
			{
				parent.LastWriteTime = device.LastWriteTime;
			}
		}

		/// <summary>
		/// Sets LastWriteTime on the changed object when it is a solution, project or device. For
		/// any other object it sets it on the device that holds the object, plus that device's
		/// project. Example: a module inside a device changes the device, and the device's project
		/// gets the same time.
		/// </summary>
		private void UpdateLastWriteTime(Identifiable identifiable)
		{
			var solution = identifiable as Solution;
			if (null != solution)
			{
				solution.LastWriteTime = DateTime.Now;
				return;
			}

			var project = identifiable as Project;
			if (null != project)
			{
				project.LastWriteTime = DateTime.Now;
				return;
			}

			var changedDevice = identifiable as Device;
			// if the changed identifiable is a device, update its last write time and the last write time
			// of the parent project
			if (null != changedDevice)
			{
				changedDevice.LastWriteTime = DateTime.Now;
				UpdateDeviceParentLastWriteTime(changedDevice);
				return;
			}

			// Objects outside any device, for which GetDevice returns null, change no timestamp.
			Device device = this._graph.GetDevice(identifiable);
			if (null == device)
			{
				return;
			}

			DateTime now = DateTime.Now;
			device.LastWriteTime = now;
			UpdateDeviceParentLastWriteTime(device);
		}

		private void OnApplicationStateChanged(IState state)
		{
			this.RaiseCanExecuteChanged();
		}

		private void OnApplicationTermination()
		{
			this._applicationTerminationObserver.Terminate(true);
		}

		/// <summary>
		/// A business state change clears the tech selection, so HwConfig export cannot act on a
		/// selection from an earlier state.
		/// </summary>
		private void OnBusinessStateChanged(IState state)
		{
			this._techSelectedIdentifierable = null;
			this.RaiseCanExecuteChanged();
		}

		/// <summary>
		/// Always reports the key "graph" and rebuilds the graph from XML with a fresh
		/// SolutionGraphFactory.
		/// </summary>
		public object Deserialize(out string key, XElement input)
		{
			key = "graph";
			return GraphXmlSerializer.Deserialize(input, new SolutionGraphFactory());
		}

		/// <summary>
		/// Throws if change tracking or its manager is missing; otherwise it begins a transaction
		/// named by the given string, to be ended by one of the CloseTransaction overloads.
		/// </summary>
		public void OpenTransaction(string transactionContext)
		{
			if (this._changeTracking?.Manager == null)
			{
				throw new SolutionGraphAppComponentException("ChangeTracking.Manager is not set.");
			}

			this._changeTracking.Manager.Transaction.Begin(transactionContext);
		}

		/// <summary>
		/// A null context throws; otherwise it commits with the context, so OnTransactionCompleted
		/// can build an undo entry.
		/// </summary>
		public void CloseTransaction(TransactionContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			this._changeTracking.Manager.Transaction.Commit(context);
		}

		/// <summary>
		/// Commits without supplying a context.
		/// </summary>
		public void CloseTransaction()
		{
			this._changeTracking.Manager.Transaction.Commit();
		}
		#region hwconfig

		/// <summary>
		/// Returns the text id of the reason an export cannot run, or null when it can. A network
		/// must be of type "Profibus", have a supported master without "Error" violations, and have
		/// no "SizerDriveSystem" device. Example: a network of another type returns
		/// "HwConfig.ExportMessageNetworkTypeNotSupported".
		/// </summary>
		private string GetCanExportHwConfigError(Device device, Network.Network network)
		{
			if (null != network)
			{
				if (network.NetworkType != "Profibus")
				{
					return "HwConfig.ExportMessageNetworkTypeNotSupported";
				}

				// The device, which may be null, is passed along to the master lookup; only the
				// first master returned is checked.
				Device masterDevice = NetworkHelper.GetMasterDevices(_graph, ProductService, network, device).FirstOrDefault();

				if (null == masterDevice)
				{
					return "HwConfig.ExportMessageNoMaster";
				}

				var rules = this._rulesEngine.ConstraintViolations;
				if (rules.Any(    
					rule => rule.Rule.RuleType == "Error" && rule.Object as Device == masterDevice))
				{
					return "HwConfig.ExportMessageMasterWithErrors";
				}

				if (!HwConfigConstants.IsSupportedDeviceType(masterDevice, ProductService, _graph))
				{
					return "HwConfig.ExportMessageMasterNotSupported";
				}

				if (this._graph.GetConnectedDevices(network).Any(connectedDevice => connectedDevice.DeviceTypeId == "SizerDriveSystem"))
					return "HwConfig.ExportMessageDeviceNotSupported.Sizer";
				
			}
			else
			{
				if (HwConfigConstants.IsSupportedDeviceType(device, ProductService, _graph))
				{
					// Side effect: a supported device's name becomes the suggested file name for
					// the save dialog.
					this._hwConfigFileName = device.Name;

					List<Network.Network> networks = this._graph.GetNetworks(device).ToList();
					if (networks.Any())
					{
						string networkError = GetHasMasterDeviceError(device, networks);
						if (networkError != null)
							return networkError;
					}
					else
					{
						// A supported device with no network needs a plugged module in the "Cpu"
						// article group. Without one, a device of the "IoSystems" family is
						// reported as not connected, and any other device as having no master.
						if (!device.GetPluggedModulesInRacksByArticleGroup("Cpu", this._graph, ProductService).Any())
						{
							if (ProductService.GetDeviceFamily(device.DeviceTypeId).Name == "IoSystems")
								return "HwConfig.ExportMessageDeviceNotConnected";
							return "HwConfig.ExportMessageNoMaster";
						}
					}

					var rules = this._rulesEngine.ConstraintViolations;
					if (rules.Any(
						rule => rule.Rule.RuleType == "Error" && rule.Object as Device == device))
					{
						return "HwConfig.ExportMessageDeviceWithErrors";
					}
				}
				else
				{
					if (!HwConfigConstants.IsSupportedDeviceType(device, ProductService, _graph))
					{
						// Sizer drive systems get their own message text.
						if (device.DeviceTypeId == "SizerDriveSystem")
							return "HwConfig.ExportMessageDeviceNotSupported.Sizer";

						return "HwConfig.ExportMessageDeviceNotSupported";
					}
					return "HwConfig.ExportMessageNoMaster";
				}
			}
			return null;
		}

		/// <summary>
		/// Returns null as soon as any network of the device provides a usable master; otherwise it
		/// returns the error from the last failing Profibus or Ethernet network. Example: [Profibus
		/// without master, Ethernet with a supported controller] returns null. Networks of other
		/// types never set the error, so a device with only such networks also returns null.
		/// </summary>
		private string GetHasMasterDeviceError(Device device, IEnumerable<Network.Network> networksForDevice)
		{
			string error = null;
			foreach (Network.Network n in networksForDevice)
			{
				if (n.NetworkType == "Profibus")
				{
					Device masterDevice = NetworkHelper.GetMasterDevices(_graph, ProductService, n, device).FirstOrDefault();

					if (null == masterDevice)
					{
						error = "HwConfig.ExportMessageNoMaster";
					}
					else
					{
						if (!HwConfigConstants.IsSupportedDeviceType(masterDevice, ProductService, _graph))
						{
							error = "HwConfig.ExportMessageMasterNotSupported";
						}
						else
						{
							return null;
						}
					}		
				}
				else if (n.NetworkType == "Ethernet")
				{
					// get current IoController for all PnDevices connected to network
					// if current IoController is on this device it's allowed
					// otherwise device isn't considered connected anymore

					Device currentIoController = IoControllerHelper.GetCurrentIoController(_graph, ProductService, device);

					// currentIoController is looked up before this check but only used after it,
					// when no connected device names this device as its controller.
					if (_graph.GetConnectedDevices(n).Any(d => IoControllerHelper.GetCurrentIoController(_graph, ProductService, d) == device))
						return null;

					if (null != currentIoController)
					{
						if (!HwConfigConstants.IsSupportedDeviceType(currentIoController, ProductService, _graph))
						{
							error = "HwConfig.ExportMessageMasterNotSupported";
						}
						else
						{
							return null;
						}
					}
					else
					{
						error = "HwConfig.ExportMessageNoMaster";
					}

				}
			}
			return error;
		}

		/// <summary>
		/// Opens the integration dialog only when the devices concerned carry a matching
		/// "IntegrationToEngineeringSystem" value. The result subscription is made first, so a
		/// result published while the dialog runs is stored for the export that follows. Each early
		/// return removes the subscription again.
		/// </summary>
		private void CheckEngineeringSystem(Network.Network netWork, Device device)
		{
			this._messenger.Subscribe<HwConfigIntegrationEngineeringSystemResultTechMessage>(GetHwConfigIntegrationEngineeringSystemResult);
			List<Device> devicesForEngineeringSystemDialog;

			if (netWork != null)
			{
				// On the network path, the dialog is shown only when at least one connected device
				// of this type id has the property set to "NoChoice" or to the other listed value.
				devicesForEngineeringSystemDialog = this._graph.GetConnectedDevices(netWork).Where(dev => dev.DeviceTypeId == "ET200_SP").ToList();
				if (!devicesForEngineeringSystemDialog.Any())
				{
					this._messenger.Unsubscribe<HwConfigIntegrationEngineeringSystemResultTechMessage>(GetHwConfigIntegrationEngineeringSystemResult);
					return;
				}
				if (!devicesForEngineeringSystemDialog.Any(dev => dev.Properties.GetKeyValue("IntegrationToEngineeringSystem") as string == "NoChoice") &&
					!devicesForEngineeringSystemDialog.Any(dev => dev.Properties.GetKeyValue("IntegrationToEngineeringSystem") as string == "IntegrationOverTiaPortalNativeOrHsp"))
				{
					this._messenger.Unsubscribe<HwConfigIntegrationEngineeringSystemResultTechMessage>(GetHwConfigIntegrationEngineeringSystemResult);
					return;
				}

				ApplicationModuleSelectedState applicationModuleSelectedState = this._stateMachineClientApplication.GetCurrentState() as ApplicationModuleSelectedState;
				this._stateMachineClientApplication.Process(new DialogModuleSelectedTechMessage(this, "HwConfigIntegrationEngineeringSystem", applicationModuleSelectedState?.AppModule, "Project", new Project(""), null)
				{
					AdditionalInformation = devicesForEngineeringSystemDialog
				});
			}
			else if (device != null)
			{
				List<Network.Network> networksForDevice = this._graph.GetNetworks(device).ToList();
				if (networksForDevice.Any())
				{
					// A device on several networks can open the dialog once per network whose
					// devices qualify, and one network whose devices have neither value ends the
					// whole check.
					foreach (Network.Network n in networksForDevice)
					{
						devicesForEngineeringSystemDialog = this._graph.GetConnectedDevices(n).Where(dev => dev.DeviceTypeId == "ET200_SP").ToList();
						if (devicesForEngineeringSystemDialog.Any())
						{
							if (!devicesForEngineeringSystemDialog.Any(dev => dev.Properties.GetKeyValue("IntegrationToEngineeringSystem") as string == "NoChoice") &&
								!devicesForEngineeringSystemDialog.Any(dev => dev.Properties.GetKeyValue("IntegrationToEngineeringSystem") as string == "IntegrationOverTiaPortalNativeOrHsp"))
							{
								this._messenger.Unsubscribe<HwConfigIntegrationEngineeringSystemResultTechMessage>(GetHwConfigIntegrationEngineeringSystemResult);
								return;
							}
							ApplicationModuleSelectedState applicationModuleSelectedState = this._stateMachineClientApplication.GetCurrentState() as ApplicationModuleSelectedState;
							this._stateMachineClientApplication.Process(new DialogModuleSelectedTechMessage(this, "HwConfigIntegrationEngineeringSystem", applicationModuleSelectedState?.AppModule, "Project", new Project(""), null)
							{
								AdditionalInformation = devicesForEngineeringSystemDialog
							});
						}
					}		
				}
				else
				{
					// A lone device gets the dialog only if it has this type id and a property
					// value that is neither of the two listed.
					if (device.DeviceTypeId != "ET200_SP")
					{
						this._messenger.Unsubscribe<HwConfigIntegrationEngineeringSystemResultTechMessage>(GetHwConfigIntegrationEngineeringSystemResult);
						return;
					}
						

					if (device.DeviceTypeId == "ET200_SP")
					{
						if (device.Properties.GetKeyValue("IntegrationToEngineeringSystem") as string == "NoChoice" || device.Properties.GetKeyValue("IntegrationToEngineeringSystem") as string == "IntegrationOverTiaPortalNativeOrHsp")
						{
							this._messenger.Unsubscribe<HwConfigIntegrationEngineeringSystemResultTechMessage>(GetHwConfigIntegrationEngineeringSystemResult);
							return;
						}
					}

					ApplicationModuleSelectedState applicationModuleSelectedState = this._stateMachineClientApplication.GetCurrentState() as ApplicationModuleSelectedState;
					this._stateMachineClientApplication.Process(new DialogModuleSelectedTechMessage(this, "HwConfigIntegrationEngineeringSystem", applicationModuleSelectedState?.AppModule, "Project", new Project(""), null)
					{
						AdditionalInformation = device
					});
				}
				this._messenger.Unsubscribe<HwConfigIntegrationEngineeringSystemResultTechMessage>(GetHwConfigIntegrationEngineeringSystemResult);
			}
		}

		/// <summary>
		/// Stores the chosen value for the Export call that follows.
		/// </summary>
		private void GetHwConfigIntegrationEngineeringSystemResult(HwConfigIntegrationEngineeringSystemResultTechMessage message)
		{
			this._hwConfigIntegrationEngineeringSystemResult = message.EngineeringSystemResult;
		}
		/// <summary>
		/// Network interfaces need a parent device, networks must not be "Ethernet", devices must
		/// not have a type id listed by PlantConfigurations, and projects always return false.
		/// Anything else, null included, is allowed when the business state is a SelectionState or
		/// a tech selection exists.
		/// </summary>
		public bool OnHwConfigExportCanExecute(Identifiable identifiable)
		{
			if (identifiable is NetworkInterface)
			{
				return null != _graph.GetParent<Device>(identifiable);
			}

			if (identifiable is Network.Network)
			{
				return ((Network.Network)identifiable).NetworkType != "Ethernet";
			}

			if (identifiable is Device)
			{
				var deviceTypeId = ((Device)identifiable).DeviceTypeId;
				return !PlantConfigurations.GetAll().Contains(deviceTypeId);
			}

			if (identifiable is Project)
			{
				return false;
			}

			return this._stateMachineClientBusiness.GetCurrentState() is SelectionState
				|| null != this._techSelectedIdentifierable;
		}

		/// <summary>
		/// Works out the target from the parameter, the selection state or the tech selection. It
		/// then validates the target, asks for a file, exports, and finally opens the foreign
		/// product dialog. Every failed check shows a message or returns quietly before the file
		/// dialog opens.
		/// </summary>
		public void OnHwConfigExportExecute(Identifiable identifiable)
		{
			Network.Network network = null;
			Device device = null;

			if (null != identifiable)
			{
				if (identifiable is Network.Network)
				{
					network = (Network.Network)identifiable;
				}
				if (identifiable is Device)
				{
					device = (Device)identifiable;
				}
				if (identifiable is NetworkInterface)
				{
					device = _graph.GetParent<Device>(identifiable);
				}
			}

			SelectionState selectionState = this._stateMachineClientBusiness.GetCurrentState() as SelectionState;

			// A selection of projects cannot be exported, so the user is told and nothing else
			// happens.
			if (selectionState is ProjectsSelectedState)
			{
				string message = this._textAppComponent.GetText("HwConfig.CantExportProjects");
				// The entry assembly title is used as the text id for the message box title.
				string title = this._textAppComponent.GetText(Cyravex.Reflection.AssemblyHelper.GetEntryAssembly().GetAssemblyTitle());
				this._dialogService.ShowMessageBox(null, message, title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
				return;
			}

			// With no selection state and no usable parameter, the last tech selection becomes the
			// target.
			if (null == selectionState && null == device && null == network)
			{
				if (null == this._techSelectedIdentifierable)
				{
					return;
				}

				if (_techSelectedIdentifierable is Network.Network)
				{
					network = (Network.Network)_techSelectedIdentifierable;
				}
				if (_techSelectedIdentifierable is Device)
				{
					device = (Device)_techSelectedIdentifierable;
				}
			}

			if (null == device && null == network && selectionState != null)
			{
				// The first selected device is used; if none is selected, the device that holds
				// the first selected object is used instead.
				device = selectionState.SelectedObjects.OfType<Device>().FirstOrDefault()
					?? _graph.GetParent<Device>(selectionState.SelectedObjects.First());
			}

			if (null == network && null == device)
			{
				return;
			}

			// Network exports also get a device here, which GetCanExportHwConfigError passes to
			// the master lookup.
			if (null == device && selectionState != null)
				device = selectionState.SelectedObjects.OfType<Device>().FirstOrDefault()
					?? _graph.GetParent<Device>(selectionState.SelectedObjects.First());

			string error = GetCanExportHwConfigError(device, network);

			if (error != null)
			{
				string message = this._textAppComponent.GetText(error);
				string title = this._textAppComponent.GetText(Cyravex.Reflection.AssemblyHelper.GetEntryAssembly().GetAssemblyTitle());
				this._dialogService.ShowMessageBox(null, message, title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
				return;
			}

			// The dialog starts in the last directory and suggests either the last path or the
			// device name set during validation.
			FileDialog fileDialog = this._dialogService.CreateSaveFileDialog(Default.HwConfigFile.Extension, Default.HwConfigFile.Format, this._hwConfigFilePath, this._hwConfigFileName);
			if (fileDialog.ShowDialog() != DialogResult.OK)
			{
				return;
			}

			FileInfo fileInfo = new FileInfo(fileDialog.FileName);

			this._hwConfigFilePath = fileInfo.DirectoryName;
			// The full chosen path replaces the suggested name and is handed to the export
			// service.
			this._hwConfigFileName = fileDialog.FileName;

			if (null != network)
			{
				try
				{
					// The engineering system check runs before Export so its stored result can be
					// passed in; any exception from the check or the export shows the error box,
					// is logged, and ends the command.
					CheckEngineeringSystem(network, device);
					ServiceLocator.Current.GetInstance<IHwConfigExportService>().Export(this._hwConfigFileName, network, _hwConfigIntegrationEngineeringSystemResult);
					_hwConfigIntegrationEngineeringSystemResult = string.Empty;
				}
				catch (Exception ex)
				{
					_hwConfigIntegrationEngineeringSystemResult = string.Empty;
					string message = this._textAppComponent.GetText("HwConfig.Error.Text");
					string title = this._textAppComponent.GetText("HwConfig.Error.Title");
					this._dialogService.ShowMessageBox(null, message, title, MessageBoxButton.OK, MessageBoxImage.Error);
					Logger.Error(ex, ServiceLocator.Current.GetInstance<IHwConfigExportService>());
					return;
				}
			}
			else
			{
				try
				{
					CheckEngineeringSystem(null, device);
					ServiceLocator.Current.GetInstance<IHwConfigExportService>().Export(this._hwConfigFileName, device, _hwConfigIntegrationEngineeringSystemResult);
					_hwConfigIntegrationEngineeringSystemResult = string.Empty;
				}
				catch (Exception ex)
				{
					_hwConfigIntegrationEngineeringSystemResult = string.Empty;
					string message = this._textAppComponent.GetText("HwConfig.Error.Text");
					string title = this._textAppComponent.GetText("HwConfig.Error.Title");
					this._dialogService.ShowMessageBox(null, message, title, MessageBoxButton.OK, MessageBoxImage.Error);
					Logger.Error(ex, ServiceLocator.Current.GetInstance<IHwConfigExportService>());
					return;
				}
			}


			// Looks through the modules plugged in racks for an Mlfb in the "ForeignProduct"
			// article group, on the exported network's devices, on every network of the device, or
			// on the device itself when it has no network.
			bool foreignProductFound = false;

			if (null != network)
			{
				var connectedDevices = this._graph.GetConnectedDevices(network);
				foreach (var connectedDevice in connectedDevices)
				{
					foreignProductFound = this._graph.GetModulesPluggedInRacks(connectedDevice).Any(mod => _productService.IsMemberOfArticleGroup(mod.Mlfb, "ForeignProduct"));
					if (foreignProductFound)
						break;
				}
			}

			if (null != device)
			{
				List<Network.Network> networksForDevice = this._graph.GetNetworks(device).ToList();
				if (networksForDevice.Any())
				{
					foreach (Network.Network n in networksForDevice)
					{
						// The search stops at the first network with a foreign product, so a later
						// network cannot reset the flag to false.
						foreach (var connectedDevice in this._graph.GetConnectedDevices(n))
						{
							foreignProductFound = this._graph.GetModulesPluggedInRacks(connectedDevice).Any(mod => _productService.IsMemberOfArticleGroup(mod.Mlfb, "ForeignProduct"));
							if (foreignProductFound)
								break;
						}
						if (foreignProductFound)
							break;
					}
				}
				else
				{
					foreignProductFound = this._graph.GetModulesPluggedInRacks(device).Any(mod => _productService.IsMemberOfArticleGroup(mod.Mlfb, "ForeignProduct"));
				}
			}

			ApplicationModuleSelectedState applicationModuleSelectedState = this._stateMachineClientApplication.GetCurrentState() as ApplicationModuleSelectedState;
			// The foreign product dialog is requested after every successful export, with the flag
			// as its additional information, whether the flag is true or false.
			this._stateMachineClientApplication.Process(new DialogModuleSelectedTechMessage(this, "HwConfigExportForeignProduct", applicationModuleSelectedState?.AppModule, "Project", new Project(""), null)
			{
				AdditionalInformation = foreignProductFound
			});
		}

		/// <summary>
		/// Final step of the import chain. It runs once per subscription, because it unsubscribes
		/// first. It builds a graph from the file and the chosen devices, reports Mlfbs that could
		/// not be imported, and then merges the imported project into the current solution in one
		/// transaction.
		/// </summary>
		private void OnAccessoryImportResult(HwConfigAccessoryImportResultTechMessage hwConfigAccessoryImportResultTechMessage)
		{
			_messenger.Unsubscribe<HwConfigAccessoryImportResultTechMessage>(OnAccessoryImportResult);
			IHwConfigImportService hwConfigImportService = ServiceLocator.Current.GetInstance<IHwConfigImportService>();

			IEnumerable<string> errorMlfbList;
			ISolutionGraph importedGraph;

			try
			{
				importedGraph = hwConfigImportService.Import(this._hwConfigFileName, hwConfigAccessoryImportResultTechMessage.HwConfigImportDevices, hwConfigAccessoryImportResultTechMessage.ImportPropertyDataList, this._localeAppComponent.CurrentCulture, out errorMlfbList);
				// Every article in the imported graph is marked for ordering.
				importedGraph.GetIdentifiables<Article>().ToList().ForEach(a => a.IsOrder = true);
			}
			catch (Exception ex)
			{
				this._dialogService.ShowMessageBox(null, this._textAppComponent.GetText("HwConfig.Error.Text"), this._textAppComponent.GetText("HwConfig.Error.Title"), MessageBoxButton.OK, MessageBoxImage.Error);
				Logger.Error(ex, hwConfigImportService);
				return;
			}

			// A null graph ends the import without a message, and _importDeviceTypes keeps its
			// value.
			if (null == importedGraph)
			{
				return;
			}

			List<string> errorMlfbs = errorMlfbList.ToList();
			Project projectTarget = importedGraph.GetProjects(importedGraph.GetSolution()).FirstOrDefault();

			// The imported graph must contain a project under its solution; without one, the
			// import throws.
			if (null == projectTarget)
			{
				throw new SolutionGraphAppComponentException("subgraph has no root node");
			}

			if (errorMlfbs.Count > 0)
			{
				StringBuilder stringBuilder = new StringBuilder();
				StringBuilder gsdFilesBuilder = new StringBuilder();

				foreach (string item in errorMlfbs)
				{
					stringBuilder.Append(Environment.NewLine + item);
				}
				foreach (string item in HwConfigImportHelper.GetAllGsdFiles(ProductService))
				{
					gsdFilesBuilder.Append(Environment.NewLine + item);
				}
				// The message lists each failed Mlfb on its own line, then a blank line, then each
				// known GSD file.
				this._dialogService.ShowMessageBox(null, this._textAppComponent.GetText("HwConfig.ImportMessage.ErrorText") + stringBuilder + Environment.NewLine + Environment.NewLine + this._textAppComponent.GetText("HwConfig.ImportMessage.ErrorTextCurrentGsd") + gsdFilesBuilder, this._textAppComponent.GetText("HwConfig.ImportMessage.Title"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
			}

			if (importedGraph.GetDevices(projectTarget).Any())
			{
				this._changeTracking.Manager.Transaction.Begin("Import.Accessory");

				// The imported solution node is replaced by the current solution, so the imported
				// project is added under the solution already open.
				this._graph.AddSubGraphToNodeByReplacingSourceNode(importedGraph, importedGraph.GetSolution(), _graph.GetSolution());
				this._dialogService.ShowMessageBox(null, this._textAppComponent.GetText("HwConfig.ImportMessage.Text"), this._textAppComponent.GetText("HwConfig.ImportMessage.Title"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
				TransactionContext importTransactionContext = new TransactionContext("SGA.AccessoryImport", new ProjectCreatedMessage(this, projectTarget), new ProjectRemovedMessage(this, projectTarget));

				var connections = importedGraph.GetIdentifiableAssociations<Connection>().ToList();

				if (connections.Any())
				{
					foreach (var connection in connections)
					{
						// Each Connection association of the imported graph is also added as an
						// edge of _graph inside the same transaction.
						_graph.AddEdge(connection);
					}
				}

				// fire all rules for new project
				this.FireAllRules(projectTarget);

				// The commit context pairs project created and removed messages, so undoing the
				// import removes the project.
				this._changeTracking.Manager.Transaction.Commit(importTransactionContext);

				this._messenger.Publish<IdentifiableMessage>(new ProjectCreatedMessage(this, projectTarget));

				this.SendRuleConstraintViolations(true, projectTarget);

				// Counts imported devices per type id for statistics. Example: type ids A, A, B
				// give {"A": "2", "B": "1"}.
				var deviceTypes = SolutionGraphExtension.GetIdentifiables<Device>(importedGraph)
					.GroupBy(device => device.DeviceTypeId)
					.ToDictionary(grouping => grouping.Key, grouping => grouping.Count().ToString());

				_statisticsService.RecordAsync(StatisticsEventIds.ImportHwConfig, deviceTypes);
			}
			else
			{
				Logger.Error(new Exception("No Device from HwConfig imported"), this);
			}
			this._importDeviceTypes = null;
		}

		/// <summary>
		/// Second step of the import chain. It unsubscribes, then stops if the converter was
		/// aborted. Otherwise it applies the Mlfb replacements to _importDeviceTypes and opens the
		/// accessory import dialog, whose result arrives in OnAccessoryImportResult.
		/// </summary>
		private void OnConvertMlfbsResultTechMessage(ConvertMlfbsResultTechMessage message)
		{
			this._messenger.Unsubscribe<ConvertMlfbsResultTechMessage>(OnConvertMlfbsResultTechMessage);

			if (message.IsConverterAbort)
			{
				return;
			}
			HwConfigImportHelper.ReplaceMlbs(this._importDeviceTypes, message.InvalidMlfbsRelations);
			this._messenger.Subscribe<HwConfigAccessoryImportResultTechMessage>(OnAccessoryImportResult);

			ApplicationModuleSelectedState applicationModuleSelectedState = this._stateMachineClientApplication.GetCurrentState() as ApplicationModuleSelectedState;
			if (this._importDeviceTypes != null)
			{
				this._stateMachineClientApplication.Process(new DialogModuleSelectedTechMessage(this, "HwConfigAccessoryImport", applicationModuleSelectedState?.AppModule, "Project", new Project(""), null)
				{
					AdditionalInformation = this._importDeviceTypes
				});
			}
		}

		public bool OnHwConfigImportCanExecute()
		{
			// Import is enabled only while the graph holds an identifiable of type "Solution".
			return _graph.ExistsIdentifiable(i => i.Type == "Solution");
		}

		/// <summary>
		/// First step of the import chain. It parses the chosen file into _importDeviceTypes and
		/// wraps every Mlfb found in a throwaway graph for the converter dialog. Example: three
		/// Mlfbs give three articles in one "SingleArticles" container under "SubGraphProject".
		/// </summary>
		public void OnHwConfigImportExecute()
		{
			// The subscription is made before the file dialog and is removed again if the dialog
			// is cancelled or parsing fails.
			this._messenger.Subscribe<ConvertMlfbsResultTechMessage>(OnConvertMlfbsResultTechMessage);

			FileDialog fileDialog = this._dialogService.CreateOpenFileDialog(Default.HwConfigFile.Extension, Default.HwConfigFile.Format, this._hwConfigFilePath, this._hwConfigFileName);
			if (fileDialog.ShowDialog() == DialogResult.OK)
			{
				FileInfo fileInfo = new FileInfo(fileDialog.FileName);

				this._hwConfigFilePath = fileInfo.DirectoryName;
				this._hwConfigFileName = fileDialog.FileName;

				try
				{
					this._importDeviceTypes = HwConfigParse.Parse(this._hwConfigFileName, ProductService, this._localeAppComponent.CurrentCulture);
				}
				catch (Exception ex)
				{
					this._dialogService.ShowMessageBox(null, this._textAppComponent.GetText("HwConfig.Error.Text"), this._textAppComponent.GetText("HwConfig.Error.Title"), MessageBoxButton.OK, MessageBoxImage.Error);
					// A parse failure removes the converter subscription again, so a later import
					// does not receive a second handler.
					this._messenger.Unsubscribe<ConvertMlfbsResultTechMessage>(OnConvertMlfbsResultTechMessage);
					Logger.Error(ex, this);
					return;
				}

				List<string> mlfbs = HwConfigImportHelper.GetAllMlfbs(this._importDeviceTypes).ToList();
				var articles = new List<Article>();
				mlfbs.ForEach(item => articles.Add(SolutionFactory.CreateArticle(item)));

				ISolutionGraph subGraph = SolutionFactory.CreateGraphWithSolutionAndProject("SubGraphSolution", "SubGraphProject");
				ArticleContainer singleArticles = SolutionFactory.CreateArticleContainer("SingleArticles");
				ArticleContainerHelper.AddArticles(subGraph, singleArticles, articles.ToArray(), true);

				ApplicationModuleSelectedState applicationModuleSelectedState = this._stateMachineClientApplication.GetCurrentState() as ApplicationModuleSelectedState;
				if (this._importDeviceTypes != null)
				{
					this._stateMachineClientApplication.Process(new DialogModuleSelectedTechMessage(this, "MlfbConverter", applicationModuleSelectedState?.AppModule, "Project", new Project(""), null)
					{
						AdditionalInformation = subGraph
					});
				}
			}
			else
			{
				this._messenger.Unsubscribe<ConvertMlfbsResultTechMessage>(OnConvertMlfbsResultTechMessage);
			}
		}

		public bool OnValidateCommandCanExecute(Identifiable identifiable)
		{
			return true;
		}

		/// <summary>
		/// A null identifiable throws. For a project, the violations of its direct child devices
		/// are raised in dialog mode, or null is raised when it has none. For a device, its own
		/// violations are raised. Other types do nothing.
		/// </summary>
		public void OnValidateCommandExecute(Identifiable identifiable)
		{
			if (null == identifiable)
			{
				throw new SolutionGraphAppComponentException("identifiable is null");
			}

			if (identifiable is Project)
			{
				this._rulesPopupPresenter.ShowRuleViolationsInDialog = true;

				var devices = _graph.GetChildren<Device>((Project)identifiable, false).Cast<IIdentifiable<string>>().ToArray();

				this.ViolationReceiver.RaiseRuleConstraintViolationsChanged(devices.Any() ? devices : null);
				return;
			}

			if (identifiable is Device)
			{
				this._rulesPopupPresenter.ShowRuleViolationsInDialog = true;

				this.ViolationReceiver.RaiseRuleConstraintViolationsChanged((Device)identifiable);
			}
		}

		public bool OnValidateInBackgroundCommandCanExecute(Identifiable identifiable)
		{
			return true;
		}

		/// <summary>
		/// Same as OnValidateCommandExecute, but violations are not shown in the dialog, and
		/// project devices come from ProjectHelper.GetDevices rather than GetChildren.
		/// </summary>
		public void OnValidateInBackgroundCommandExecute(Identifiable identifiable)
		{
			if (null == identifiable)
			{
				throw new SolutionGraphAppComponentException("SolutionGraphCommands.Validate.CommandParameter is null");
			}

			if (identifiable is Project)
			{
				this._rulesPopupPresenter.ShowRuleViolationsInDialog = false;

				List<Device> devices = ProjectHelper.GetDevices(_graph, (Project)identifiable, false).ToList();

				this.ViolationReceiver.RaiseRuleConstraintViolationsChanged(devices.Any() ? devices.Cast<IIdentifiable<string>>().ToArray() : null);
				return;
			}

			if (identifiable is Device)
			{
				this._rulesPopupPresenter.ShowRuleViolationsInDialog = false;

				this.ViolationReceiver.RaiseRuleConstraintViolationsChanged((Device)identifiable);
			}
		}


		/// <summary>
		/// File extension and format text passed to both HwConfig file dialogs.
		/// </summary>
		private struct Default
		{
			public struct HwConfigFile
			{
				public const string Extension = "cfg";

				public const string Format = "HW Konfig";
			}
		}
		#endregion

		/// <summary>
		/// Text ids with the "SGA." prefix, matching the literals passed to TransactionContext and
		/// GetText above.
		/// </summary>
		private struct TextId
		{
			private const string SolutionGraphAppComponent = "SGA.";

			public struct Accessory
			{
				public const string Import = "SGA.AccessoryImport";
			}

			public struct Project
			{
				public const string Create = "SGA.ProjectCreate";
			}

			public struct Property
			{
				public const string Change = "SGA.PropertyChange";
			}

			public struct Solution
			{
				public const string Create = "SGA.SolutionCreate";

				public const string DefaultName = "SGA.DefaultSolutionName";

				public const string Check = "SGA.CheckSolution";
			}
		}
	}
}
