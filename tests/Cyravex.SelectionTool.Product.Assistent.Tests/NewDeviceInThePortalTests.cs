using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ValueObjects;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.Web;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.States;
using Cyravex.ComponentModel;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.SelectionTool.Platform.Siemens.Update;
using Cyravex.SelectionTool.Program.Navigation;
using Cyravex.Talnedor.Product.NewDevice;
using Microsoft.Practices.Unity;
using Xunit;
using DevicePropertiesViewModel = Cyravex.SelectionTool.Product.Modules.ProjectDeviceProperies.ViewModels.MasterViewModel;
using NewDeviceViewModel = Cyravex.Talnedor.Product.NewDevice.ViewModels.MasterViewModel;

namespace Cyravex.SelectionTool.Product.Assistent.Tests
{
    /// <summary>
    /// A device family chosen in 060's New Device catalogue in the portal: the switch to the project view
    /// selects the device properties and so unselects New Device, whose module resets it. As they hold WPF
    /// types (besides those of <see cref="DeviceFamilyTests"/>), New Device's module stands as its constructor
    /// leaves it at 021's popup service (which only its dialog uses), and of the device properties only the view
    /// model is registered, as its module registers it (the module's refresh builds a WPF presenter).
    /// </summary>
    public class NewDeviceInThePortalTests
    {
        public NewDeviceInThePortalTests()
        {
            // One navigation manager hears the switch: the one DeviceFamilyTests built, when it ran first (it stays
            // subscribed), else one built as it builds it.
            if (Env.Container.Registrations.Single(r => r.RegisteredType == typeof(INavigationManager)).LifetimeManager.GetValue() == null)
            {
                Env.Container.RegisterType<INavigationManager, NavigationManager>(new ContainerControlledLifetimeManager(), new InjectionConstructor(
                    Env.Get<IMessenger>(), Env.Get<ILogger>(), Env.Get<ISolutionGraph>(), Env.Get<IProductApplicationService>(), Env.Get<IChangeTrackingService>(), null));
                Env.Container.RegisterType<IUpdateService, UpdateService>(new ContainerControlledLifetimeManager(),
                    new InjectionConstructor(Env.Get<ILogger>(), Env.Get<IConnectionService>(), null));
            }
        }

        [Fact]
        public void AFamilyFinishingTheCatalogueInThePortal_IsSelectedForTheProjectTakenBeforeTheSwitchToTheProjectView()
        {
            var navigation = Env.Get<INavigationManager>();
            navigation.RegisterModule("ProjectDeviceProperties", new DevicePropertiesViewModel());
            var module = (NewDeviceModule)FormatterServices.GetUninitializedObject(typeof(NewDeviceModule));
            try
            {
                typeof(NewDeviceModule).GetConstructor(Type.EmptyTypes).Invoke(module, null);
            }
            catch (TargetInvocationException)
            {
            }
            module.Initialize();
            var app = Env.Get<IStateMachineClientApplication>();
            var business = Env.Get<IStateMachineClientBusiness>();
            var project = Env.NewProject("Line 2");
            app.Process(new ApplicationModulesLoadedTechMessage(this));
            app.Process(new ApplicationLoadedTechMessage(this));
            business.Process();
            business.Process(new ProjectsSelectedMessage(this, project));
            app.Process(new PortalModuleSelectedTechMessage(this, NewDeviceViewModel.ApplikationModuleName));

            var result = new CatalogResult();
            typeof(CatalogResult).GetProperty(nameof(CatalogResult.FinalCatalogItem)).SetValue(result, new CatalogItem("Controller", "Controller", null, CatalogItem.CatalogItemTypes.DeviceFamily));
            var newDevice = navigation.GetViewModelForModule(NewDeviceViewModel.ApplikationModuleName);
            typeof(NewDeviceViewModel).GetMethod("OnCatalogFinished", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(newDevice, new object[] { result });

            Assert.False(navigation.IsPortalActive());
            Assert.Same(project, business.GetCurrentState<DeviceFamilySelectedState>().Project);
        }
    }
}
