using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.Web;
using Cyravex.Base.Prism.SelectionTool.Messages;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Base.Windows.Prism;
using Cyravex.Base.Windows.Prism.Messages;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ComponentModel;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.SelectionTool.Platform.Siemens.Update;
using Cyravex.SelectionTool.Program.Navigation.ModuleNavigation.ViewModel;
using Cyravex.SelectionTool.Program.Navigation.PortalView.ViewModels;
using Cyravex.SelectionTool.Program.Navigation.PortalView.ViewModels.Details;
using Cyravex.Tests.Shared;
using Microsoft.Practices.Unity;
using Xunit;

namespace Cyravex.SelectionTool.Program.Navigation.Tests
{
    /// <summary>
    /// The portal in the program's container (tests/Shared/ProgramContainer.cs). The navigation manager gets no
    /// app component (024's AppComponent holds WPF services), as in NavigationTests, and the update service that
    /// the portal follows no statistics service (its StatisticsService reads WPF's SystemParameters).
    /// </summary>
    public class PortalTests
    {
        private readonly UnityContainer _container = ProgramContainer.Create(typeof(PortalTests).Assembly);
        private readonly Dictionary<string, object> _announced = new Dictionary<string, object>();

        public PortalTests()
        {
            _container.RegisterType<INavigationManager, NavigationManager>(new ContainerControlledLifetimeManager(),
                new InjectionConstructor(Get<IMessenger>(), Get<ILogger>(), Get<ISolutionGraph>(), Get<IProductApplicationService>(), Get<IChangeTrackingService>(), null));
            _container.RegisterType<IUpdateService, UpdateService>(new ContainerControlledLifetimeManager(),
                new InjectionConstructor(Get<ILogger>(), Get<IConnectionService>(), null));
            Get<IMessenger>().Subscribe<NavigationTechMessage>(m => _announced[m.NavigationType] = m.ViewModel);
        }

        private T Get<T>() => _container.Resolve<T>();

        /// <summary>
        /// The portal's configurations (ConfigurationsView): the selected device's modules as GetModules gives them
        /// (each registered under its name, as the program's modules register theirs), on the module the project
        /// view showed.
        /// </summary>
        [Fact]
        public void ThePortal_ShowsTheSelectedDevicesModules_AsItsConfigurations()
        {
            var graph = Get<ISolutionGraph>();
            var project = graph.CreateProject(graph.CreateSolution("Plant"), "Line 1");
            var plc = graph.CreateDevice(project, "PLC", "S7_1500");
            var navigation = Get<INavigationManager>();
            var modules = Get<IProductApplicationService>().GetModules(plc, graph).ToList();
            foreach (var module in modules)
            {
                navigation.RegisterModule(module, new ModuleViewModelBase(module));
            }
            var app = Get<IStateMachineClientApplication>();
            app.Process(new ApplicationModulesLoadedTechMessage(this));
            app.Process(new ApplicationLoadedTechMessage(this));
            Get<IStateMachineClientBusiness>().Process();
            Get<IStateMachineClientBusiness>().Process(new DevicesSelectedMessage(this, plc));
            app.Process(new ProjectModuleSelectedTechMessage(this, "Limits"));

            // What the portal's activation processes after its mall login refreshes (whose statistics service
            // holds WPF types): the portal module of the project view's module.
            app.Process(new PortalModuleSelectedTechMessage(this, "Limits"));
            var portal = (MasterViewModel)_announced["PortalView"];
            var configurations = Assert.IsType<ConfigurationsViewModel>(portal.CurrentAppModule);
            Assert.Equal(modules, configurations.Configurators.Select(module => module.ModuleNameId));
            Assert.Equal("Limits", configurations.SelectedConfigurator.ModuleNameId);
            Assert.True(configurations.IsEnabled && configurations.IsSelected);
        }

        /// <summary>
        /// A module selected elsewhere (here before the project view's module list has sent a selection of its own)
        /// becomes the selected module of the project view's module navigation.
        /// </summary>
        [Fact]
        public void AModuleSelectedElsewhere_IsSelectedInTheProjectView()
        {
            var limits = new ModuleViewModelBase("Limits");
            Get<INavigationManager>().RegisterModule("Limits", limits);
            var app = Get<IStateMachineClientApplication>();
            app.Process(new ApplicationModulesLoadedTechMessage(this));
            app.Process(new ApplicationLoadedTechMessage(this));

            app.Process(new ProjectModuleSelectedTechMessage(this, "Limits"));
            Assert.Same(limits, ((ModuleNavigationProjectViewModel)_announced["ModuleNavigationViewModel"]).SelectedModule);
        }
    }
}
