using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Input;
using Cyravex.Base.Locale;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.Services;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ComponentModel;
using Cyravex.Logging;
using Cyravex.SelectionTool.MainUIModule;
using Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation;
using Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.DeviceBuilder;
using Cyravex.SelectionTool.Product.PlantConfigurator.ViewModels;
using Cyravex.SelectionTool.Program.App;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Tests.Shared;
using Microsoft.Practices.Unity;
using Xunit;
namespace Cyravex.SelectionTool.Product.PlantConfigurator.Tests
{
    /// <summary>
    /// The plant configurator on the shipped data, in the program's container: offered for a plant
    /// configuration, its core (built as the module's main view model builds it for the selected device,
    /// without the WPF popups) takes an S7-1500 with its CPU and 32 digital inputs on the central rack and
    /// keeps its default ET 200SP periphery inside and ET 200AL periphery outside (its default power supply
    /// product line is offered, the automatic power supply is switched off); the result page, once selected,
    /// calculates and offers its devices: the S7-1500 with its rack, the chosen CPU and two 16-channel input
    /// modules (the ET 200MP interface module it looks up for an expansion station is there), the ET 200SP
    /// station with its mounting rail and interface module and the ET 200AL station with its interface module.
    /// With the automatic power supply (the default) the plant calculates too, and inputs beyond the central
    /// rack go on an ET 200MP station. The CPU page's technical compare offers the available CPUs, and the one
    /// chosen there (the compare popup's answer) becomes the CPU.
    /// </summary>
    public class PlantDataTests
    {
        [Fact]
        public void APlantConfiguration_IsOfferedTheConfigurator_AndTheChosenCpuAndInputModulesGoOnTheResultsS71500()
        {
            var container = ProgramContainer.Create(typeof(AppSettings).Assembly);
            FactoryPlugins.RegisterWithoutWpfServices(container);
            var core = CreateCore(container, out var wrapper);
            Assert.Contains("PlantConfigurator", container.Resolve<IProductApplicationService>().GetModules(wrapper.GlobalSolutionGraph.GetDevices().Single(), wrapper.GlobalSolutionGraph));
            var model = core.Model;
            UserSelectionStructureHelper.GetStringOnPage(model, "System", "Control").Value = "PlantConfigurator.System.S71500";
            Assert.Equal("PlantConfigurator.System.ET200SP", UserSelectionStructureHelper.GetStringOnPage(model, "System", "Periphery").Value);
            Assert.Equal("PlantConfigurator.System.ET200AL", UserSelectionStructureHelper.GetStringOnPage(model, "System", "PeripheryOutside").Value);
            // The automatic power supply finds its product line for the default one-phase input (its creation is
            // the next test's).
            Assert.Equal("ProductLine.Selection.SitopModular", UserSelectionStructureHelper.GetStringOnPage(model, "PowerSupply", "ProductLine").Value);
            UserSelectionStructureHelper.GetBoolOnPage(model, "PowerSupply", "AutoCreate").Value = false;
            var cpu = UserSelectionStructureHelper.GetStringOnPage(model, "CpuIm", "Cpu");
            Assert.Contains("6ES7511-1AK02-0AB0", cpu.AvailableValues);
            cpu.Value = "6ES7511-1AK02-0AB0";
            var row = AddDigitalInputs(core, 32);
            Assert.Equal("6ES7521-1BH00-0AB0", UserSelectionStructureHelper.GetChildString(model, row, "ModuleMlfb").Value);

            var page = Calculate(core, wrapper);
            Assert.True(((ICommand)page.CreateDevicesCommand).CanExecute(null));
            var result = page.Result;
            Assert.True(result.Successful, string.Join(", ", result.ErrorMessages));
            var controller = result.ResultGraph.GetDevices().Single(device1 => device1.DeviceTypeId == "S7_1500");
            Assert.Equal(new[] { "6ES7590-1AB60-0AA0", "6ES7511-1AK02-0AB0", "6ES7521-1BH00-0AB0", "6ES7521-1BH00-0AB0" },
                result.ResultGraph.GetArticles(controller).Select(article => article.Mlfb));
            var inside = result.ResultGraph.GetDevices().Single(device1 => device1.DeviceTypeId == "ET200_SP");
            Assert.Equal(new[] { "6ES5710-8MA11", "6ES7155-6AU01-0BN0" }, result.ResultGraph.GetArticles(inside).Select(article => article.Mlfb));
            var outside = result.ResultGraph.GetDevices().Single(device1 => device1.DeviceTypeId == "ET200_AL");
            Assert.Equal(new[] { "ET-200AL-Rack", "ET-200AL-Rack", "6ES7157-1AB00-0AB0" }, result.ResultGraph.GetArticles(outside).Select(article => article.Mlfb));

            // What the result page shows (ResultPageView): the calculated articles and the overview, and no error text.
            Assert.False(page.ShowErrorMessages);
            Assert.Equal(2, page.PreviewArticles.Single(article => article.Mlfb == "6ES7521-1BH00-0AB0").Count);
            Assert.Contains(((AdditionalResultPageViewModel)page.AdditionalResultPage).OverviewRows, row => row.Name == "PlantConfigurator.ModuleTypes.DigitalInput" && row.Target == 32 && row.Actual == 32);
        }

        /// <summary>
        /// The default settings (S7-1500 with its CPU, ET 200SP inside, ET 200AL outside, the automatic power
        /// supply) and 48 digital inputs, one 16-channel module more than the central rack's two module slots hold:
        /// the automatic power supply runs the rules engine on every device (the ET 200AL's article properties) and
        /// sizes a SITOP for each 24 V network from the consumers' currents; the third module goes on an ET 200MP
        /// station on the rail its device type has, behind its interface module.
        /// </summary>
        [Fact]
        public void WithTheDefaultSettings_ThePlantCalculatesItsPowerSupplies_AndInputsBeyondTheCentralRackGoOnAnEt200Mp()
        {
            var container = ProgramContainer.Create(typeof(AppSettings).Assembly);
            FactoryPlugins.RegisterWithoutWpfServices(container);
            RegisterAppComponentBeforeWpf(container);
            var core = CreateCore(container, out var wrapper);
            Assert.True(UserSelectionStructureHelper.GetBoolOnPage(core.Model, "PowerSupply", "AutoCreate").Value);
            AddDigitalInputs(core, 48);

            var result = Calculate(core, wrapper).Result;

            Assert.True(result.Successful, string.Join(", ", result.ErrorMessages));
            var devices = result.ResultGraph.GetDevices().ToList();
            Assert.Equal(new[] { "6ES7590-1AB60-0AA0", "6ES7511-1AK02-0AB0", "6ES7521-1BH00-0AB0", "6ES7521-1BH00-0AB0" },
                result.ResultGraph.GetArticles(devices.Single(device => device.DeviceTypeId == "S7_1500")).Select(article => article.Mlfb));
            Assert.Equal(new[] { "6ES7590-1AE80-0AA0", "6ES7155-5AA00-0AC0", "6ES7521-1BH00-0AB0" },
                result.ResultGraph.GetArticles(devices.Single(device => device.DeviceTypeId == "ET200_MP")).Select(article => article.Mlfb));
            Assert.Contains(devices, device => device.DeviceTypeId == "SitopModular");
        }

        /// <summary>
        /// 224 digital inputs: beyond the central rack's two modules, twelve go on the ET 200MP station, which draw
        /// more than its interface module feeds on the backplane bus: the builder plugs the smallest system power
        /// supply of its device type (group PowerModule24V) left of the interface module.
        /// </summary>
        [Fact]
        public void TwelveInputModulesOnAnEt200Mp_TakeTheSmallestSystemPowerSupply()
        {
            var container = ProgramContainer.Create(typeof(AppSettings).Assembly);
            FactoryPlugins.RegisterWithoutWpfServices(container);
            var core = CreateCore(container, out var wrapper);
            UserSelectionStructureHelper.GetBoolOnPage(core.Model, "PowerSupply", "AutoCreate").Value = false;
            AddDigitalInputs(core, 224);

            var result = Calculate(core, wrapper).Result;

            Assert.True(result.Successful, string.Join(", ", result.ErrorMessages));
            var station = result.ResultGraph.GetDevices().First(device => device.DeviceTypeId == "ET200_MP");
            Assert.Equal(new[] { "6ES7590-1AE80-0AA0", "6ES7505-0KA00-0AB0", "6ES7155-5AA00-0AC0" }, result.ResultGraph.GetArticles(station).Take(3).Select(article => article.Mlfb));
            Assert.Equal(14, result.ResultGraph.GetDevices().SelectMany(result.ResultGraph.GetArticles).Count(article => article.Mlfb == "6ES7521-1BH00-0AB0"));
        }

        [Fact]
        public void TheCpuPagesTechnicalCompare_OffersTheAvailableCpus_AndTheOneChosenThereBecomesTheCpu()
        {
            var container = ProgramContainer.Create(typeof(AppSettings).Assembly);
            FactoryPlugins.RegisterWithoutWpfServices(container);
            var core = CreateCore(container, out var wrapper);
            UserSelectionStructureHelper.GetStringOnPage(core.Model, "System", "Control").Value = "PlantConfigurator.System.S71500";
            var page = new CpuImPageViewModel(core, core.GetPage("CpuIm"));
            page.Refresh();
            IEnumerable<string> compared = null;
            Action<string> chosen = null;
            // The main view model answers this request with the compare popup and calls back with the CPU chosen there.
            core.TechnicalCompareRequested += (mlfbs, action) => { compared = mlfbs; chosen = action; };

            var cpu = UserSelectionStructureHelper.GetStringOnPage(core.Model, "CpuIm", "Cpu");
            // The data offers the S7-1500 one CPU, which the configurator preselects; cleared, the compare chooses it.
            cpu.ClearValue();
            page.ShowCpuTechnicalCompareCommand.Execute();
            Assert.Equal(new[] { "6ES7511-1AK02-0AB0" }, compared);
            Assert.False(cpu.HasValue);
            chosen("6ES7511-1AK02-0AB0");
            Assert.Equal("6ES7511-1AK02-0AB0", cpu.Value);
        }

        /// <summary>
        /// STEP 7 Safety for a failsafe plant: answered as already in use, then STEP 7 itself is no longer in use, which
        /// hides the Safety question with its answer: Safety is bought new, so no current version is asked and the
        /// delivery type and licence count are offered.
        /// </summary>
        [Fact]
        public void AHiddenSafetyAlreadyInUseAnswer_OffersSafetyAsANewPurchase()
        {
            var container = ProgramContainer.Create(typeof(AppSettings).Assembly);
            FactoryPlugins.RegisterWithoutWpfServices(container);
            var model = CreateCore(container, out _).Model;
            var software = UserSelectionStructureHelper.GetPage(model, "Software");
            var safety = (UserSelectionConfiguratorComposition)UserSelectionConfiguratorHelper.GetChild(model, software, "Step7Safety");
            var step7 = (UserSelectionConfiguratorComposition)UserSelectionConfiguratorHelper.GetChild(model, software, "Step7");
            var step7AlreadyInUse = UserSelectionStructureHelper.GetChildBool(model, step7, "Step7AlreadyInUse");
            UserSelectionStructureHelper.GetBoolOnPage(model, "System", "Failsafe").Value = true;
            step7AlreadyInUse.Value = true;
            UserSelectionStructureHelper.GetChildBool(model, safety, "Step7SafetyAlreadyInUse").Value = true;
            Assert.True(UserSelectionStructureHelper.GetChildString(model, safety, "Step7SafetyCurrentVersion").Visible);

            step7AlreadyInUse.Value = false;

            Assert.False(UserSelectionStructureHelper.GetChildString(model, safety, "Step7SafetyCurrentVersion").Visible);
            Assert.True(UserSelectionStructureHelper.GetChildString(model, safety, "Step7SafetyDeliveryType").Visible);
            Assert.True(UserSelectionStructureHelper.GetChildInt(model, safety, "Step7SafetyLicenseCount").Visible);
        }

        /// <summary>
        /// The plant configurator's core for a new plant configuration, built as the module's main view model builds
        /// it for the selected device, without the WPF popups.
        /// </summary>
        private static UserSelectionConfiguratorCore CreateCore(UnityContainer container, out ServiceWrapper wrapper)
        {
            var graph = container.Resolve<ISolutionGraph>();
            var project = graph.CreateProject(graph.GetSolution() ?? graph.CreateSolution("Solution"), "Plant");
            var device = graph.CreateDevice(project, "Plant_1", "PlantConfiguration");
            var business = container.Resolve<IStateMachineClientBusiness>();
            business.Process();
            business.Process(new DevicesSelectedMessage(typeof(PlantDataTests), device));
            // As the module's wrapper, less the services that load WPF: statistics (SystemParameters), waiting popup, dialogs.
            wrapper = new ServiceWrapper(container.Resolve<IProductService>(), container.Resolve<ITextAppComponent>(), container.Resolve<ILocaleAppComponent>(), graph,
                container.Resolve<IAccessoryTypeService>(), container.Resolve<ILogger>(), container.Resolve<IConfigurationWizardService>(), container.Resolve<IMlfbSearchService>(),
                container.Resolve<IIpcService>(), null, container.Resolve<IGroupService>(), container.Resolve<IProductApplicationService>(),
                business, container.Resolve<IUserSelectionService>(), container.Resolve<IChangeTrackingService>(), container.Resolve<ICommercialService>(), null, null,
                container.Resolve<IDeviceFactoryService>());
            // The program's user selection service saves each choice through a business command (WPF dialogs);
            // the device's selections and articles are kept in the graph by the engine's local service.
            var selections = new LocalGraphUserSelectionService(graph, wrapper.ProductService, device);
            return new PlantConfiguratorMainViewModel(wrapper, wrapper.ChangeTrackingService, wrapper.CommercialService, null, null, business, selections).CreateCoreFromExternal();
        }

        private static UserSelectionConfiguratorListElement AddDigitalInputs(UserSelectionConfiguratorCore core, int count)
        {
            var row = core.AddNewListElement(UserSelectionStructureHelper.GetListOnPage(core.Model, "CentralModules", "Modules"));
            UserSelectionStructureHelper.GetChildString(core.Model, row, "ModuleScope").Value = "PlantConfigurator.TableNames.IoModules";
            UserSelectionStructureHelper.GetChildString(core.Model, row, "IoType").Value = "PlantConfigurator.ModuleTypes.DigitalInput";
            UserSelectionStructureHelper.GetChildInt(core.Model, row, "SignalCount").Value = count;
            return row;
        }

        /// <summary>
        /// The result page calculates once the page list selects it (IsSelected); Create then follows. Adding its
        /// devices to the project runs 003's business command through 017's SolutionGraphAppComponent, which takes
        /// 007's dialog service (WPF).
        /// </summary>
        private static ResultPageViewModel Calculate(UserSelectionConfiguratorCore core, ServiceWrapper wrapper)
        {
            var page = new ResultPageViewModel(core, core.GetPage("Result"), wrapper, new AsiConfiguratorHost(new CompositionToProjectMapping()));
            page.IsSelected = true;
            Assert.True(SpinWait.SpinUntil(() => page.CalculationFinished, 60000));
            return page;
        }

        /// <summary>
        /// The rules the automatic power supply runs keep non-persistent article properties in the structured
        /// context of 024's AppComponent (the program's IStructuredContextService), whose constructor resolves WPF
        /// services after its file properties, which hold that context, are set: the container holds it as its
        /// constructor leaves it there (as ProgramContainer holds the statistics service).
        /// </summary>
        private static void RegisterAppComponentBeforeWpf(UnityContainer container)
        {
            var appComponent = FormatterServices.GetUninitializedObject(typeof(AppComponent));
            try
            {
                typeof(AppComponent).GetConstructor(Type.EmptyTypes).Invoke(appComponent, null);
            }
            catch (TargetInvocationException e) when (e.InnerException is TypeLoadException)
            {
            }
            var lifetime = new ContainerControlledLifetimeManager();
            lifetime.SetValue(appComponent);
            container.RegisterType<IStructuredContextService, AppComponent>(lifetime);
        }
    }
}
