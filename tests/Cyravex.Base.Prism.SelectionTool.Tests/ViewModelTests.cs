/*
 * Tests the base modules' view models and the helpers behind them by building them from their
 * factories or constructors over services resolved through ProgramServices, then asserting on what
 * a view would bind. Most tests first create a project with ProgramServices.NewProject and fill
 * the resolved solution graph with stations, modules or configuration options. Where selection
 * matters, the state machine business is started with a bare Process() and then given a selection
 * message, so view models can read the selected device from the current state. Internal view
 * models are reached by reflection (Bound, Activator, GetEvent). Where a view model would pull in
 * UI types, the test drives the factory, calculator or model it hands its work to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Cyravex.Base.AppComponents.Rules;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleSelector.Models;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleSelector.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleSelector.ViewModels;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Compare;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ConfigurationOptions;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ConfigurationOptions.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ConfigurationOptions.ViewModels;
using Cyravex.Base.Prism.SelectionTool.BaseModules.DeviceOverview;
using Cyravex.Base.Prism.SelectionTool.BaseModules.DeviceOverview.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.DeviceOverview.ViewModel;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Feedback;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Feedback.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Feedback.ViewModels;
using Cyravex.Base.Prism.SelectionTool.BaseModules.IoLinkConfigurator.Helper;
using Cyravex.Base.Prism.SelectionTool.BaseModules.OptimizeOrderList;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ProjectDeviceProperties.Model;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ProjectDeviceProperties.ViewModel;
using Cyravex.Base.Prism.SelectionTool.BaseModules.RulesViewer;
using Cyravex.Base.Prism.SelectionTool.BaseModules.RulesViewer.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.SoftwareForHardware;
using Cyravex.Base.Prism.SelectionTool.BaseModules.SoftwareForHardware.ViewModels;
using Cyravex.Base.Prism.SelectionTool.Commands.Business.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.ImageGenerator.ViewModel;
using Cyravex.Base.Prism.SelectionTool.Services;
using Cyravex.Base.Services;
using Cyravex.Base.Services.Resources;
using Cyravex.Base.Text;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.Graphics;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.Business.SelectionTool.States;
using Cyravex.Collections.Generic;
using Cyravex.ComponentModel;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.Rule;
using Cyravex.Text;
using Xunit;

namespace Cyravex.Base.Prism.SelectionTool.Tests
{
    /// <summary>
    /// The base modules' view models beneath their views, through their factories, over the program's services.
    /// </summary>
    public class ViewModelTests
    {
        /// <summary>
        /// Every module and the station are marked IsOrder so that they count as ordered when
        /// GetAllOrderItems collects the items.
        /// </summary>
        [Fact]
        public void OptimizeOrderList_OffersThePackArticle_AndSwapsTheFullPacks()
        {
            var project = ProgramServices.NewProject();
            var graph = ProgramServices.Resolve<ISolutionGraph>();
            var station = graph.CreateDevice(project, "ET", "ET200_SP");
            station.IsOrder = true;
            for (var i = 0; i < 23; i++)
            {
                graph.CreateModule(station, "6ES7131-6BF00-0AA0").IsOrder = true;
            }
            // The order items are copied into a list before the presenter is built, and that list
            // is what the presenter optimizes.
            var items = ProgramServices.Resolve<IOrderItemsService>().GetAllOrderItems(graph).ToList();
            var presenter = OptimizeOrderListPresenterFactory.GetOrderListPresenter(graph, ProgramServices.Resolve<IProductService>(), items);

            // Refresh must run first: it computes the offered optimizations, and
            // ExecuteSelectedOptimizations applies only those offers. The assertion shows the pack
            // offer is applied without being ticked, so Refresh leaves it selected.
            presenter.Refresh();
            // Traced: of the 23 single pieces, 20 go to the pack article as 2 packs and 3 stay
            // single. The expected string joins each article number with its AllArticleCount, in
            // that order.
            presenter.ExecuteSelectedOptimizations();

            // 23 pieces: two packs of ten and three single pieces.
            Assert.Equal("6ES7131-6BF00-0AA0=3 6ES7131-6BF00-2AA0=2", string.Join(" ", presenter.OptimizedOrderItems.Select(item => item.ArticleMlfb + "=" + item.AllArticleCount)));
        }

        /// <summary>
        /// A single ordered module is enough for the optimizer to make exactly one offer.
        /// </summary>
        [Fact]
        public void OptimizeOrderList_ResetAndRefresh_ChangeTheOffersInTheListItsViewHolds()
        {
            var graph = ProgramServices.Resolve<ISolutionGraph>();
            var station = graph.CreateDevice(ProgramServices.NewProject(), "ET", "ET200_SP");
            station.IsOrder = true;
            graph.CreateModule(station, "6ES7131-6BF00-0AA0").IsOrder = true;
            var items = ProgramServices.Resolve<IOrderItemsService>().GetAllOrderItems(graph).ToList();
            var presenter = OptimizeOrderListPresenterFactory.GetOrderListPresenter(graph, ProgramServices.Resolve<IProductService>(), items);
            presenter.Refresh();
            // The list is fetched once and kept, as a view's binding would keep it. The assertions
            // below pass only if Reset and Refresh empty and refill this same instance rather than
            // replacing it.
            var shown = (System.Collections.IList)Bound(presenter, "Optimizations");

            // Reset drops every offer from the held list.
            presenter.Reset();
            Assert.Empty(shown);
            // Refresh rebuilds the one offer for the single module in that same list.
            presenter.Refresh();
            Assert.Single(shown);
        }

        [Fact]
        public void DeviceOverview_ListsTheDevices_AndSelectsTheOneSelectedInTheSolution_WhoseChoiceGoesBackToIt()
        {
            // Both stations exist before the presenter is built, and the selection is sent first.
            // Refresh therefore has to pick up the selected device from the business state, not
            // from a later message.
            var project = ProgramServices.NewProject();
            var first = ProgramServices.S7300Station(project, "Station_1");
            var second = ProgramServices.S7300Station(project, "Station_2");
            var business = ProgramServices.Resolve<IStateMachineClientBusiness>();
            // Process() without a message starts the state machine; the DevicesSelectedMessage
            // then makes the second station the current selection.
            business.Process();
            business.Process(new DevicesSelectedMessage(this, second));
            // The factory's result is cast so that DeviceAreas and SelectedDeviceItem can be read
            // and set directly.
            var presenter = (DeviceOverviewViewModel)DeviceOverviewPresenterFactory.GetDeviceOverviewPresenter(new DeviceOverviewMetaInfos(ProgramServices.Resolve<ILogger>(), ProgramServices.Resolve<ISolutionGraph>())
            {
                ProductService = ProgramServices.Resolve<IProductService>(), StateMachineClientBusiness = business, Messenger = ProgramServices.Resolve<IMessenger>(),
                Graphics = new Dictionary<string, string>(), DeviceDescriptionIsDeviceTypeId = true, CanUpdateFromOutside = true, CanNavigate = true
            });

            presenter.Refresh();
            // The areas come in the order the stations were created, not in the order they were
            // selected.
            Assert.Equal(new[] { first, second }, presenter.DeviceAreas.Select(area => area.Device));
            Assert.Same(second, presenter.SelectedDeviceItem.Device);

            // Assigning the selection goes back through the business: afterwards the current state
            // is a DevicesSelectedState on the first station.
            presenter.SelectedDeviceItem = presenter.DeviceAreas[0];
            Assert.Same(first, ((DevicesSelectedState)business.GetCurrentState()).Device);
        }

        /// <summary>
        /// A property of an internal view model, as its view binds it.
        /// </summary>
        private static object Bound(object viewModel, string property)
        {
            // Only public instance properties are found. A misspelled name makes GetProperty
            // return null, so the test fails with a NullReferenceException rather than an
            // assertion message.
            return viewModel.GetType().GetProperty(property).GetValue(viewModel);
        }

        [Fact]
        public void RulesViewer_ShowsTheMostSevereStateOfItsDevice_AsTheRulesReportIt()
        {
            // The receiver is resolved from the container, so the violations reported through it
            // reach the presenter built below.
            var project = ProgramServices.NewProject();
            var device = ProgramServices.S7300Station(project, "Station_1");
            var receiver = ProgramServices.Resolve<IViolationReceiver>();
            var presenter = RulesPresenterFactory.GetPresenter(new RulesMetaInfos { ShowDeviceName = true });
            var command = (ICommand)Bound(presenter, "ShowRulesCommand");
            // Before Refresh gives the presenter a device, there are no rules to show and the
            // command is disabled.
            Assert.False(command.CanExecute(null));

            // The presenter is bound to the device before any violation is reported, so the later
            // report is what changes its state.
            presenter.Refresh(device);
            // Two violations of the same device, one of type Info and one of type Error, their
            // rule names built by appending the type to a common prefix. The empty conformity
            // array reports no rule as satisfied.
            receiver.UpdateRuleConstraintViolations(new[] { device }, new[] { "Info", "Error" }.Select(type => new RuleConstraintViolation(device, new Rule.Rule { Name = "Cyravex.SelectionTool.Business.Rules." + type, RuleType = type })), new RuleConformity[0]);

            // Traced: of Info and Error the state shows Error; the status text is the device name
            // because ShowDeviceName is set; and with violations present the command can now run.
            Assert.Equal(new object[] { "Error", "Station_1", true }, new[] { Bound(presenter, "RuleState"), Bound(presenter, "RuleStatusText"), command.CanExecute(null) });
        }

        [Fact]
        public void RulesViewer_AnAcknowledgedNetworkRule_IsAcknowledgedNoMoreWhenItsViewModelTakesItBack()
        {
            var project = ProgramServices.NewProject();
            var device = ProgramServices.S7300Station(project, "Station_1");
            // A new service instance is used on its own, so no acknowledgement from other tests
            // can be present.
            var service = new RuleViolationsInformationService();
            var violation = new RuleConstraintViolation(device, new Rule.Rule { Name = "Cyravex.SelectionTool.Business.Rules.Networks.IoController.OtherDeviceCanBeMasterRule", RuleType = "Info" });
            // Acknowledging marks this violation; the assertion checks that the mark is visible
            // through IsViolationAcknowledged.
            service.OnAcknowledgeCommandExecute(violation);
            Assert.True(service.IsViolationAcknowledged(violation));

            // As the rule's view model does when its acknowledgement is unticked.
            service.DisableAcknowledged(new[] { violation }, service.GetRuleName(violation));
            // DisableAcknowledged, given the rule name from GetRuleName, removes the
            // acknowledgement of the listed violation.
            Assert.False(service.IsViolationAcknowledged(violation));
        }

        /// <summary>
        /// Beneath the IO-Link configurator: its items show the chosen article's graphic (WPF), so the
        /// change its list makes to a master's port is taken from the calculator it hands the list to.
        /// </summary>
        [Fact]
        public void IoLinkConfigurator_ReplacesChangedArticlesOfAPort_RemovesEmptiedOnes_AndAddsNewPorts()
        {
            // The master gets three modules in the order KEEP, EMPTIED, CHANGED, so modules[1] is
            // EMPTIED and modules[2] is CHANGED in the assertion below.
            var project = ProgramServices.NewProject();
            var graph = ProgramServices.Resolve<ISolutionGraph>();
            var master = graph.CreateDevice(project, "Master", "IoLink");
            var modules = new[] { "KEEP", "EMPTIED", "CHANGED" }.Select(mlfb =>
            {
                var module = graph.CreateModule(master, mlfb);
                // Each module is given one IO-Link network interface named X1, built with the
                // interface helper the configurator itself uses.
                ArticleHelper.AddNetworkInterfaceAndPorts(graph, module, SolutionFactory.CreateNetworkInterface("X1", "IoLink", 1, false), null);
                return module;
            }).ToList();
            // The edited port lists one article per index: index 0 is unchanged (KEEP), index 1 is
            // emptied with an empty article number, and index 2 changes from CHANGED to NEW.
            var port = new[] { new IoLinkArticle("KEEP", null, 0), new IoLinkArticle("", null, 1), new IoLinkArticle("NEW", null, 2) };

            // Only device address 0 is paired with the existing master; address 1 has no master in
            // the list and is treated as new.
            var delta = IoLinkCalculator.GetAddRemoveIoDevices(new[] { new IoLinkDevice(0, port), new IoLinkDevice(1, new[] { new IoLinkArticle("OTHER", null, 0) }) },
                new[] { Tuple.Create(master, 0) }, graph);

            // Traced: KEEP matches its module and stays; the emptied index removes EMPTIED, and
            // the changed index removes CHANGED, in module order.
            Assert.Equal(new[] { modules[1], modules[2] }, delta.ArticlesToRemove);
            // NEW is added as a device at address 0 holding only the replacement article, and the
            // unpaired address 1 is added whole with OTHER.
            Assert.Equal(new[] { "0:NEW", "1:OTHER" }, delta.DevicesToAdd.Select(device => device.Address + ":" + string.Join(",", device.IoLinkArticles.Select(article => article.Mlfb))));
        }

        [Fact]
        public void ConfigurationOptions_ListTheSolutionsOptionsInOrder_TheSelectedOnesTicked()
        {
            var project = ProgramServices.NewProject();
            var graph = ProgramServices.Resolve<ISolutionGraph>();
            var device = ProgramServices.S7300Station(project, "Station_1");
            // The option container has to exist in the graph before AddConfigurationOption can add
            // options to it.
            ConfigurationOptionHelper.CreateNewContainerIfNeeded(graph.GetSolution(), graph);
            // Variant B is added before Variant A, so the expected order shows insertion order,
            // not sorted names.
            ConfigurationOptionHelper.AddConfigurationOption(graph, SolutionFactory.CreateConfigurationOption("Variant B", ""));
            var selected = SolutionFactory.CreateConfigurationOption("Variant A", "");
            ConfigurationOptionHelper.AddConfigurationOption(graph, selected);
            // Ticking an option runs a business command, whose context (017's SolutionGraphAppComponent)
            // needs the dialog service (WPF): the option is selected as that command selects it.
            selected.Selected = true;
            // ConfigurationSelection makes the factory return the selection area, and the cast
            // gives access to OptionItems and SelectedOptionsText. CurrentDevice is the station
            // the options are shown for.
            var area = (ConfigurationOptionSelectionViewModel)ConfigurationOptionFactory.GetConfigurationOptionArea(new ConfigurationOptionsMetaInfo(ProgramServices.Resolve<ITextProvider<string>>(), graph,
                ProgramServices.Resolve<IChangeTrackingService>(), true, ProgramServices.Resolve<IProductService>()) { ConfigurationOptionType = ConfigurationOptionType.ConfigurationSelection, CurrentDevice = device });

            // Each item is rendered as name and tick state; only the option whose Selected flag
            // was set is ticked.
            Assert.Equal(new[] { "Variant B:False", "Variant A:True" }, area.OptionItems.Select(item => item.OptionName + ":" + item.IsChecked));
            // The summary text names only the ticked option.
            Assert.Equal("Variant A", area.SelectedOptionsText);
        }

        [Fact]
        public void ConfigurationOptionEditor_RenamingToAnExistingNameWithATrailingSpace_KeepsTheNamesUnique()
        {
            ProgramServices.NewProject();
            var graph = ProgramServices.Resolve<ISolutionGraph>();
            ConfigurationOptionHelper.CreateNewContainerIfNeeded(graph.GetSolution(), graph);
            // Two options named Variant A and Variant B exist before the editor is built.
            ConfigurationOptionHelper.AddConfigurationOption(graph, SolutionFactory.CreateConfigurationOption("Variant A", ""));
            ConfigurationOptionHelper.AddConfigurationOption(graph, SolutionFactory.CreateConfigurationOption("Variant B", ""));
            // ConfigurationEditor makes the factory return the editing view model.
            var editor = (EditConfigurationOptionViewModel)ConfigurationOptionFactory.GetConfigurationOptionArea(new ConfigurationOptionsMetaInfo(ProgramServices.Resolve<ITextProvider<string>>(), graph,
                ProgramServices.Resolve<IChangeTrackingService>(), true, ProgramServices.Resolve<IProductService>()) { ConfigurationOptionType = ConfigurationOptionType.ConfigurationEditor });

            // The selection decides which option the text edit applies to.
            editor.SelectedOption = editor.OptionItems.Single(item => item.OptionName == "Variant B");
            // The new text differs from the existing name only by a trailing space.
            editor.SelectedOptionText = "Variant A ";

            // Traced: the rename is not applied, so B keeps its name and the graph never holds a
            // second Variant A.
            Assert.Equal(new[] { "Variant A", "Variant B" }, graph.GetConfigurationOptions().Select(option => option.Name));
        }

        [Fact]
        public void ProjectProperties_ListTheProjectsDevices_ADoubleClickedOneIsSelected()
        {
            var project = ProgramServices.NewProject();
            ProgramServices.S7300Station(project, "Station_1");
            var second = ProgramServices.S7300Station(project, "Station_2");
            var business = ProgramServices.Resolve<IStateMachineClientBusiness>();
            // The state machine is started with no device selected, so the selection asserted
            // later can only come from the double-click command.
            business.Process();

            // The view model is built directly over a model whose SummaryItem is the project, the
            // same project passed as its second argument.
            var properties = new ProjectDevicePropertiesProjectViewModel(new ProjectDevicePropertiesModel { SummaryItem = project }, project);

            // The overview lists the project's devices in creation order.
            Assert.Equal(new[] { "Station_1", "Station_2" }, properties.DeviceOverviewItems.Select(item => item.Device.Name));
            // Executing the command with the second item selects that device in the business.
            properties.DoubleClickOnDeviceCommand.Execute(properties.DeviceOverviewItems[1]);
            Assert.Same(second, ((DevicesSelectedState)business.GetCurrentState()).Device);
        }

        /// <summary>
        /// Beneath the properties page's software buttons: its view model holds WPF types (Visibility), so
        /// NewSoftwareCommand's parameter is taken to the factory its execute hands it to.
        /// </summary>
        [Fact]
        public void DeviceProperties_EngineeringSoftware_OffersTheSelectedControllerItsEngineeringSoftware()
        {
            var device = ProgramServices.S7300Station(ProgramServices.NewProject(), "Station_1");
            var business = ProgramServices.Resolve<IStateMachineClientBusiness>();
            business.Process();
            // The station is selected before the factory runs, so the area offers software for the
            // selected controller.
            business.Process(new DevicesSelectedMessage(this, device));

            // The key picks the engineering software content; the cast gives access to the
            // per-software view models.
            var area = (SoftwareForHardwareViewModel)SoftwareForHardwareFactory.GetSoftwareContentArea("EngineeringSoftware");

            // Three offers in a fixed order, and only the first is enabled for this controller.
            Assert.Equal("STEP7V14:True WinCCV14:False OpenDevelopmentKit:False", string.Join(" ", area.NewSoftwareViewModels.Select(item => item.DeviceTypeId + ":" + item.IsEnabled)));
        }

        /// <summary>
        /// The images of a station's slots, its CPU's and an empty one's: the data has no picture of
        /// the CPU, and the empty slot has no default image.
        /// </summary>
        [Fact]
        public void ArticleImages_OfARacksSlots_AreLookedUpInTheProductData()
        {
            var device = ProgramServices.S7300Station(ProgramServices.NewProject(), "Station_1");

            // One article-number list per slot: the CPU's slot has one article, and the empty slot
            // has an empty list.
            var images = new ArticleImageViewModel(device, new[] { new[] { "6ES7314-1AG14-0AB0" }, new string[0] });

            // Both slots get zero images: the CPU has no picture in the data, and the empty slot
            // gets no default.
            Assert.Equal(new[] { 0, 0 }, images.ArticleImageItemViewModels.Select(item => item.ImageXamls.Count));
        }

        /// <summary>
        /// Beneath the catalog's wizard options: the configuration wizard service their core edits
        /// through, on the definition of an OpenDevelopmentKitTarget whose "Colour" group is given an
        /// assistant product type the data defines no graph for.
        /// </summary>
        [Fact]
        public void ConfigurationWizard_EditingNextToAnAssistantTypeWithoutAGraph_KeepsTheDefinition()
        {
            var graph = ProgramServices.Resolve<ISolutionGraph>();
            var device = graph.CreateDevice(ProgramServices.NewProject(), "Kit", "OpenDevelopmentKitTarget");
            // The last three constructor arguments are passed as null.
            var wizard = new ConfigurationWizardService(ProgramServices.Resolve<IChangeTrackingService>(), ProgramServices.Resolve<IProductService>(), ProgramServices.Resolve<ILocaleTextService>(),
                ProgramServices.Resolve<ILocaleAppComponent>(), ProgramServices.Resolve<ILogger>(), graph, ProgramServices.Resolve<IMessenger>(), ProgramServices.Resolve<IXmlResourceService>(), null, null, null);
            // The returned graph is cast to the concrete type for its group and option queries;
            // the out value is discarded.
            var definition = (ProductDefinitionGraph)wizard.GetProductDefinitionGraph(device, out _);
            // The start group has exactly one child group, which is the Colour group; Single
            // throws if that ever changes.
            var colour = definition.GetGroupsFromParent((Group)wizard.GetStartGroup(definition, device)).Single();
            var type = ProductDefinitionFactory.CreateGroup("Unknown");
            // The new group is marked as an active, visible assistant type and as a product type.
            // Its name matches no definition graph in the data.
            type.DefaultActive = type.DefaultVisible = type.IsAssistentType = true;
            type.ProductType = true;
            definition.AddSubGroups(colour, type);
            // Colour has exactly one option, whose value named blue is edited below.
            var option = definition.GetOptionsFromGroup(colour).Single();

            wizard.EditOption(definition, option, definition.GetOptionValues(option).Single(value => value.Name == "blue"), true, 0);

            // After the edit, the added group is still Colour's only subgroup, so the definition
            // was neither rebuilt nor pruned.
            Assert.Equal(new[] { "Unknown" }, definition.GetGroupsFromParent(colour).Select(group => group.Name));
        }

        /// <summary>
        /// The graph with graph path values of an S7-300 station, whose family the data has no definition
        /// graph for.
        /// </summary>
        [Fact]
        public void ConfigurationWizard_GraphWithPathValuesOfAFamilyWithoutAGraph_IsNone()
        {
            var device = ProgramServices.S7300Station(ProgramServices.NewProject(), "Station_1");
            var wizard = new ConfigurationWizardService(ProgramServices.Resolve<IChangeTrackingService>(), ProgramServices.Resolve<IProductService>(), ProgramServices.Resolve<ILocaleTextService>(),
                ProgramServices.Resolve<ILocaleAppComponent>(), ProgramServices.Resolve<ILogger>(), ProgramServices.Resolve<ISolutionGraph>(), ProgramServices.Resolve<IMessenger>(),
                ProgramServices.Resolve<IXmlResourceService>(), null, null, null);

            // An empty set of graph path values is passed; the result is null because the
            // station's family has no definition graph.
            Assert.Null(wizard.GetProductDefinitionGraphWithGraphPathValues(device, new KeyValuePair<string, IScalarTypeDictionary<string, object>>[0], out _));
        }

        /// <summary>
        /// Beneath the catalog's filter bar: its option view model is internal, so it is built as the
        /// configuration wizard bar builds a performance option, and its change event is counted.
        /// </summary>
        [Fact]
        public void CatalogFilterOption_ClearingATickedBooleanOption_AnnouncesTheChange()
        {
            // A boolean option that starts with no value.
            var option = new BooleanOption("Fanless", string.Empty, string.Empty);
            // The type is looked up by full name. If the name no longer matches, GetType returns
            // null and CreateInstance throws before any assertion runs.
            var type = typeof(ConfigurationOptionFactory).Assembly.GetType("Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels.Details.Filters.FilterOptionViewModel");
            // The constructor arguments are the option, a single-choice category, null, and a text
            // key prefix.
            var filterOption = Activator.CreateInstance(type, option, new SelectionCategory("Cooling", "Single"), null, "ConfigurationWizard.Ipc.");
            var changes = new List<object>();
            var optionChanged = type.GetEvent("OptionChanged");
            // The handler is the changes list's Add method, bound to that list, so each raise of
            // the event appends one entry.
            optionChanged.AddEventHandler(filterOption, Delegate.CreateDelegate(optionChanged.EventHandlerType, changes, typeof(List<object>).GetMethod("Add")));

            // Setting True and then clearing with null are two distinct changes.
            type.GetProperty("Value").SetValue(filterOption, "True");
            type.GetProperty("Value").SetValue(filterOption, null);

            // Each of the two assignments raises OptionChanged once.
            Assert.Equal(2, changes.Count);
            // Clearing the filter option also clears the Value of the underlying option.
            Assert.Null(option.GetProperty("Value"));
        }

        [Fact]
        public void Feedback_WithNoEditionChosen_LinksToTheSupportRequestPage()
        {
            // No edition is chosen in the resolved editions service when the presenter is built.
            var presenter = FeedbackPresenterFactory.GetPresenter(new FeedbackMetaInfos
            {
                EditionService = ProgramServices.Resolve<IEditionsService>(), LocaleAppComponent = ProgramServices.Resolve<ILocaleAppComponent>(), Logger = ProgramServices.Resolve<ILogger>(),
                Messenger = ProgramServices.Resolve<IMessenger>(), TextProvider = ProgramServices.Resolve<ITextProvider<string>>()
            });

            // The feedback view model offers a single link, a tuple of its title and its address.
            Assert.Equal(Tuple.Create("Support request", "https://support.vendor.example/my/de/en/requests#createRequest"), Assert.IsType<FeedbackViewModel>(presenter).Links.Single());
        }

        /// <summary>
        /// The article selector's information on an article of the data, which names no minimum order quantity.
        /// The graphic comes from GetGraphic, as the presenter it would build otherwise is a WPF view model.
        /// </summary>
        [Fact]
        public void ArticleInformation_ShowsTheMinimumOrderQuantityWithItsUnit()
        {
            var graph = ProgramServices.Resolve<ISolutionGraph>();
            var device = graph.CreateDevice(ProgramServices.NewProject(), "ET", "ET200_SP");
            // GetGraphic returns a bare Graphic built from the article number, so no graphic
            // presenter is created.
            var model = new ArticleSelectorModel(new ArticleSelectorMetaInfos(ProgramServices.Resolve<ILogger>())
            {
                ProductService = ProgramServices.Resolve<IProductService>(),
                TextAppComponent = ProgramServices.Resolve<ITextAppComponent>(), LocalAppComponent = ProgramServices.Resolve<ILocaleAppComponent>(),
                CommercialService = ProgramServices.Resolve<ICommercialService>(), SolutionGraph = graph, GetGraphic = (mlfb, deviceType) => new Graphic(mlfb)
            }) { CurrentDevice = device };
            // The information view model is created before an article is chosen, so it has to
            // react to the CurrentArticle change on its model.
            var information = new ArticleInformationViewModel(model);

            // The catalog item is an article of the data; its description is passed along with it.
            model.CurrentArticle = new CatalogItem("6ES7131-6BF00-0AA0", "DI 8x24VDC", null, CatalogItem.CatalogItemTypes.Article);

            // With no minimum order quantity in the data, the text shows a quantity of 1 with its
            // unit.
            Assert.Equal("1 piece", information.PackageUnit);
        }

        /// <summary>
        /// The article compare with its group selector, refreshed as the assistant's compare chooser does
        /// (product groups ignored): one article added, then another, then the second taken back.
        /// </summary>
        [Fact]
        public void ArticleCompare_WithGroupsIgnored_KeepsOneGroupOverSeveralRefreshes_FromWhichAnArticleIsRemoved()
        {
            // The result is discarded; resolving it here has the container build the product
            // service before the compare area is created.
            ProgramServices.Resolve<IProductService>();
            // The object array passes the default task scheduler and the group selector option;
            // the final argument is null.
            var area = TechnicalCompareFactory.GetTechnicalCompareArea(true, new object[] { TaskScheduler.Default, TechnicalCompareOptions.Groupselector }, null);

            // The first refresh adds one article and removes none.
            area.Refresh(new List<string> { "6ES7131-6BF00-0AA0" }, new List<string>(), false, true);
            // The second refresh adds a second article while the first stays.
            area.Refresh(new List<string> { "6ES7131-6BF00-2AA0" }, new List<string>(), false, true);
            // The third refresh removes the second article again, leaving only the first.
            area.Refresh(new List<string>(), new List<string> { "6ES7131-6BF00-2AA0" }, false, true);

            // The groups are read through their bound property, as the view would see them.
            var groups = ((System.Collections.IEnumerable)Bound(area, "AvailableProductGroups")).Cast<object>().ToList();
            // Traced: after adding 0AA0, adding 2AA0 and removing 2AA0, only 0AA0 remains across
            // all groups.
            Assert.Equal("6ES7131-6BF00-0AA0", string.Join(" ", groups.SelectMany(group => ((System.Collections.IEnumerable)Bound(group, "Articles")).Cast<object>().Select(article => Bound(article, "Mlfb")))));
            // Ignoring product groups keeps everything in one group over all three refreshes.
            Assert.Single(groups);
        }
    }
}
