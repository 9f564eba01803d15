using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.AppComponents.Rules;
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ConfigurationOptions.ViewModels;
using Cyravex.Base.Prism.SelectionTool.Services;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ComponentModel;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.S7_LOGO8;
using Cyravex.SelectionTool.MainUIModule;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core.ValueObjects;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Configurator;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Configurator.Details;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Popups;
using Cyravex.SelectionTool.Program.Navigation;
using Cyravex.ServiceLocation;
using Cyravex.Tests.Shared;
using Cyravex.Text;
using static Cyravex.Base.Prism.SelectionTool.Messages.ShowMdcRuleViolationTechMessage;
using Microsoft.Practices.Unity;
using Xunit;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Tests
{
    /// <summary>
    /// The configurator of an S7-1500. The placing itself (MasterConfiguratorViewModel's
    /// OnPlaceCatalogItems and the business commands it runs) waits for the solution graph app
    /// component and the dialog service, whose WPF types can't load here; the core's request to
    /// place is tested beneath it.
    /// </summary>
    public class ConfiguratorTests
    {
        private readonly Device _device = Env.CreateS71500();
        private readonly ConfiguratorCore _core;

        public ConfiguratorTests()
        {
            _core = new ConfiguratorCore { CurrentDevice = _device };
        }

        [Fact]
        public void PlacingFromTheCatalog_AsksToPlaceEachArticleWithoutAccessories_AsOftenAsChosen()
        {
            var placed = new List<(IEnumerable<PlaceCatalogItemValueObject> Items, object Target)>();
            _core.PlaceCatalogItems += (items, target) => placed.Add((items, target));
            var cpu = new CatalogItem("6ES7511-1AK02-0AB0", "CPU", "Module", CatalogItem.CatalogItemTypes.Article);
            var slot = Env.Graph.GetSlots(Env.Graph.GetRacks(_device).Single()).First();

            _core.RaisePlaceCatalogItems(new Dictionary<CatalogItem, int> { { cpu, 2 }, { new CatalogItem("Folder", "Folder"), 1 } }, slot);

            var item = Assert.Single(Assert.Single(placed).Items);
            Assert.Same(slot, placed[0].Target);
            Assert.Equal(2, item.ArticleMultiplier);
            Assert.Empty(item.AccessoryMlfbs);

            // A quantity of zero asks to place nothing; a target that takes no article: no request.
            _core.RaisePlaceCatalogItems(new Dictionary<CatalogItem, int> { { cpu, 0 } });
            Assert.Empty(placed[1].Items);
            _core.RaisePlaceCatalogItems(new Dictionary<CatalogItem, int> { { cpu, 1 } }, Env.Graph.GetRacks(_device).Single());
            Assert.Equal(2, placed.Count);
        }

        [Fact]
        public void ChoosingOtherSlots_ForgetsTheUsersAccessoryChange_UnlessASlotIsKept()
        {
            var slots = Env.Graph.GetSlots(Env.Graph.GetRacks(_device).Single()).OrderBy(slot => slot.SlotPositionInRack).ToList();
            _core.SelectedSlots = new[] { slots[1], slots[2] };
            _core.AccessoryChangedByUser = true;

            _core.SelectedSlots = new[] { slots[2], slots[3] };
            Assert.True(_core.AccessoryChangedByUser);

            _core.SelectedSlots = new[] { slots[4] };
            Assert.False(_core.AccessoryChangedByUser);
        }

        [Fact]
        public void TheAccessoryTypesOfSeveralChosenArticles_LeaveEachArticleItsOwnType()
        {
            // As the core asks for the types of the catalogue's chosen articles, then for one of them alone.
            var service = Env.Container.Resolve<AccessoryTypeService>();
            Assert.Equal(new[] { "S7_300_FrontConnector20" }, service.GetAccessoriesTypes("6ES7321-1BH02-0AA0", "6ES7314-1AG14-0AB0"));
            Assert.Empty(service.GetAccessoriesTypes("6ES7314-1AG14-0AB0"));
            Assert.Equal(new[] { "S7_300_FrontConnector20" }, service.GetAccessoriesTypes("6ES7321-1BH02-0AA0"));
        }

        [Fact]
        public void TheCheckArea_ListsTheDevicesViolations_AllOrOnlyThoseOfTheChosenKind_AsTheRulesReportThem()
        {
            var normal = new RuleConstraintViolation(_device, new MaxOneGapRule());
            var acknowledgeable = new RuleConstraintViolation(_device, new NoSiplusModulesAvailableRule());
            var other = new RuleConstraintViolation(Env.Graph.GetProject(_device), new MaxOneGapRule());
            var receiver = (RuleConstraintViolationAppComponent)Env.Container.Resolve<IViolationReceiver>();
            var check = new CheckAreaViewModel(_core);

            receiver.UpdateRuleConstraintViolations(null, new[] { normal, acknowledgeable, other }, null);
            Assert.Equal(new[] { normal, acknowledgeable }, check.Violations);

            check.Refresh(ViolationTypes.OnlyNormalRule);
            Assert.Equal(new[] { normal }, check.Violations);
            check.Refresh(ViolationTypes.OnlyAcknowledgement);
            Assert.Equal(new[] { acknowledgeable }, check.Violations);

            receiver.UpdateRuleConstraintViolations(null, new RuleConstraintViolation[0], null);
            Assert.Empty(check.Violations);
            check.Dispose();
        }

        /// <summary>
        /// The search open in the full area, then the accessory chooser asked for with a folder only (it closes
        /// again at once): asked for again with an article, in the same area, the chooser opens.
        /// </summary>
        [Fact]
        public void TheAccessoryChooser_ThatClosedAgainAtOnce_OpensWhenAskedForAgain()
        {
            var popups = new PopupManagerViewModel(_core);
            ConfiguratorLayoutHelper.RaiseOpenInfoPopup(PopupTypes.Search, PopupAreas.Full, _device);
            Assert.IsType<SearchViewModel>(popups.FullArea);

            ConfiguratorLayoutHelper.RaiseOpenInfoPopup(PopupTypes.AccessoriesChooser, PopupAreas.Full, new List<CatalogItem> { new CatalogItem("Folder", "Folder") });
            Assert.False(popups.IsPopupActiv);

            ConfiguratorLayoutHelper.RaiseOpenInfoPopup(PopupTypes.AccessoriesChooser, PopupAreas.Full,
                new List<CatalogItem> { new CatalogItem("6ES7521-1BH00-0AB0", "DI", "Module", CatalogItem.CatalogItemTypes.Article) });
            Assert.IsType<AccessoriesChooserWrapperViewModel>(popups.FullArea);
            popups.Dispose();
        }

        /// <summary>
        /// A module placed from the catalogue with no accessory chosen: after the information, the accessory chooser
        /// opens, and a listener closes it at once, while it opens. The core takes that close and asks again (still
        /// no choice saved), showing the information anew.
        /// </summary>
        [Fact]
        public void TheAccessoryChooser_ClosedWhileItOpens_LetsTheCoreGoOnPlacing()
        {
            var popups = new PopupManagerViewModel(_core);
            Action<PopupTypes, PopupAreas, object> closeChooser = (type, area, infos) =>
            {
                if (type == PopupTypes.AccessoriesChooser)
                    popups.FullArea.ClosePopupCommand.Execute("S7_300_FrontConnector20").Wait();
            };
            ConfiguratorLayoutHelper.OpenInfoPopup += closeChooser;
            try
            {
                _core.RaisePlaceCatalogItems(new Dictionary<CatalogItem, int> { { new CatalogItem("6ES7321-1BH02-0AA0", "DI", "Module", CatalogItem.CatalogItemTypes.Article), 1 } });
                var info = Assert.IsType<PreAccessoriesInfoViewModel>(popups.CenterArea);

                info.ApplyCommand.Execute().Wait();
                Assert.NotSame(info, Assert.IsType<PreAccessoriesInfoViewModel>(popups.CenterArea));
            }
            finally
            {
                ConfiguratorLayoutHelper.OpenInfoPopup -= closeChooser;
                popups.Dispose();
            }
        }

        /// <summary>
        /// The catalogue graphic asked for in the right area: with no popup of its own here, the error popup shows in
        /// the centre.
        /// </summary>
        [Fact]
        public void TheCatalogGraphic_ShowsTheErrorPopup()
        {
            var popups = new PopupManagerViewModel(_core);
            ConfiguratorLayoutHelper.RaiseOpenInfoPopup(PopupTypes.CatalogGraphic, PopupAreas.Right, _device);
            Assert.IsType<ErrorViewModel>(popups.CenterArea);
            Assert.True(popups.IsPopupActiv);
            popups.Dispose();
        }

        /// <summary>
        /// The information shown before the accessory chooser, with its "Show this information" box ticked (as set
        /// out): it stays open and reports no close until the user confirms it.
        /// </summary>
        [Fact]
        public void TheInformationBeforeTheAccessories_StaysOpenUntilConfirmed()
        {
            var popups = new PopupManagerViewModel(_core);
            var closed = new List<PopupTypes>();
            ConfiguratorLayoutHelper.CloseInfoPopup += (type, infos) => closed.Add(type);

            ConfiguratorLayoutHelper.RaiseOpenInfoPopup(PopupTypes.PreAccessoriesInfo, PopupAreas.Center, new object[] { "Info" });
            var info = Assert.IsType<PreAccessoriesInfoViewModel>(popups.CenterArea);
            Assert.Empty(closed);

            info.ApplyCommand.Execute().Wait();
            Assert.Equal(PopupTypes.PreAccessoriesInfo, Assert.Single(closed));
            Assert.False(popups.IsPopupActiv);
            popups.Dispose();
        }

        /// <summary>
        /// The summary's row of the rack, whose slots but the CPU's are empty, lists the CPU below it, not the rack again.
        /// </summary>
        [Fact]
        public void TheSummaryOfARackWithEmptySlots_ListsItsArticles_NotTheRackItself()
        {
            var rack = Env.Graph.GetRacks(_device).Single();

            Assert.Equal(new[] { "6ES7511-1AK02-0AB0" }, new SummaryItemViewModel(_core, rack).SummaryItems.Select(item => item.Mlfb));
        }

        /// <summary>
        /// In the program's container: File > New's options (as its initial rule adds them), an S7-1500 from New Device
        /// selected, then the configurator's tab. The module's state handler builds the configurator with its option
        /// area over the solution's options, the catalogue and the popup manager.
        /// </summary>
        [Fact]
        public void TheConfigurator_OpensOnANewProjectsS71500_WithItsOptionArea()
        {
            var locator = ServiceLocator.Current;
            var container = ProgramContainer.Create(typeof(AppSettings).Assembly);
            try
            {
                ProgramContainer.RegisterStatisticsBeforeWpf(container);
                FactoryPlugins.RegisterWithoutWpfServices(container);
                container.RegisterType<INavigationManager, NavigationManager>(new ContainerControlledLifetimeManager(), new InjectionConstructor(
                    container.Resolve<IMessenger>(), container.Resolve<ILogger>(), container.Resolve<ISolutionGraph>(),
                    container.Resolve<IProductApplicationService>(), container.Resolve<IChangeTrackingService>(), null));
                var graph = container.Resolve<ISolutionGraph>();
                var texts = container.Resolve<ITextProvider<string>>();
                var solution = graph.CreateSolution("Solution");
                var options = ConfigurationOptionHelper.CreateNewContainerIfNeeded(solution, graph);
                ConfigurationOptionHelper.AddBaseOptionIfNeeded(graph, texts);
                ConfigurationOptionHelper.AddDefaultOptionsIfNeeded(options, graph, texts);
                var device = container.Resolve<IDeviceFactoryService>().GetFactory("S7_1500", graph).CreateDevice(graph.CreateProject(solution, "Line 1"), "PLC_1");
                container.Resolve<ModularDeviceConfiguratorModule2>().Initialize();
                var app = container.Resolve<IStateMachineClientApplication>();
                var business = container.Resolve<IStateMachineClientBusiness>();
                app.Process(new ApplicationModulesLoadedTechMessage(this));
                app.Process(new ApplicationLoadedTechMessage(this));
                business.Process();
                business.Process(new DevicesSelectedMessage(this, device));

                app.Process(new ProjectModuleSelectedTechMessage(this, ModularDeviceConfiguratorModule2.ApplicationModuleName));

                var master = (MasterViewModel)container.Resolve<INavigationManager>().GetViewModelForModule(ModularDeviceConfiguratorModule2.ApplicationModuleName);
                Assert.Equal(4, Assert.IsType<ConfigurationOptionSelectionViewModel>(master.ConfiguratorArea.ConfigurationOptionArea).OptionItems.Count);
                Assert.NotNull(master.CatalogArea);
                Assert.NotNull(master.PopupManagerArea);
            }
            finally
            {
                // Leaving the tab disposes the areas, which listen to the configurator's static events.
                container.Resolve<IMessenger>().Publish(new AppModuleUnselectedTechMessage(this, ModularDeviceConfiguratorModule2.ApplicationModuleName));
                ServiceLocator.SetAction(() => locator);
            }
        }
    }
}
