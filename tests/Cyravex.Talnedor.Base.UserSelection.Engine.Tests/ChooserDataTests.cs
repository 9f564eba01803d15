using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.BaseModules.AsiSystemConfigurator.Core;
using Cyravex.Base.Prism.SelectionTool.BaseModules.AsiSystemConfigurator.Helper;
using Cyravex.Base.Prism.SelectionTool.BaseModules.UserSelectorAccessoryChooser.EnergyTransformerSelector.Core;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Base.Prism.SelectionTool.Commands.Business.ValueObjects;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core.ValueObjects;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Tests.Shared;
using Microsoft.Practices.Unity;
using Xunit;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Tests
{
    /// <summary>
    /// 003's choosers on the shipped data, each as far as the chosen articles on the device: the
    /// AS-Interface slave chooser, the IO-Link device chooser and the energy meter's transformer selector.
    /// </summary>
    public class ChooserDataTests
    {
        private static CatalogItem Root(string deviceType, string position) =>
            new CatalogItem(deviceType, string.Empty, null, "DeviceType", null) { Source = deviceType, Position = position };

        /// <summary>A new project of the program's solution graph.</summary>
        private static Project NewProject(ISolutionGraph graph, string name)
        {
            if (graph.GetSolution() == null)
                graph.Add(SolutionFactory.CreateSolution("Solution"));
            var project = SolutionFactory.CreateProject(name);
            graph.Add(graph.GetSolution(), project);
            return project;
        }

        /// <summary>
        /// The step a business command runs in its transaction (017's SolutionGraphAppComponent holds
        /// 007's WPF DialogService, so the transaction itself is not opened here).
        /// </summary>
        private static void RunStep(BusinessCommand command)
        {
            typeof(BusinessCommand).GetMethod("ExecuteInternal", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(command, new object[] { null });
        }

        private static string[] Articles(string deviceType, string position)
        {
            var folder = Catalogue.Products.GetCatalog(deviceType, Root(deviceType, position)).Single();
            return Catalogue.Products.GetCatalog(deviceType, folder).Select(item => item.Mlfb).ToArray();
        }

        /// <summary>
        /// The result calculator makes each chosen slave a device of type AsInterface through the
        /// program's device factory service.
        /// </summary>
        [Fact]
        public void TheAsiSlaveChooserOffersTheSlaves_AndEachChosenSlaveBecomesAnAsInterfaceDevice()
        {
            // The slave chooser's catalogue starts at position 0 of the AS-Interface catalogue.
            Assert.Equal(new[] { "3RK2400-1BQ20-0AA3", "3RK2200-0CQ20-0AA3" }, Articles("AsInterface", "0"));
            Assert.Equal(new[] { "AsInterface" }, Catalogue.Products.GetDeviceTypesForArticle("3RK2400-1BQ20-0AA3", EditionsFilterMode.None).Select(type => type.Name));

            var host = new AsiConfiguratorHost();
            var configurator = new AsiSystemConfiguratorFactory(Catalogue.Products, host);
            var model = configurator.CreateRootGraph();
            var system = host.GetAsiSystemCompositions(model).Single();
            UserSelectionConfiguratorListHelper.UpdateCount(model, UserSelectionStructureHelper.GetChildList(model, system, "Slaves"), 1, configurator);
            var slave = AsiStructureHelper.GetSlaveRows(model, system).Single();
            AsiStructureHelper.GetSlaveMlfbOption(model, slave).Value = "3RK2400-1BQ20-0AA3";
            AsiStructureHelper.GetSlaveCountOption(model, slave).Value = 2;

            // The system goes into a graph of its own, as the catalogue's AS-i assistant builds it
            // (AsiSystemAssistantViewModel.CreateDevices) before it adds the graph to the solution.
            var graph = SolutionFactory.CreateGraphWithSolutionAndProject("tempSolution", "tempProject");
            new AsiResultCalculator(Catalogue.Products, Catalogue.Container.Resolve<ILocaleAppComponent>(), Catalogue.Container.Resolve<IDeviceFactoryService>())
                .CreateDevicesAndNetworks(model, host, graph);
            var devices = ProjectHelper.GetDevices(graph, graph.GetProjects(graph.GetSolution()).Single()).ToList();
            Assert.Equal(new[] { "AsInterface", "AsInterface" }, devices.Select(device => device.DeviceTypeId));
            Assert.Equal(new[] { "3RK2400-1BQ20-0AA3", "3RK2400-1BQ20-0AA3" }, devices.Select(device => graph.GetArticlesPluggedInRacks(device).Single().Mlfb));
        }

        /// <summary>
        /// 041's IO-Link editor hands the chosen device to UpdateIoLinkDevicesCommand; its transaction
        /// (017's SolutionGraphAppComponent) holds 007's WPF DialogService, so the step the command
        /// runs in it is run here on the program's graph.
        /// </summary>
        [Fact]
        public void TheIoLinkChooserOffersTheIoLinkDevices_AndTheChosenDeviceBecomesAnIoLinkDeviceBehindTheMaster()
        {
            Assert.Equal(new[] { "6ES7141-5AH00-0BA0", "6ES7142-5AF00-0BA0" }, Articles("IoLink", Catalogue.Products.GetDeviceCatalogPosition("IoLink")));

            var graph = Catalogue.Container.Resolve<ISolutionGraph>();
            var project = NewProject(graph, "IO-Link line");
            var station = Catalogue.Container.Resolve<IDeviceFactoryService>().GetFactory("ET200_AL", graph);
            station.CreateDevice(project, "ET200AL_1");
            var master = station.AddArticle("6ES7147-5JD00-0BA0");

            var command = new UpdateIoLinkDevicesCommand
            {
                TargetProject = project,
                MasterArticle = master,
                IoDevicesToAdd = new[] { new IoLinkDevice(1, new[] { new IoLinkArticle("6ES7141-5AH00-0BA0", Enumerable.Empty<string>(), 0) }) },
                IoDevicesToRemove = Enumerable.Empty<Article>()
            };
            RunStep(command);

            // The command's transaction then fires the new device's rules (013's IO-Link rules read its device type's file).
            var device = ProjectHelper.GetDevices(graph, SolutionHelper.GetProjects(graph, project).Single()).Single();
            ProgramRules.Fire(ProgramRules.Create(Catalogue.Container), device);
            Assert.Equal("IoLink", device.DeviceTypeId);
            Assert.Equal("6ES7141-5AH00-0BA0", graph.GetArticlesPluggedInRacks(device).Single().Mlfb);
            Assert.Same(device, ConnectionHelper.GetConnections(graph, master).Single(connection => connection.ConnectionType == "IoLinkDevice").Target);

            // New Device's catalogue presenter (which takes 021's WPF popup service) counts the recommendations of the
            // program's graph as it builds, each article's order number a source, the IO-Link device's rack among them.
            Catalogue.Container.Resolve<IRecommendationService>().GetRecommendationsCount(graph);
        }

        /// <summary>
        /// The modular configurator keeps the selector's choice under the chooser's name (041's
        /// accessories chooser popup) and places the meter with it on the device (041's
        /// ConfiguratorCore; MasterConfiguratorViewModel runs CreateArticlesToDeviceCommand, whose
        /// transaction holds 007's WPF DialogService, so the step the command runs in it is run here).
        /// </summary>
        [Fact]
        public void TheEnergyMeterOpensTheTransformerSelector_AndIsPlacedWithTheChosenTransformer()
        {
            // The modular configurator opens the chooser the article's property names.
            var chooser = Catalogue.Products.GetPropertyValueById("6ES7134-6PA20-0BD0", "UserSelectorAccessoryChooser", false).AsString();
            Assert.Equal("EnergyTransformer400VSelector", chooser);
            var factory = new EnergyTransformerSelectorFactory(chooser);
            var processor = new UserSelectionConfiguratorProcessor(factory.TriggeredActions, factory.ArticleActions);
            var model = factory.CreateRootGraph();
            processor.ExecuteAll(model);
            var transformer = UserSelectionStructureHelper.GetStringOnPage(model, "FirstPage", "EnergyTransformerMlfb");
            transformer.Value = transformer.AvailableValues.First();
            var chosen = processor.ModelChanged(model, transformer).ToList();
            Assert.Contains(System.Tuple.Create("6ES7193-6ET00-0AA0", 3), chosen);

            var graph = Catalogue.Container.Resolve<ISolutionGraph>();
            var project = NewProject(graph, "Energy line");
            var device = graph.CreateDevice(project, "ET200SP_1", "ET200_SP");
            var core = new ConfiguratorCore { CurrentDevice = device };
            core.GetAccessoriesSelection(chooser, true).AccessoryMlfbs = chosen.Select(article => article.Item1).ToList();
            PlaceCatalogItemValueObject placed = null;
            core.PlaceCatalogItems += (items, target) => placed = items.Single();
            core.RaisePlaceCatalogItems(new Dictionary<CatalogItem, int> { { new CatalogItem("6ES7134-6PA20-0BD0", "Energy meter", "Module", CatalogItem.CatalogItemTypes.Article), 1 } }, device);

            var command = new CreateArticlesToDeviceCommand { Device = device };
            command.Articles.Add(new ArticleMetaInfo { Mlfb = placed.ArticleMlfb, Multiplier = placed.ArticleMultiplier, Properties = new Dictionary<string, object>(), Accessories = placed.AccessoryMlfbs });
            RunStep(command);

            var meter = graph.GetArticles<Article>(device).Single(article => article.Mlfb == "6ES7134-6PA20-0BD0");
            Assert.Contains("6ES7193-6ET00-0AA0", ModuleHelper.GetAccessories(graph, meter).Select(accessory => accessory.Mlfb));
        }
    }
}
