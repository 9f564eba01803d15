/*
 * Runs the menu and tool bar commands against real state machines and a SolutionGraph. A fresh
 * Unity container is built per test and the ServiceLocator points at it, so commands created with
 * new find the same instances the test holds. The constructor moves the application machine
 * through modules-loaded and application-loaded, the state every test starts from. Dispose closes
 * the logger before deleting its folder. Each test casts the resulting state to read which module,
 * view and additional information a command requested.
 */
using System;
using System.IO;
using Cyravex.Base.Prism.SelectionTool.Commands.Applications;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Base.Windows.Prism.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.Reflection;
using Cyravex.SelectionTool.Program.State.App;
using Cyravex.SelectionTool.Program.State.Business;
using Cyravex.ServiceLocation;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using Xunit;

namespace Cyravex.SelectionTool.Program.MainMenuBar.Tests
{
    /// <summary>
    /// The 003 commands the menu and tool bar view models bind, with the program's state machines
    /// and solution graph.
    /// </summary>
    public class MenuCommandTests : IDisposable
    {
        /// <summary>
        /// Unique per test instance, so no two runs write into the same log folder.
        /// </summary>
        private readonly string _logFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()) + "/";
        private readonly UnityContainer _container = new UnityContainer();
        private readonly IStateMachineClientApplication _app;
        private readonly ISolutionGraph _graph;

        public MenuCommandTests()
        {
            Directory.CreateDirectory(_logFolder);
            if (AssemblyHelper.MainAssembly == null)
                AssemblyHelper.MainAssembly = typeof(MenuCommandTests).Assembly;
            _container.RegisterType<ILogger, Logger>(new ContainerControlledLifetimeManager(), new InjectionConstructor(null, _logFolder, "1"));
            _container.RegisterType<ISolutionGraph, SolutionGraph>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IEventAggregator, EventAggregator>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IMessenger, MessengerService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IStateMachineClientBusiness, StateMachineClientBusiness>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IStateMachineClientApplication, StateMachineClientApplication>(new ContainerControlledLifetimeManager());
            var locator = new ServiceLocatorService(_container);
            ServiceLocator.SetAction(() => locator);
            _app = _container.Resolve<IStateMachineClientApplication>();
            _graph = _container.Resolve<ISolutionGraph>();
            // Modules-loaded followed by application-loaded brings the machine to
            // ApplicationLoadedState, which the migrate test sees when no module is open.
            _app.Process(new ApplicationModulesLoadedTechMessage(this));
            _app.Process(new ApplicationLoadedTechMessage(this));
        }

        public void Dispose()
        {
            ((Logger)_container.Resolve<ILogger>()).Dispose();
            Directory.Delete(_logFolder, true);
        }

        [Fact]
        public void SearchInput_OpensTheProductSearchWithTheText()
        {
            _app.Process(new PortalModuleSelectedTechMessage(this, "Projects"));
            new ShowGlobalSearchCommand { PreSearchInput = "6ES7" }.Execute();
            // With a portal module open, the search replaces it: the state becomes
            // ModuleInPortalSelectedState for ProductSearch and carries the typed text.
            var portal = (ModuleInPortalSelectedState)_app.GetCurrentState();
            Assert.Equal("ProductSearch", portal.AppModule);
            Assert.Equal("6ES7", portal.AdditionalInformation);

            // Over a project module the search opens as a dialog that returns to it.
            _app.Process(new ProjectModuleSelectedTechMessage(this, "Configurator"));
            new ShowGlobalSearchCommand { PreSearchInput = "ET 200" }.Execute();
            var dialog = (ModuleInDialogSelectedState)_app.GetCurrentState();
            Assert.Equal("ProductSearch", dialog.AppModule);
            // The dialog state keeps Configurator as the background module with view "Project",
            // which is the place the dialog returns to.
            Assert.Equal("Configurator", dialog.BackgroundAppModule);
            Assert.Equal("Project", dialog.View);
            Assert.Equal("ET 200", dialog.AdditionalInformation);
        }

        [Fact]
        public void MigrateCommands_FollowTheDevicesAndOpenTheWizardOnlyFromAModule()
        {
            var project = _graph.CreateProject(_graph.CreateSolution("S"), "P");
            var newDevice = _graph.CreateDevice(project, "PLC_1", "S7_1500");
            // With only the S7_1500 device, nothing can be migrated, so the command is disabled
            // both without a target and for the project.
            Assert.False(new ShowMigrationWizardCommand().CanExecute(null));
            Assert.False(new ShowMigrationWizardCommand { Identifiable = project }.CanExecute(null));

            var oldDevice = _graph.CreateDevice(project, "PLC_2", "S7_300");
            // Adding an S7_300 device enables the command for the project and for that device,
            // while the S7_1500 device and the solution stay disabled.
            Assert.True(new ShowMigrationWizardCommand { Identifiable = project }.CanExecute(null));
            Assert.True(new ShowMigrationWizardCommand { Identifiable = oldDevice }.CanExecute(null));
            Assert.False(new ShowMigrationWizardCommand { Identifiable = newDevice }.CanExecute(null));
            Assert.False(new ShowMigrationWizardCommand { Identifiable = _graph.GetSolution() }.CanExecute(null));

            // Loaded but in no module, nothing opens; in the project the wizard gets the old devices.
            new ShowMigrationWizardCommand().Execute(null);
            // Executing while no module is selected leaves the state unchanged.
            Assert.IsType<ApplicationLoadedState>(_app.GetCurrentState());
            _app.Process(new ProjectModuleSelectedTechMessage(this, "Configurator"));
            new ShowMigrationWizardCommand().Execute(null);
            var dialog = (ModuleInDialogSelectedState)_app.GetCurrentState();
            Assert.Equal("MigrationWizard", dialog.AppModule);
            // The wizard receives exactly the devices that can be migrated, here only PLC_2.
            Assert.Equal(new[] { oldDevice }, dialog.AdditionalInformation);
        }
    }
}
