using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Commands.Exceptions;
using Cyravex.Base.Prism.SelectionTool.Commands.Helpers;
using Cyravex.Base.Services;
using Cyravex.Base.SelectionTool;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Business;
using Cyravex.Business.Messages;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections;
using Cyravex.Graph;
using Cyravex.Transaction;
using Cyravex.Windows;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
	/// <summary>
	/// Base class for a business command, e.g. 'CreateProjectCommand' handles the creation of a new <see cref="Project"/>.
	/// </summary>
	/// <remarks>Now inherit from <see cref="ISupportsDelayedCanExecute"/> to call 'CanExecute' method in background thread.</remarks>
	public abstract class BusinessCommand : BaseCommand, ISupportsDelayedCanExecute
	{
		#region private fields

		private readonly DelayedCanExecuteImplementation _delayedImplementation;

		private IAccessoryTypeService _accessoryTypeService;

		private IDeviceFactoryService _deviceFactoryService;

		private IDialogService _dialogService;

		private INonPersistentProductService _nonPersistentProductService;

		private IProductService _productService;

		private ISolutionGraphAppComponent _solutionGraphAppComponent;

		private ITextAppComponent _textAppComponent;

		#endregion

		/// <summary>
		///     Initializes a new instance of the <see cref="BusinessCommand" /> class.
		/// </summary>
		protected BusinessCommand()
		{
			// The delayed implementation caches the CanExecute result. OnCanExecuteChanged clears
			// that cache, so a re-query evaluates CanExecuteInternal again.
			_delayedImplementation = new DelayedCanExecuteImplementation();

			// CanExecute runs synchronously by default. A command must opt in to the
			// background-thread check through CheckExecuteAsync.
			CheckExecuteAsync = false;
			_delayedImplementation.CanExecuteChanged += DelayedImplementationCanExecuteChanged;
		}

		/// <summary>
		///     Gets the accessory type service.
		/// </summary>
		/// <value>The accessory type service.</value>
		protected IAccessoryTypeService AccessoryTypeService
		{
			// Services are resolved lazily on first use and then cached for the life of the
			// command instance.
			get { return _accessoryTypeService ?? (_accessoryTypeService = ServiceLocator.GetInstance<IAccessoryTypeService>()); }
		}

		/// <summary>
		/// Gets or sets a value indicating whether [check execute asynchronous].
		/// </summary>
		/// <value><c>true</c> if [check execute asynchronous]; otherwise, <c>false</c>.</value>
		public bool CheckExecuteAsync
		{
			get { return _delayedImplementation.CheckExecuteAsync; }
			set { _delayedImplementation.CheckExecuteAsync = value; }
		}

		/// <summary>
		///     Gets the type of the command action context.
		/// </summary>
		/// <value>
		///     The type of the command action context.
		/// </value>
		protected abstract string CommandActionContext { get; }

		/// <summary>
		///     Gets the device factory service.
		/// </summary>
		/// <value>The device factory service.</value>
		protected IDeviceFactoryService DeviceFactoryService
		{
			get { return _deviceFactoryService ?? (_deviceFactoryService = ServiceLocator.GetInstance<IDeviceFactoryService>()); }
		}

		/// <summary>
		///     Gets the dialog service.
		/// </summary>
		/// <value>
		///     The dialog service.
		/// </value>
		protected IDialogService DialogService
		{
			get { return _dialogService ?? (_dialogService = ServiceLocator.GetInstance<IDialogService>()); }
		}

		/// <summary>Gets the non perstent product service.</summary>
		/// <value>The non perstent product service.</value>
		protected INonPersistentProductService NonPersistentProductService
		{
			get { return _nonPersistentProductService ?? (_nonPersistentProductService = ServiceLocator.GetInstance<INonPersistentProductService>()); }
		}

		/// <summary>
		/// Gets the solution product service.
		/// </summary>
		/// <value>The solution product service.</value>
		protected IProductService ProductService
		{
			get { return _productService ?? (_productService = ServiceLocator.GetInstance<IProductService>()); }
		}

		/// <summary>
		///     Gets the solution graph application component.
		/// </summary>
		/// <value>
		///     The solution graph application component.
		/// </value>
		protected ISolutionGraphAppComponent SolutionGraphAppComponent
		{
			get { return _solutionGraphAppComponent ?? (_solutionGraphAppComponent = ServiceLocator.GetInstance<ISolutionGraphAppComponent>()); }
		}

		/// <summary>
		///     Gets the text application component.
		/// </summary>
		/// <value>
		///     The text application component.
		/// </value>
		protected ITextAppComponent TextAppComponent
		{
			get { return _textAppComponent ?? (_textAppComponent = ServiceLocator.GetInstance<ITextAppComponent>()); }
		}

		/// <summary>
		/// Action that is executed after the transaction context action was published.
		/// </summary>
		protected abstract void ActionAfterTransactionContextAction();

		/// <summary>
		/// Determines whether the command can execute in its current state.
		/// </summary>
		/// <param name="parameter">Data used by the command.</param>
		/// <returns><c>true</c> if this command can be executed; otherwise, <c>false</c>.</returns>
		protected abstract bool CanExecuteInternal(object parameter);

		/// <summary>
		/// Checks the parameters needed for the execution.
		/// </summary>
		/// <returns><c>true</c> if the command may be executed; otherwise, <c>false</c>.</returns>
		protected abstract bool CheckExecuteParameter();

		/// <summary>
		/// Executes the command inside the opened transaction.
		/// </summary>
		/// <param name="parameter">Data used by the command.</param>
		/// <returns>The command result.</returns>
		protected abstract CommandResult ExecuteInternal(object parameter);

		/// <summary>
		/// Extends the facts with the networks, devices and article containers belonging to them.
		/// </summary>
		/// <param name="baseFacts">The facts to extend.</param>
		/// <returns>
		/// The extended <paramref name="baseFacts"/>.
		/// </returns>
		protected HashSet<object> ExtendsFacts(HashSet<object> baseFacts)
		{
			// New facts are gathered in a separate set and merged at the end, because adding to
			// baseFacts while enumerating it would invalidate the enumerator.
			var facts = new HashSet<object>();
			foreach (var fact in baseFacts)
			{
				// Model objects that the rule engine works on directly are kept as they are.
				// Everything below is mapped to the network, device or container that owns it.
				if (fact is Solution || fact is Network || fact is Project || fact is Device || fact is ArticleContainer || fact is ConfigurationOption || fact is ConfigurationOptionContainer)
				{
					facts.Add(fact);
					continue;
				}

				// An interface contributes its network and its device, never itself. Either lookup
				// may return null and is then left out.
				if (fact is NetworkInterface)
				{
					var network = NetworkHelper.GetNetwork(SolutionGraph, (NetworkInterface)fact);
					var device = NetworkHelper.GetDeviceForNetworkInterface(SolutionGraph, (NetworkInterface)fact);
					if (network != null)
					{
						facts.Add(network);
					}
					if (device != null)
					{
						facts.Add(device);
					}
					continue;
				}

				// An order delta that belongs to no device falls back to its parent article
				// container. That lookup is added even if it returns null, so the set can hold one
				// null entry.
				if (fact is OrderDelta)
				{
					var device = SolutionGraph.GetDevice((OrderDelta)fact);
					if (null == device)
					{
						facts.Add(SolutionGraph.GetParent<ArticleContainer>((OrderDelta)fact));
						continue;
					}
					facts.Add(device);
					continue;
				}

				// These two checks have no continue, so an object that is both kinds adds its
				// parent device twice. The HashSet keeps only one copy. A missing parent adds
				// null.
				if (fact is Identifiable)
				{
					facts.Add(SolutionGraph.GetParent<Device>((Identifiable)fact));
				}

				if (fact is IdentifiableAssociation)
				{
					facts.Add(SolutionGraph.GetParent<Device>((IdentifiableAssociation)fact));
				}
			}

			// The same set that was passed in is returned, grown in place, so callers holding
			// baseFacts also see the added facts.
			facts.ForEach(fact => baseFacts.Add(fact));

			return baseFacts;
		}

		/// <summary>
		/// Defines the method that determines whether the command can execute in its current state.
		/// </summary>
		/// <param name="parameter">Data used by the command.  If the command does not require data to be passed, this object can be set to null.</param>
		/// <returns>
		/// <c>true</c> if this command can be executed; otherwise, <c>false</c>. 
		/// </returns>
		public sealed override bool CanExecute(object parameter)
		{
			// Sealed so that subclasses cannot bypass the delayed or cached evaluation. They
			// supply CanExecuteInternal instead.
			return _delayedImplementation.CanExecute<object>(CanExecuteInternal, parameter);
		}

		/// <summary>
		///     Closings the transaction.
		/// </summary>
		private void CloseTransaction(CommandResult commandResult)
		{
			var transactionContext = commandResult?.TransactionContext;

			if (null != transactionContext)
			{
				SolutionGraphAppComponent.CloseTransaction(transactionContext);
			}
			else
			{
		        SolutionGraphAppComponent.CloseTransaction();
		    }
		}

		/// <summary>
		/// Delayeds the implementation can execute changed.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void DelayedImplementationCanExecuteChanged(object sender, EventArgs e)
		{
			RaiseCanExecuteChanged();
		}

		/// <summary>
		/// Defines the method to be called when the command is invoked.
		/// </summary>
		/// <param name="parameter">Data used by the command. If the command does not require data to be passed, this object can be set to <see langword="null" />.</param>
		public sealed override void Execute(object parameter)
		{
			// Returning false skips the whole command before any transaction is opened. The
			// subclasses shown throw instead of returning false, so bad input surfaces as a
			// CommandException here.
			if (!CheckExecuteParameter())
			{
				return;
			}

			// If ExecuteInternal throws, the transaction opened here is rolled back and the
			// exception is rethrown.
			OpenTransaction();
			CommandResult commandResult;
			try
			{
				commandResult = ExecuteInternal(parameter);
			}
			catch
			{
				RollbackTransaction();
				throw;
			}
			// A null result is treated as success, not as a rollback. Only an explicit Rollback
			// flag discards the changes, and then no rules fire and nothing is published.
			if (null != commandResult && commandResult.Rollback)
			{
				RollbackTransaction();
			}
			else
			{
				// Order matters: rules fire while the transaction is still open, so changes made
				// by the rules become part of the same undo step. The message is published only
				// after the close, so listeners see committed state. Violations are reported last.
				FireAllRules(commandResult);
				CloseTransaction(commandResult);
				PublishTransactionContextAction(commandResult);
				ActionAfterTransactionContextAction();
			    PublishRuleConstraints(commandResult);
			}
		}

		/// <summary>
		/// Fires all rules.
		/// </summary>
		/// <param name="commandResult">The command result.</param>
		private void FireAllRules(CommandResult commandResult)
		{
			if (null == commandResult)
			{
				return;
			}

			if (commandResult.DisableRuleEngine)
			{
				return;
			}

			SolutionGraphAppComponent.FireAllRules(commandResult.Facts.ToArray());
		}

		/// <summary>
		///     Called when [can execute changed].
		/// </summary>
		protected override void OnCanExecuteChanged()
		{
			// The cached result is cleared before the base raises the event, so handlers that
			// re-query get a fresh value.
			_delayedImplementation.ClearResult();
			base.OnCanExecuteChanged();
		}

		/// <summary>Opens the transaction.</summary>
		/// <exception cref="CommandException">'CommandActionContext' is null or empty. 'ChangeTracking.Manager' needs context information.</exception>
		private void OpenTransaction()
		{
			// The context string labels the undo entry, so an empty context stops the command
			// before any transaction is opened.
			if (string.IsNullOrEmpty(CommandActionContext))
			{
				throw new CommandException("'CommandActionContext' is null or empty. 'ChangeTracking.Manager' needs context information.");
			}

			SolutionGraphAppComponent.OpenTransaction(CommandActionContext);
		}

		/// <summary>
		/// Publishes the rule constraints.
		/// </summary>
		/// <param name="commandResult">The command result.</param>
		private void PublishRuleConstraints(CommandResult commandResult)
		{
			if (null == commandResult)
			{
				return;
			}

			// Only facts that carry a string identity are passed along as the objects the
			// violations refer to. Other facts in the set are ignored here.
			SolutionGraphAppComponent.SendRuleConstraintViolations(commandResult.UnhandleErrors, commandResult.Facts.OfType<IIdentifiable<string>>().ToArray());
		}

        /// <summary>
        /// Publishes the transaction context action.
        /// </summary>
        /// <param name="commandResult">The command result.</param>
        private void PublishTransactionContextAction(CommandResult commandResult)
		{
			// Nothing is published when the result has no transaction context, when no messenger
			// is registered, or when the context action is not an IdentifiableMessage.
			if (null == commandResult?.TransactionContext)
			{
				return;
			}

			var messanger = ServiceLocator.GetInstance<Messaging.IMessenger>();
			if (null == messanger)
			{
				return;
			}

			var identifiableMessage = commandResult.TransactionContext.Action as IdentifiableMessage;
			if (null == identifiableMessage)
			{
				return;
			}

            messanger.Publish(identifiableMessage);
		}

		/// <summary>
		///     Rollbacks the transaction.
		/// </summary>
		private void RollbackTransaction()
		{
			SolutionGraphAppComponent.RollbackTransaction();
		}
	}

	public class ConnectBackplaneBusCommand : BusinessCommand
	{
		#region contants

		private const string ConnectBackplanBus = "ConnectionsAppComponent.ConnectEt200AlBackplanBus";

		#endregion

		#region properties

		protected override string CommandActionContext
		{
			get { return ConnectBackplanBus; }
		}

		public Article InterfaceModule
		{
			get;
			set;
		}

		public int InterfaceModulePortNumber
		{
			get;
			set;
		}

		public Article TargetModule
		{
			get;
			set;
		}

		#endregion

		protected override void ActionAfterTransactionContextAction()
		{
		}

		protected override bool CanExecuteInternal(object parameter)
		{
			return true;
		}

		protected override bool CheckExecuteParameter()
		{
			if (null == InterfaceModule)
			{
				throw new CommandException("interface module not set as command property");
			}

			// Only ports 0 and 1 are accepted. The number is later stored as its invariant-culture
			// string in the connection's SubSourceId.
			if (InterfaceModulePortNumber != 0 && InterfaceModulePortNumber != 1)
			{
				throw new CommandException("backplane bus port number is not allowed");
			}
			
			// The device lookup is repeated in ExecuteInternal to build the facts, so this check
			// guarantees that the facts list never holds null.
			var device = SolutionGraph.GetParent<Device>(InterfaceModule);
			if (null == device)
			{
				throw new CommandException("Device could not be found for interface module.");
			}

			return true;
		}

		private void CreateNewConnection(string portNumber)
		{
			var newConnection = SolutionFactory.CreateEt200AlConnection(portNumber, "0");
			newConnection.SetBooleanProperty("AutoGenerate", false);
			ConnectionHelper.Add(SolutionGraph, newConnection, InterfaceModule, TargetModule);
		}

		protected override CommandResult ExecuteInternal(object parameter)
		{
			var portNumberAsString = InterfaceModulePortNumber.ToString(System.Globalization.CultureInfo.InvariantCulture);
			// An interface module with no connections at all always gets a new connection, even
			// when TargetModule is null. The remove path is taken only when connections already
			// exist.
			var connectedConnections = ConnectionHelper.GetConnections(SolutionGraph, InterfaceModule, false).ToList();
			if (connectedConnections.Any())
			{
				if (null == TargetModule)
				{
					RemoveConnection(connectedConnections, portNumberAsString);
				}
				else
				{
					ReplaceConnection(connectedConnections, portNumberAsString);
				}
			}
			else
			{
				CreateNewConnection(portNumberAsString);
			}
			var interfaceDevice = SolutionGraph.GetParent<Device>(InterfaceModule);
			return new CommandResult
				{
					Facts = new List<Device> { interfaceDevice },
					TransactionContext = new TransactionContext(ConnectBackplanBus)
				};
		}

		private void RemoveConnection(IEnumerable<Connection> connections, string portNumber)
		{
			var removeConnection = connections.FirstOrDefault(item => item.GetStringPropery("SubSourceId") == portNumber);
			if (null != removeConnection)
			{
				ConnectionHelper.Remove(SolutionGraph, removeConnection);
			}
		}

		/// <summary>
		/// Two removals happen here: first the connection already on this port, then any connection
		/// already pointing at the target module. This way the target is linked once and each port
		/// holds at most one link. The first match is taken out of the list so the second search
		/// cannot pick it again.
		/// </summary>
		private void ReplaceConnection(ICollection<Connection> connections, string portNumber)
		{
			var replaceConnection = connections.FirstOrDefault(item => item.GetStringPropery("SubSourceId") == portNumber);
			if (null != replaceConnection)
			{
				ConnectionHelper.Remove(SolutionGraph, replaceConnection);
				connections.Remove(replaceConnection);
			}
			// Comparison is by reference to the target article.
			replaceConnection = connections.FirstOrDefault(item => item.Target is Article && (Article)item.Target == TargetModule);
			if (null != replaceConnection)
			{
				ConnectionHelper.Remove(SolutionGraph, replaceConnection);
			}
			CreateNewConnection(portNumber);
		}
	}

	/// <summary>
	///     Command that connects two ports with a cable or a wireless transmission medium.
	/// </summary>
	public class ConnectWithCableCommand : BusinessCommand
	{
		/// <summary>
		///     The command action context.
		/// </summary>
		private const string ConnectWithCable = "SYDALOR.Networking.ConnectWithCable";

		private const string EventParametersCable = "Cable";

		public PhysicalConnectionMetaInfo Cable { get; set; }

		/// <summary>
		///     Gets the type of the command action context.
		/// </summary>
		/// <value>
		///     The type of the command action context.
		/// </value>
		protected override string CommandActionContext
		{
			get { return ConnectWithCable; }
		}

		public PhysicalConnectionMetaInfo LeftConnection { get; set; }

		public PhysicalConnectionMetaInfo RightConnection { get; set; }

		#region implementation

		protected override void ActionAfterTransactionContextAction()
		{
		}

		///<summary>
		///Defines the method that determines whether the command can execute in its current state.
		///</summary>
		///
		///<returns>
		///<see langword="true" /> if this command can be executed; otherwise, <see langword="false" />.
		///</returns>
		///<param name="parameter">
		///Data used by the command.  If the command does not require data to be passed, this object can be set to null.
		///</param>
		protected override bool CanExecuteInternal(object parameter)
		{
			return true;
		}

		protected override bool CheckExecuteParameter()
		{
			// Exactly one of Connector or PhysicalConnection must be set, together with a port. A
			// new connector means a new plug. An existing physical connection means only the cable
			// is attached.
			if (null == LeftConnection.Port || (null == LeftConnection.Connector && null == LeftConnection.PhysicalConnection) || (null != LeftConnection.Connector && null != LeftConnection.PhysicalConnection))
			{
				throw new CommandException("left connection not set");
			}

			if (null == RightConnection.Port || (null == RightConnection.Connector && null == RightConnection.PhysicalConnection) || (null != RightConnection.Connector && null != RightConnection.PhysicalConnection))
			{
				throw new CommandException("right connection not set");
			}

			// Cable is a struct, so Cable itself can never be null. Only its TransmissionMedium is
			// checked.
			if (null == Cable.TransmissionMedium)
			{
				throw new CommandException("transmissionMedium not set");
			}

			return true;
		}

		private void ConnectPortWithNewPlugAndCable(Port port, IConnector connector, ITransmissionMedium cable, ArticleContainer articleContainer)
		{
			if (null == port)
			{
				throw new ArgumentNullException("port");
			}

			if (null == connector)
			{
				throw new ArgumentNullException("connector");
			}

			if (null == cable)
			{
				throw new ArgumentNullException("cable");
			}

			if (!SolutionGraph.Exists(port))
			{
				throw new SolutionGraphException("port exist not in graph.");
			}

			if (!SolutionGraph.Exists(cable))
			{
				throw new SolutionGraphException("cable exist not in graph.");
			}

			// The connector must be new to the graph, because it is added as a node or article
			// further down.
			if (SolutionGraph.Exists(identifiable => ((identifiable as IConnector) == connector)))
			{
				throw new SolutionGraphException("plug exist in graph.");
			}

			// A plain Connector gets one physical connection. A Plug gets as many as its article
			// property PhysicalConnectionCount, with 1 used when that property has no value. For
			// example, a count of 2 makes two edges, and only the first is attached to the cable.
			int maxConnections;
			if (connector is Connector)
			{
				maxConnections = 1;
			}
			else if (connector is Plug)
			{
				// ReSharper disable once PossibleNullReferenceException
				var plug = connector as Plug;
				plug.IsOrder = articleContainer.IsOrder;
				maxConnections = ProductService.GetArticlePropertyValue(plug.Mlfb, "PhysicalConnectionCount").ReplaceNullValue(1).AsInt();
			}
			else
			{
				throw new CommandException("connector has wrong type.");
			}

			// A count of zero or less creates no edges, so the cable is not attached through this
			// plug.
			for (var loop = 0; loop < maxConnections; loop++)
			{
				var physicalConnection = SolutionFactory.CreatePhysicalConnection(connector, (connector as Identifiable));
				if (loop == 0)
				{
					physicalConnection.Target = cable;
				}
				SolutionGraph.AddEdge(physicalConnection);
			}
			if (connector is Connector)
			{
				SolutionGraph.AddNode(connector as Identifiable);
			}
			else
			{
				ArticleContainerHelper.AddArticles(SolutionGraph, articleContainer, new Article[] { connector as Plug }, true);
			}
			// The port is rerouted to the connector last, after the connector exists in the graph.
			SolutionGraph.ReplugWithNewTarget(port, (connector as Identifiable));
		}

		private void ConnectPortWithPlugAndCable(Port port, PhysicalConnection physicalConnection, ITransmissionMedium cable)
		{
			if (null == port)
			{
				throw new ArgumentNullException("port");
			}

			if (null == physicalConnection)
			{
				throw new ArgumentNullException("physicalConnection");
			}

			if (null == cable)
			{
				throw new ArgumentNullException("cable");
			}

			if (!SolutionGraph.Exists(port))
			{
				throw new SolutionGraphException("port exist not in graph.");
			}

			if (!SolutionGraph.Exists(cable))
			{
				throw new SolutionGraphException("cable exist not in graph.");
			}

			if (!SolutionGraph.Exists(physicalConnection))
			{
				throw new SolutionGraphException("physical connection exist not in graph.");
			}

			// An existing physical connection may only be attached when it is still free. Use the
			// replug path below, not overwriting, to change the cable.
			if (physicalConnection.TransmissionMedium != null)
			{
				throw new SolutionGraphException("physical connection is connected.");
			}

			SolutionGraph.ReplugWithNewTarget(physicalConnection, cable);
		}

		///<summary>
		///Defines the method to be called when the command is invoked.
		///</summary>
		///<param name="parameter">
		///Data used by the command.  If the command does not require data to be passed, this object can be set to <see langword="null" />.
		///</param>
		protected override CommandResult ExecuteInternal(object parameter)
		{
			try
			{
				// All cables and wireless media go into one shared container. It is reused when it
				// is already in the graph, otherwise a new one is created.
				var articleContainer = SolutionHelper.GetArticleContainer(SolutionGraph, "NetworkArticle") ?? SolutionFactory.CreateArticleContainer("NetworkArticle");

				var transmissionMedium = Cable.TransmissionMedium;
				transmissionMedium.NetworkingPositionY = Cable.YPosition;
				// A cable is added as an orderable article that copies the container's order flag.
				// Any other medium is treated as wireless and added as a transmission medium. Each
				// kind gets its own generated name.
				if (transmissionMedium is Cable)
				{
					(transmissionMedium as Cable).IsOrder = articleContainer.IsOrder;
					transmissionMedium.Name = SolutionProductHelper.CreateCableName(SolutionGraph, ProductService, LocaleAppComponent.CurrentCulture);
					ArticleContainerHelper.AddArticles(SolutionGraph, articleContainer, new Article[] { transmissionMedium as Cable }, true);
				}
				else
				{
					transmissionMedium.Name = SolutionProductHelper.CreateWirelessLanName(SolutionGraph, ProductService, LocaleAppComponent.CurrentCulture);
					ArticleContainerHelper.AddTransmissionMedium(SolutionGraph, articleContainer, transmissionMedium, true);
				}

				if (null != LeftConnection.Connector)
				{
					// connect connector ~ port
                    if (null == LeftConnection.PhysicalConnection)
                    {
                        ConnectPortWithNewPlugAndCable(LeftConnection.Port, LeftConnection.Connector, transmissionMedium, articleContainer);
                    }
                }
				if (null == LeftConnection.Connector)
				{
					// connect only cable
                    if (null != LeftConnection.PhysicalConnection)
                    {
                        ConnectPortWithPlugAndCable(LeftConnection.Port, LeftConnection.PhysicalConnection, transmissionMedium);
                    }
                }
				if (null != RightConnection.Connector)
				{
					// connect connector to other port
					if (null == RightConnection.PhysicalConnection)
					{
						ConnectPortWithNewPlugAndCable(RightConnection.Port, RightConnection.Connector, transmissionMedium, articleContainer);
					}

				}
				if (null == RightConnection.Connector)
				{
					// connect only cable to other port
					if (null != RightConnection.PhysicalConnection)
					{
						ConnectPortWithPlugAndCable(RightConnection.Port, RightConnection.PhysicalConnection, transmissionMedium);
					}
				}

				var actionContext = ConnectWithCable;
				// The connect and disconnect messages name the same medium and both ports, so undo
				// can reverse exactly this link.
				var action = new ArticlesConnectedWithNetworkMessage(this, new List<IIdentifiable<string>> { transmissionMedium, LeftConnection.Port, RightConnection.Port });
				var revertAction = new ArticlesDisconnectedFromNetworkMessage(this, new List<IIdentifiable<string>> { transmissionMedium, LeftConnection.Port, RightConnection.Port });
				var transactionContext = new TransactionContext(actionContext, action, revertAction);

				// No facts are set here, which leaves the rule engine to decide what to do with an
				// empty or default fact list.
				return new CommandResult { TransactionContext = transactionContext };
			}
			finally
			{
				// The statistics event is recorded in finally, so it is sent even when connecting
				// throws.
				var parameters = new Dictionary<string, string> { { "ConnectionType", EventParametersCable } };
				StatisticsService.RecordAsync(Cyravex.Business.GlobalConstants.StatisticsEventIds.ConnectionSaved, parameters, LocaleAppComponent.CurrentCulture.TwoLetterISOLanguageName);
			}
		}

		#endregion

		[System.Diagnostics.DebuggerDisplay("Port={Port}, Connector={Connector}, YPosition={YPosition}")]
		public struct PhysicalConnectionMetaInfo
		{
			public IConnector Connector { get; set; }

			public ITransmissionMedium OldTransmissionMedium { get; set; }

			public PhysicalConnection PhysicalConnection { get; set; }

			public Port Port { get; set; }

			public ITransmissionMedium TransmissionMedium { get; set; }

			public double YPosition { get; set; }
		}
	}
}
