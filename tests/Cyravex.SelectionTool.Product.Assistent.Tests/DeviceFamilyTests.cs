/*
 * Walks a device family from the New Device catalogue into the assistant, using the Env
 * container's services. The constructor registers the navigation manager and the update service as
 * singletons with explicit arguments. The test subscribes to navigation messages, initializes
 * AssistentModule, and drives the application and business state machines to a selected project
 * with the New Device module open. It then calls the view model's non-public OnCatalogFinished
 * through reflection, passing a CatalogResult that holds a device family item. Finally it checks
 * the business state, the application state, the assistant view model the navigation manager
 * holds, and the module navigation captured from the messages.
 */
using System.Collections.Generic;
using System.Reflection;
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.Messages;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Base.Web;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.States;
using Cyravex.ComponentModel;
using Cyravex.Windows.Prism;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.SelectionTool.Platform.Siemens.Update;
using Cyravex.SelectionTool.Product.Assistent.ViewModel;
using Cyravex.SelectionTool.Product.Assistent.ViewModel.Assistent;
using Cyravex.SelectionTool.Program.Navigation;
using Cyravex.Text;
using Microsoft.Practices.Unity;
using Xunit;
using NewDeviceViewModel = Cyravex.Talnedor.Product.NewDevice.ViewModels.MasterViewModel;

namespace Cyravex.SelectionTool.Product.Assistent.Tests
{
    /// <summary>
    /// A device family chosen in 060's New Device catalogue opens its assistant. Not built here, as they hold WPF
    /// types: the catalogue's presenter (the step test hands its result to the New Device module as its
    /// CatalogFinished event does), the navigation manager's app component, the update service's statistics
    /// service, and the assistant's dialog and statistics services.
    /// </summary>
    public class DeviceFamilyTests
    {
        public DeviceFamilyTests()
        {
            // Every argument except the last is resolved from Env at this point, so the manager is
            // built over the same singletons the test later uses; the last argument is null.
            Env.Container.RegisterType<INavigationManager, NavigationManager>(new ContainerControlledLifetimeManager(), new InjectionConstructor(
                Env.Get<IMessenger>(), Env.Get<ILogger>(), Env.Get<ISolutionGraph>(), Env.Get<IProductApplicationService>(), Env.Get<IChangeTrackingService>(), null));
            Env.Container.RegisterType<IUpdateService, UpdateService>(new ContainerControlledLifetimeManager(),
                new InjectionConstructor(Env.Get<ILogger>(), Env.Get<IConnectionService>(), null));
        }

        [Fact]
        public void AFamilyFinishingTheNewDeviceCatalogue_IsSelectedForTheTargetProject_AndItsAssistantOpens()
        {
            object moduleNavigation = null;
            // Keeps the view model of the latest message whose NavigationType is
            // "ModuleNavigationViewModel", and leaves the capture unchanged for any other message.
            Env.Get<IMessenger>().Subscribe<NavigationTechMessage>(m => moduleNavigation = m.NavigationType == "ModuleNavigationViewModel" ? m.ViewModel : moduleNavigation);
            var navigation = Env.Get<INavigationManager>();
            // Built with two null services; Initialize runs before any of the state messages below
            // is processed.
            new AssistentModule(navigation, Env.Get<IMessenger>(), Env.Get<IStateMachineClientApplication>(), Env.Get<IStateMachineClientBusiness>(), Env.Get<ILogger>(),
                Env.Get<IProductService>(), null, null, Env.Get<IDecisionGraphEvaluationService>(), Env.Get<ITextProvider<string>>()).Initialize();
            var app = Env.Get<IStateMachineClientApplication>();
            var business = Env.Get<IStateMachineClientBusiness>();
            var project = Env.NewProject("Line 1");
            // The application loads first. The business machine then runs a bare Process and
            // selects the project, and only after that is the New Device module chosen, so the
            // catalogue result below meets a selected project.
            app.Process(new ApplicationModulesLoadedTechMessage(this));
            app.Process(new ApplicationLoadedTechMessage(this));
            business.Process();
            business.Process(new ProjectsSelectedMessage(this, project));
            app.Process(new ProjectModuleSelectedTechMessage(this, NewDeviceViewModel.ApplikationModuleName));
            var newDevice = new NewDeviceViewModel();
            newDevice.Refresh();

            var result = new CatalogResult();
            // The final catalogue item is set through reflection, as a device family named
            // "Controller".
            typeof(CatalogResult).GetProperty(nameof(CatalogResult.FinalCatalogItem)).SetValue(result, new CatalogItem("Controller", "Controller", null, CatalogItem.CatalogItemTypes.DeviceFamily));
            typeof(NewDeviceViewModel).GetMethod("OnCatalogFinished", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(newDevice, new object[] { result });

            // The business state machine now holds the family together with the project selected
            // above.
            var selection = business.GetCurrentState<DeviceFamilySelectedState>();
            Assert.Equal("Controller", selection.DeviceFamily.Name);
            Assert.Same(project, selection.Project);
            Assert.Equal(AssistentMasterViewModel.ApplikationModuleName, app.GetCurrentState<ModuleInProjectSelectedState>().AppModule);
            // The navigation manager hands out the assistant's view model by module name; the cast
            // requires it to be an AssistentMasterViewModel.
            var assistent = (AssistentMasterViewModel)navigation.GetViewModelForModule(AssistentMasterViewModel.ApplikationModuleName);
            Assert.Equal("Controller", assistent.SelectedDeviceFamily.Name);
            Assert.IsType<AssistentViewModel>(assistent.CurrentAssistentViewModel);
            // The project view's module navigation offers the assistant as its one module.
            Assert.Equal(new object[] { assistent }, (IEnumerable<ViewModelBase>)moduleNavigation.GetType().GetProperty("ModuleItems").GetValue(moduleNavigation));
        }
    }
}
