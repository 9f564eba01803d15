using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using Cyravex.Base.Prism.SelectionTool.BaseModules.SoftwareForHardware.Core;
using Cyravex.Base.Prism.SelectionTool.DeviceCreation;
using Cyravex.Base.Services;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific.DeviceCreation;
using Cyravex.Rule;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Catalog;
using Cyravex.SelectionTool.Product.SoftwareConnections.Model;
using Cyravex.Tests.Shared;
using Microsoft.Practices.Unity;
using Xunit;

namespace Cyravex.SelectionTool.Product.Modules.Tests
{
    /// <summary>
    /// Devices of the portal's New Device catalogue on the shipped data, in the program's container: 060
    /// runs 003's CreateDeviceCommand (a device type) or CreateDeviceWithSingleArticleCommand (an article).
    /// Their transaction opens in 017's SolutionGraphAppComponent, which Mono can't build (007's
    /// DialogService), so the device is created as the commands create it (the type's device factory, the
    /// article and its default accessories) and the rules are fired as the component fires them for the
    /// command's facts. Then the device's tabs (GetModules, as 052 lists them), the configurator's
    /// catalogue and the configuration wizard.
    /// </summary>
    public class DeviceModulesDataTests
    {
        private static readonly IRulesEngine Rules;

        static DeviceModulesDataTests()
        {
            var container = (UnityContainer)Env.Container;
            FactoryPlugins.RegisterWithoutWpfServices(container);
            Rules = ProgramRules.Create(container);
        }

        private static ISolutionGraph Graph => Env.Container.Resolve<ISolutionGraph>();

        private static IProductApplicationService Applications => Env.Container.Resolve<IProductApplicationService>();

        private static Device CreateAsNewDevice(string deviceType, string articleMlfb = null)
        {
            var graph = Graph;
            var project = graph.CreateProject(graph.GetSolution() ?? graph.CreateSolution("Solution"), "Line");
            var factory = Env.Container.Resolve<IDeviceFactoryService>().GetFactory(deviceType, graph);
            var device = factory.CreateDevice(project, deviceType + "_1");
            if (articleMlfb != null)
            {
                factory.AddDefaultAccessories(factory.AddArticle(articleMlfb));
            }

            // As SolutionGraphAppComponent.FireAllRules(device), less the final group.
            ProgramRules.Fire(Rules, device);
            return device;
        }

        /// <summary>
        /// Selects the device on the business state machine, as the New Device command does after creating it.
        /// </summary>
        private IStateMachineClientBusiness Select(Device device)
        {
            var business = Env.Container.Resolve<IStateMachineClientBusiness>();
            if (business.GetCurrentState() == null)
            {
                business.Process();
            }
            business.Process(new DevicesSelectedMessage(this, device));
            return business;
        }

        [Fact]
        public void AnS71500AndAnEt200SpFromNewDevice_OpenOnTheirProperties_ThenTheConfigurator()
        {
            var plc = CreateAsNewDevice("S7_1500");
            Assert.Equal(new[] { "ProjectDeviceProperties", "ModularDeviceConfigurator", "Limits", "PotentialDistribution",
                "EngineeringSoftwareConnections" }, Applications.GetModules(plc, Graph));
            Assert.Equal("ModularDeviceConfigurator", Applications.GetModule("Configurator", plc, Graph));

            // The interface module goes into the head slot; the ET 200SP rules read its reserved address space.
            var station = CreateAsNewDevice("ET200_SP", "6ES7155-6AU01-0BN0");
            Assert.Equal("0", ArticleHelper.GetSlot(Graph, Graph.GetModules(station, false).Single()).Name);
            Assert.Equal(new[] { "ProjectDeviceProperties", "ModularDeviceConfigurator", "EngineeringSoftwareConnections" },
                Applications.GetModules(station, Graph));
        }

        [Fact]
        public void EachDeviceTypeOfTheNewDeviceCatalogue_IsCreatedAndOpensOnAModuleItOffers()
        {
            // The families below 060's root item, as its catalogue presenter loads them (CatalogItemViewModel.LoadSubCatalog).
            var products = Env.Container.Resolve<IProductService>();
            var root = new CatalogItem("DeviceFamilies", "", null, "DeviceFamilies", null) { Source = "Family", Position = "1" };
            var families = products.GetCatalog("Family", root).ToList();
            Assert.Equal(new[] { "Controller", "IoSystems", "Ipc", "IndustrialCommunication", "PowerSupplies", "IndustrialControls", "PlantConfigurations",
                "IdentificationSystems", "DriveTechnology", "Software", "OtherDevices", "PowerDistribution" }, families.Select(family => family.Id));

            // A device type ends the catalogue: 060 runs CreateDeviceCommandHelper (an IPC with its basic order number, an
            // other device with its placeholder article), then goes to the device's first module, its properties.
            foreach (var type in families.SelectMany(family => products.GetCatalog("Family", family)))
            {
                Assert.True(type.IsDeviceType);
                var mlfb = IpcHelper.IsIpc(products, type.Id) ? products.GetArticlePropertyValue(type.Id, "BasicMlfb").AsString() : type.Id == "OtherDevice" ? "OtherDeviceArticle" : null;
                var device = CreateAsNewDevice(type.Id, mlfb);
                Assert.Equal("ProjectDeviceProperties", Applications.GetModules(device, Graph).First());
            }

            // The power supplies offer no direct choice: the catalogue ends on the family, whose assistant (036) suggests
            // the SITOP articles its decision graph filters by output current (each result device carries its article id).
            Assert.Empty(products.GetCatalog("Family", families[4]));
            var assistant = Env.Container.Resolve<IDecisionGraphEvaluationService>();
            var suggested = assistant.CreateSubGraph(products.CreateDecisionGraph(new DeviceFamily("PowerSupplies")), CultureInfo.CurrentCulture, false);
            Assert.Equal(new[] { "SitopModular", "SitopSystem", "SitopPsu8600" }, suggested.GetDevices(suggested.GetProjects(suggested.GetSolution()).Single())
                .Select(result => products.GetDeviceTypesForArticle(result.DeviceTypeId, EditionsFilterMode.None).Single().Name).Distinct());
        }

        [Fact]
        public void TheConfiguratorsCatalogue_OffersTheModulesOfTheSelectedSlot()
        {
            var device = CreateAsNewDevice("S7_1500");
            var slots = Graph.GetSlots(Graph.GetRacks(device).Single()).ToDictionary(slot => slot.Name);
            var core = new ConfiguratorCore { CurrentDevice = device };
            var catalogue = new HardwareCatalogViewModel(core);
            var business = Select(device);

            // As the product overview selects a slot; the catalogue rebuilds for each slot selection, for the slot the
            // configurator holds as chosen (none when the overview has cleared its selection).
            Func<Slot, bool, IEnumerable<CatalogItemViewModel>> rebuild = (slot, chosen) =>
            {
                var before = catalogue.RootCatalogItemArea;
                core.SelectedSlots = chosen ? new List<Slot> { slot } : new List<Slot>();
                business.Process(new SlotsSelectedMessage(this, slot));
                var watch = Stopwatch.StartNew();
                while ((catalogue.RootCatalogItemArea == before || catalogue.CreateCatalogRunning) && watch.ElapsedMilliseconds < 10000)
                {
                    Thread.Sleep(20);
                }
                Assert.NotNull(catalogue.RootCatalogItemArea);
                return catalogue.RootCatalogItemArea.Children;
            };
            Func<Slot, IEnumerable<string>> select = slot => rebuild(slot, true).SelectMany(folder => folder.Children).Select(item => item.CatalogItem.Mlfb);
            Assert.Equal(new[] { "6ES7511-1AK02-0AB0" }, select(slots["2"]));
            Graph.CreateModule(slots["2"], "6ES7511-1AK02-0AB0");
            Assert.Equal(new[] { "6ES7521-1BH00-0AB0", "6ES7522-1BF00-0AB0", "6ES7531-7KF00-0AB0", "6ES7522-5FF00-0AB0", "6ES7547-1JF00-0AB0" },
                select(slots["3"]));

            // An S7-300's catalogue with no slot chosen also offers the engineering software entry, which opens the software
            // popup. (035's slot filter keeps no entry but articles for a chosen slot; 011's S7-1500 filter needs a slot.)
            var station = CreateAsNewDevice("S7_300");
            core = new ConfiguratorCore { CurrentDevice = station };
            catalogue = new HardwareCatalogViewModel(core);
            Select(station);
            var command = rebuild(Graph.GetSlots(Graph.GetRacks(station).Single()).First(), false).Single(item => item.IsCommand);
            Assert.Equal(HardwareCatalogItemTypes.SoftwareForHardware, command.HardwareCatalogItemType);
            PopupTypes? opened = null;
            Action<PopupTypes, PopupAreas, object> open = (popup, area, infos) => opened = popup;
            ConfiguratorLayoutHelper.OpenInfoPopup += open;
            catalogue.ExecuteCatalogItemCommand.Execute(command).Wait();
            ConfiguratorLayoutHelper.OpenInfoPopup -= open;
            Assert.Equal(PopupTypes.SoftwareForHardware, opened);
        }

        [Fact]
        public void Step7V14ForAnS71500_IsCreatedByTheSoftwareUpdater_WithItsLicence()
        {
            // As 047's new software popup hands the chosen STEP 7 V14 to the updater (its business command's step).
            var plc = CreateAsNewDevice("S7_1500");
            Assert.Contains("STEP7V14", SoftwareConnectionsHelper.GetPossibleNewSoftwareConnections("EngineeringSoftware", plc).Where(info => info.CanBeCreate).Select(info => info.Software));
            var info = new SoftwareDeviceMetaInfos(Graph.GetParent<Project>(plc), plc, "STEP7V14", null, SoftwareDeviceMetaInfos.Actions.Add, "EngineeringSoftware");
            var step7 = Env.Container.Resolve<ISoftwareForHardwareUpdater>().Update(new[] { info }).OfType<Device>().Single();

            Assert.Equal(new[] { "6ES7822-1AA04-0YA5" }, Graph.GetArticles<Article>(step7, false).Select(article => article.Mlfb));
            Assert.Same(step7, SoftwareSelectorHelper.GetConnections(plc, step7, "EngineeringSoftware").Single().Source);
            Assert.Equal(new[] { "ProjectDeviceProperties", "FieldPg" }, Applications.GetModules(step7, Graph));
        }

        [Fact]
        public void TheSoftwareProduct_OpensTheConfigurationWizard()
        {
            var device = CreateAsNewDevice("OpenDevelopmentKitTarget");
            Assert.Equal(new[] { "ProjectDeviceProperties", "ConfigurationWizard", "ConfigurationWizardAssistent" },
                Applications.GetModules(device, Graph));
            Assert.Equal("ConfigurationWizard", Applications.GetModule("Configurator", device, Graph));

            // What 037's CheckData and Init load for the selected device (Refresh names WPF's MessageBox enums).
            Select(device);
            var wizard = Env.Container.Resolve<IConfigurationWizardService>();
            Assert.Same(device, wizard.GetSelectedBusinessObject());
            var graph = wizard.GetProductDefinitionGraph(device, out _);
            var start = wizard.GetStartGroup(graph, device);
            Assert.Equal("OpenDevelopmentKitTarget", start.Name);
            Assert.Equal(new[] { "Colour" }, wizard.GetGroups(graph, start).Select(group => group.Name));

            // Its assistant's filter categories (038's RootCategories) and the choices a category's groups offer.
            var category = wizard.GetAssistantGroups(graph).Single();
            Assert.Equal("Colour", category.Name);
            Assert.Equal(new[] { "red", "blue" }, wizard.GetGroups(graph, category).SelectMany(group => wizard.GetSelectionOptionFromAssistantGroup(graph, group)).Select(option => option.Item2.Name));
        }
    }
}
