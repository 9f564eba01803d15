using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.Prism.SelectionTool.Messages;
using Cyravex.Base.SelectionTool.ChangeTracking;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Base.Services.Resources;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism.Messages;
using Cyravex.Base.Windows.Prism.Services;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.Business.SelectionTool.States;
using Cyravex.ComponentModel;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.Reflection;
using Cyravex.SelectionTool.Platform;
using Cyravex.SelectionTool.Platform.Data.DatabaseService;
using Cyravex.SelectionTool.Platform.Data.XmlDatabaseService;
using Cyravex.SelectionTool.Platform.Product;
using Cyravex.SelectionTool.ProductSystem.XML;
using Cyravex.SelectionTool.Program.Navigation.SolutionNavigation.ViewModel;
using Cyravex.SelectionTool.Program.State.App;
using Cyravex.SelectionTool.Program.State.Business;
using Cyravex.ServiceLocation;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using Xunit;

namespace Cyravex.SelectionTool.Program.Navigation.Tests
{
    /// <summary>
    /// The navigation manager over a plant of two lines, with the services the program registers.
    /// Not there yet, so left empty: the app component (024's AppComponent, used only on the first
    /// switch after loading), the product service and the text service (035's XmlProductService and
    /// LocaleTextService; with them the module view models, which read their names, wait) and the
    /// settings of 054 (AppSettings: the editions service and the portal's start page wait).
    /// </summary>
    public class NavigationTests : IDisposable
    {
        /// <summary>
        /// A fresh folder for each test instance keeps its log files apart from other runs; Dispose
        /// deletes it.
        /// </summary>
        private readonly string _logFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()) + "/";
        private readonly UnityContainer _container = new UnityContainer();
        /// <summary>
        /// The last view model announced for each navigation type, so a later announcement of a
        /// type overwrites an earlier one. The first test expects exactly three keys in insertion
        /// order.
        /// </summary>
        private readonly Dictionary<string, object> _announced = new Dictionary<string, object>();
        /// <summary>
        /// The unselect and view activation messages in arrival order; tests read the last one to
        /// see what a step caused.
        /// </summary>
        private readonly List<object> _messages = new List<object>();
        private readonly NavigationManager _navigation;
        private readonly ISolutionGraph _graph;
        private readonly Project _line1;
        private readonly Device _plc;
        private readonly Device _io;

        public NavigationTests()
        {
            // MainAssembly is process-wide and is set only when no other code has set it.
            if (AssemblyHelper.MainAssembly == null)
            {
                AssemblyHelper.MainAssembly = typeof(NavigationTests).Assembly;
            }
            Directory.CreateDirectory(_logFolder);
            _container.RegisterType<ILogger, Logger>(new ContainerControlledLifetimeManager(), new InjectionConstructor(null, _logFolder, "1"));
            _container.RegisterType<ISolutionGraph, SolutionGraph>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IEventAggregator, EventAggregator>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IMessenger, MessengerService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IChangeTrackingService, ChangeTrackingService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IStateMachineClientBusiness, StateMachineClientBusiness>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IStateMachineClientApplication, StateMachineClientApplication>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IXmlResourceService, XmlResourceService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<ILocaleAppComponent, LocaleAppComponent>(new ContainerControlledLifetimeManager());
            var locator = new ServiceLocatorService(_container);
            // The static locator now serves this container to code that resolves services through
            // ServiceLocator instead of through its constructor.
            ServiceLocator.SetAction(() => locator);
            var logger = _container.Resolve<ILogger>();
            var locale = _container.Resolve<ILocaleAppComponent>();
            // These registrations come after the logger and locale are resolved, because
            // InjectionConstructor takes the actual instances; the dependencies given as null stay
            // unset.
            _container.RegisterType<IEditionsService, EditionsService>(new ContainerControlledLifetimeManager(), new InjectionConstructor(null, null, null, logger, locale));
            _container.RegisterType<ITextAppComponent, TextAppComponent>(new ContainerControlledLifetimeManager(), new InjectionConstructor(locale, null));
            _container.RegisterType<IApplicationDatabaseService, XmlDatabaseService>(new ContainerControlledLifetimeManager());
            // The database service is resolved here and handed to the product service, so both
            // share the singleton.
            _container.RegisterType<IProductApplicationService, ProductApplicationService>(new ContainerControlledLifetimeManager(),
                new InjectionConstructor(_container.Resolve<IApplicationDatabaseService>(), null));

            // The graph is a singleton, so this is the same instance the manager and the state
            // machines work on.
            _graph = _container.Resolve<ISolutionGraph>();
            var solution = SolutionFactory.CreateSolution("Plant");
            _graph.Add(solution);
            _graph.Add(solution, _line1 = SolutionFactory.CreateProject("Line 1"));
            _graph.Add(solution, SolutionFactory.CreateProject("Line 2"));
            // IO is created before PLC; the tests sort names wherever the tree's order does not
            // matter.
            _io = _graph.CreateDevice(_line1, "IO", "ET200_SP");
            _plc = _graph.CreateDevice(_line1, "PLC", "S7_1500");

            // These subscriptions must precede resolving the manager, because the Tree property
            // reads an announcement that the tests without Start also rely on.
            Messenger.Subscribe<NavigationTechMessage>(m => _announced[m.NavigationType] = m.ViewModel);
            Messenger.Subscribe<AppModuleUnselectedTechMessage>(m => _messages.Add(m));
            Messenger.Subscribe<PortalViewActivatedTechMessage>(m => _messages.Add(m));
            Messenger.Subscribe<ProjectViewActivatedTechMessage>(m => _messages.Add(m));
            // The manager gets its collaborators explicitly, with null for the last one.
            _container.RegisterType<INavigationManager, NavigationManager>(new ContainerControlledLifetimeManager(),
                new InjectionConstructor(Messenger, logger, _graph, _container.Resolve<IProductApplicationService>(), ChangeTracking, null));
            _navigation = (NavigationManager)_container.Resolve<INavigationManager>();
        }

        /// <summary>
        /// Each property resolves again, but the registrations are singletons, so it always returns
        /// the same instance.
        /// </summary>
        private IMessenger Messenger => _container.Resolve<IMessenger>();
        private IChangeTrackingService ChangeTracking => _container.Resolve<IChangeTrackingService>();
        private IStateMachineClientApplication App => _container.Resolve<IStateMachineClientApplication>();
        private IStateMachineClientBusiness Business => _container.Resolve<IStateMachineClientBusiness>();
        /// <summary>
        /// Throws KeyNotFoundException when the tree was never announced, and the cast requires the
        /// announced view model to be the project tree.
        /// </summary>
        private SolutionNavigationProjectViewModel Tree => (SolutionNavigationProjectViewModel)_announced["SolutionNavigationViewModel"];
        /// <summary>
        /// Flattens each root's subtree, so Item finds an entry at any depth; Single requires its
        /// name to be unique.
        /// </summary>
        private IEnumerable<NavigationItemViewModel> Items => Tree.NavigationItemViewModels.SelectMany(item => item.GetAsFlatList());
        private NavigationItemViewModel Item(string name) => Items.Single(item => item.Name == name);

        /// <summary>
        /// The logger is disposed before the folder is deleted, since its files live in that
        /// folder.
        /// </summary>
        public void Dispose()
        {
            ((Logger)_container.Resolve<ILogger>()).Dispose();
            Directory.Delete(_logFolder, true);
        }

        /// <summary>The program loaded, the project view on the device properties, the solution created.</summary>
        private void Start()
        {
            // The messages go in this order: modules loaded, application loaded, then a project
            // module. Process without a message starts the business machine.
            App.Process(new ApplicationModulesLoadedTechMessage(this));
            App.Process(new ApplicationLoadedTechMessage(this));
            App.Process(new ProjectModuleSelectedTechMessage(this, "ProjectDeviceProperties"));
            Business.Process();
        }

        /// <summary>
        /// The change runs inside a transaction, and the tree's rebuild is asserted only after
        /// Commit returns.
        /// </summary>
        private void Change(Action change)
        {
            ChangeTracking.Manager.Transaction.Begin("Test");
            change();
            ChangeTracking.Manager.Transaction.Commit();
        }

        [Fact]
        public void GoingToADeviceInTheSolution_AndThenToAModule()
        {
            // After Start, the module navigation, the solution tree and the portal view have all
            // been announced.
            Start();
            Assert.Equal(new[] { "ModuleNavigationViewModel", "SolutionNavigationViewModel", "PortalView" }, _announced.Keys);
            var solution = Assert.IsType<SolutionViewModel>(Assert.Single(Tree.NavigationItemViewModels));
            Assert.Equal(new[] { "Line 1", "Line 2" }, solution.Children.Select(item => item.Name));
            Assert.Equal(new[] { "IO", "PLC" }, solution.Children[0].Children.Select(item => item.Name).OrderBy(name => name));

            // Selecting a tree item moves the business machine to DevicesSelectedState for that
            // device and marks only that item.
            Tree.ItemSelectedCommand.Execute(Item("PLC"));
            Assert.Same(_plc, Business.GetCurrentState<DevicesSelectedState>().Device);
            Assert.Equal(new[] { "PLC" }, Tree.SelectedItems.Select(item => item.Name));

            // A go-to message switches the project module and returns the business machine to
            // waiting for input. The tree marks the network configurator, and the module that was
            // left gets an unselect message.
            Messenger.Publish(new GotoApplicationModuleMessage(this, "LogicalNetworkConfigurator"));
            Assert.Equal("LogicalNetworkConfigurator", App.GetCurrentState<ModuleInProjectSelectedState>().AppModule);
            Assert.IsType<BusinessWaitingForInputState>(Business.GetCurrentState());
            Assert.True(Tree.IsNetworkConfiguratorSelected);
            Assert.Equal("ProjectDeviceProperties", _messages.OfType<AppModuleUnselectedTechMessage>().Last().AppModule);

            // A module the navigation does not lead to is not gone to.
            Messenger.Publish(new GotoApplicationModuleMessage(this, "OrderList"));
            Assert.Equal("LogicalNetworkConfigurator", App.GetCurrentState<ModuleInProjectSelectedState>().AppModule);
        }

        [Fact]
        public void MultiSelection_TogglesItemsOfOneKind_KeepsTheLast_AndAnotherKindReplacesIt()
        {
            // The multi-selection adds IO to PLC; the devices are sorted because their order is
            // not guaranteed.
            Start();
            Tree.ItemSelectedCommand.Execute(Item("PLC"));
            Tree.MultiItemSelectedCommand.Execute(Item("IO"));
            Assert.Equal(new[] { _io, _plc }, Business.GetCurrentState<DevicesSelectedState>().Devices.OrderBy(d => d.Name));

            // Toggling PLC off leaves IO, and toggling IO off would leave nothing, so IO stays
            // selected.
            Tree.MultiItemSelectedCommand.Execute(Item("PLC"));
            Tree.MultiItemSelectedCommand.Execute(Item("IO"));
            Assert.Equal(new[] { _io }, Business.GetCurrentState<DevicesSelectedState>().Devices);
            Assert.True(Item("IO").IsSelected);

            // A project is of another kind than the selected devices, so it replaces the selection
            // instead of joining it.
            Tree.MultiItemSelectedCommand.Execute(Item("Line 2"));
            Assert.Equal("Line 2", Business.GetCurrentState<ProjectsSelectedState>().Project.Name);
            Assert.Equal(new[] { "Line 2" }, Tree.SelectedItems.Select(item => item.Name));

            // A device selected elsewhere is shown as selected in the tree.
            Business.Process(new DevicesSelectedMessage(this, _plc));
            Assert.True(Item("PLC").IsSelected);
        }

        [Fact]
        public void The24VoltButton_OpensItsConfiguratorInTheProject_WithTheTreeSelectionCleared()
        {
            Start();
            // A device is selected first, so the clearing of the tree selection can be seen.
            Tree.ItemSelectedCommand.Execute(Item("PLC"));

            // CanExecute is reached through ICommand with a null parameter.
            Assert.True(((ICommand)Tree.ShowDc24VoltConfiguratorCommand).CanExecute(null));
            Tree.ShowDc24VoltConfiguratorCommand.Execute();
            Assert.Equal("Dc24VoltConfigurator", App.GetCurrentState<ModuleInProjectSelectedState>().AppModule);
            Assert.Empty(Tree.SelectedItems);
        }

        [Fact]
        public void TheNetworksButton_OpensTheLogicalNetworkConfigurator()
        {
            Start();

            // The button is executable right after Start, with nothing selected in the tree.
            Assert.True(((ICommand)Tree.ShowNetworkConfiguratorCommand).CanExecute(null));
            Tree.ShowNetworkConfiguratorCommand.Execute();
            Assert.Equal("LogicalNetworkConfigurator", App.GetCurrentState<ModuleInProjectSelectedState>().AppModule);
        }

        [Fact]
        public void ChangesInTheSolution_RebuildTheTree_SelectingANewDevice_OrTheProjectOfADeletedOne()
        {
            Start();
            // As the solution component (017) joins the graph to the change tracking.
            ((SolutionGraph)_graph).RaiseAggregatesObjectChanged = true;
            ChangeTracking.Manager.RegisterSubject(_graph);
            // The old IO item is kept so the next assertion can show that a change builds new item
            // instances.
            Tree.ItemSelectedCommand.Execute(Item("IO"));
            var io = Item("IO");

            // Creating a device rebuilds the tree and makes the new device the selection.
            Change(() => _graph.CreateDevice(_line1, "HMI", "S7_1500"));
            Assert.NotSame(io, Item("IO"));
            Assert.Equal("HMI", Business.GetCurrentState<DevicesSelectedState>().Device.Name);
            Assert.Equal(new[] { "HMI" }, Tree.SelectedItems.Select(item => item.Name));

            // A rename reaches the tree only through the committed change.
            Change(() => _plc.Name = "CPU");
            Assert.Contains(Items, item => item.Name == "CPU");

            Change(() => _graph.Remove(Business.GetSelectedDevice()));
            Assert.DoesNotContain(Items, item => item.Name == "HMI");
            Assert.Same(_line1, Business.GetCurrentState<ProjectsSelectedState>().Project);
        }

        [Fact]
        public void SwitchingTheView_GoesFromProjectToPortalAndBack()
        {
            Start();
            // The first switch goes to the portal and publishes a portal activation.
            Tree.SwitchViewCommand.Execute();
            Assert.IsType<PortalViewActivatedTechMessage>(_messages.Last());
            Assert.True(_navigation.IsPortalActive());

            // Before switching back, the application machine is given a portal module, and the
            // next switch then activates the project view.
            App.Process(new PortalModuleSelectedTechMessage(this, "PortalStartModule"));
            Tree.SwitchViewCommand.Execute();
            Assert.IsType<ProjectViewActivatedTechMessage>(_messages.Last());
            Assert.False(_navigation.IsPortalActive());
        }

        [Fact]
        public void Modules_AreRegisteredOnceUnderTheirName_AndFoundByThatNameOnly()
        {
            // The tree is used only as some view model to register, under a name the manager does
            // not hold yet.
            var tree = (Windows.Prism.ViewModelBase)Tree;
            _navigation.RegisterModule("SolutionNavigation", tree);
            Assert.Same(tree, _navigation.GetViewModelForModule("SolutionNavigation"));
            // Lookup is case-sensitive: the lower-case name finds nothing and returns null.
            Assert.Null(_navigation.GetViewModelForModule("solutionnavigation"));
            Assert.Equal("SolutionNavigation", _navigation.GetModuleName(tree));
            Assert.Equal(new[] { "SolutionNavigation" }, _navigation.GetModuleNames());

            // A second registration under the same name raises ArgumentException. An empty name
            // raises ArgumentNullException, as does a null view model or a null lookup name.
            Assert.Throws<ArgumentException>(() => _navigation.RegisterModule("SolutionNavigation", tree));
            Assert.Throws<ArgumentNullException>(() => _navigation.RegisterModule("", tree));
            Assert.Throws<ArgumentNullException>(() => _navigation.RegisterModule("Other", null));
            Assert.Throws<ArgumentNullException>(() => _navigation.GetViewModelForModule(null));
        }
    }
}
