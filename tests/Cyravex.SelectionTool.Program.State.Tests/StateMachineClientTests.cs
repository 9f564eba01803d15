/*
 * Resolves the application state machine from a Unity container that holds the business machine,
 * messenger, graph and logger as singletons. Each test drives the machines with direct Process
 * calls or published messages and then reads their current states and the logger's entries.
 * ToPortal moves the application machine out of loading into a portal module. Each instance logs
 * into its own temporary folder, which Dispose deletes after closing the logger.
 */
using System;
using System.IO;
using System.Linq;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Base.Windows.Prism.Services;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.States;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.Reflection;
using Cyravex.SelectionTool.Program.State.App;
using Cyravex.SelectionTool.Program.State.Business;
using Cyravex.ServiceLocation;
using Cyravex.State;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using Xunit;

namespace Cyravex.SelectionTool.Program.State.Tests
{
    /// <summary>
    /// Both state machines resolved from the container as the program wires them.
    /// </summary>
    public class StateMachineClientTests : IDisposable
    {
        /// <summary>
        /// A fresh folder for each test instance, so a log assertion sees only its own entries.
        /// </summary>
        private readonly string _logFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()) + "/";
        private readonly UnityContainer _container = new UnityContainer();
        private readonly StateMachineClientApplication _app;

        public StateMachineClientTests()
        {
            // The folder exists before the logger is registered and resolved.
            Directory.CreateDirectory(_logFolder);
            if (AssemblyHelper.MainAssembly == null)
                AssemblyHelper.MainAssembly = typeof(StateMachineClientTests).Assembly;
            _container.RegisterType<ILogger, Logger>(new ContainerControlledLifetimeManager(), new InjectionConstructor(null, _logFolder, "1"));
            _container.RegisterType<ISolutionGraph, SolutionGraph>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IEventAggregator, EventAggregator>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IMessenger, MessengerService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IStateMachineClientBusiness, StateMachineClientBusiness>(new ContainerControlledLifetimeManager());
            var locator = new ServiceLocatorService(_container);
            ServiceLocator.SetAction(() => locator);
            // The concrete type is not registered, so Unity builds it with its dependencies; the
            // instance is kept because resolving it again would build another one.
            _app = _container.Resolve<StateMachineClientApplication>();
        }

        /// <summary>
        /// The business machine is a singleton, cast to its concrete type to reach its state
        /// queries.
        /// </summary>
        private StateMachineClientBusiness Business => (StateMachineClientBusiness)_container.Resolve<IStateMachineClientBusiness>();

        private Logger Log => (Logger)_container.Resolve<ILogger>();

        public void Dispose()
        {
            Log.Dispose();
            Directory.Delete(_logFolder, true);
        }

        private void ToPortal()
        {
            _app.Process(new ApplicationModulesLoadedTechMessage(this));
            _app.Process(new ApplicationLoadedTechMessage(this));
            _app.Process(new PortalModuleSelectedTechMessage(this, "Portal"));
        }

        [Fact]
        public void Application_LoadsSwitchesToProjectViewAndCloses()
        {
            // Before any message, the machine is in ApplicationLoadingState.
            Assert.IsType<ApplicationLoadingState>(_app.GetCurrentState());
            ToPortal();
            Assert.Equal("Portal", _app.GetCurrentState<ModuleInPortalSelectedState>().AppModule);

            // The solution component starts the business machine when a solution opens.
            var project = new Project("P1");
            // Process without a message starts the business machine; a device family with a
            // project then selects that project.
            Business.Process();
            Business.Process(new DeviceFamilySelectedMessage(this, new DeviceFamily("S7-1500"), project));
            // Switching to a project module moves the application machine into the project view,
            // and the business machine then holds the selected project.
            _app.Process(new ProjectModuleSelectedTechMessage(this, "Projects"));

            Assert.IsType<ModuleInProjectSelectedState>(_app.GetCurrentState());
            Assert.Same(project, Business.GetCurrentState<ProjectsSelectedState>().Project);
            Assert.Same(project, Business.GetSelectedProject());
            // The log text names the machine, the new state and the module.
            Assert.Contains(Log.Logs, l => l.LogText.Contains("StateChanged (Application) to ModuleInProjectSelectedState: Projects"));

            // Closing and then closed end in FinalState.
            _app.Process(new ApplicationClosingTechMessage(this, "Projects"));
            _app.Process(new ApplicationClosedTechMessage(this));
            Assert.IsType<FinalState>(_app.GetCurrentState());
        }

        [Fact]
        public void Application_FollowsMessengerAndRefusesTriggersOutsideItsTable()
        {
            // A close while loading has no transition: the state stays and the refusal is logged.
            _app.Process(new ApplicationClosingTechMessage(this, null));
            // The application machine stays in loading, and the refused close is logged as an
            // error.
            Assert.IsType<ApplicationLoadingState>(_app.GetCurrentState());
            Assert.Contains(Log.Logs, l => l.LogType == "Error");

            // A file open is ignored outside the portal and reselects the projects portal inside it.
            var messenger = _container.Resolve<IMessenger>();
            // This file open comes while still loading, so the state does not change.
            messenger.Publish(new FileOpenTechMessage(this));
            Assert.IsType<ApplicationLoadingState>(_app.GetCurrentState());
            ToPortal();
            messenger.Publish(new FileOpenTechMessage(this));
            Assert.Equal("Projects", _app.GetCurrentState<ModuleInPortalSelectedState>().AppModule);

            // A published solution close returns the application machine to waiting for input, and
            // a close on error from there leaves it unchanged.
            messenger.Publish(new SolutionClosedMessage(this));
            Assert.IsType<ApplicationWaitingForInputState>(_app.GetCurrentState());
            _app.Process(new ApplicationClosingOnErrorTechMessage(this, null));
            Assert.IsType<ApplicationWaitingForInputState>(_app.GetCurrentState());

            // Without a business selection that leads to a project, the business machine stays.
            _app.Process(new PortalModuleSelectedTechMessage(this, "Portal"));
            // The business machine was never started in this test, so after the switch it has no
            // current state.
            _app.Process(new ProjectModuleSelectedTechMessage(this, "Projects"));
            Assert.IsType<ModuleInProjectSelectedState>(_app.GetCurrentState());
            Assert.Null(Business.GetCurrentState());
        }

        [Fact]
        public void Business_ClosesFromEveryStateAndMapsNoSelectionThere()
        {
            var business = Business;
            // The machine is started, then a project is selected, so no device or slot is
            // selected.
            business.Process();
            business.Process(new ProjectsSelectedMessage(this, new Project("P1")));
            Assert.Null(business.GetSelectedDevice());
            Assert.Null(business.GetSelectedSlot());

            // ExistsTransition reads the transition table: from waiting for input a close is
            // possible, but from SolutionCreatedState it is not.
            var states = business.GetState<BusinessWaitingForInputState>();
            var closed = business.GetState<SolutionClosedState>();
            Assert.True(business.ExistsTransition(states, closed));
            Assert.False(business.ExistsTransition(business.GetState<SolutionCreatedState>(), closed));

            // The close ends in SolutionClosedState, where no project is selected any more.
            business.Process(new SolutionClosedMessage(this));
            Assert.Same(closed, business.GetCurrentState());
            Assert.Null(business.GetSelectedProject());
            Assert.Contains(Log.Logs, l => l.LogText.Contains("StateChanged (Business) to SolutionClosedState"));
        }
    }
}
