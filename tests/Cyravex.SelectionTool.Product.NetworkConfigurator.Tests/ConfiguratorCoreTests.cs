/*
 * Tests of the network configurator's shared core, run against a plant graph resolved from one
 * static program container. The core and the container are shared by all tests, so the constructor
 * rebuilds the starting state for each test: it empties the graph, adds a solution holding one
 * project, resets the core and selects the logical view. Tests then build devices, modules and
 * networks through the graph and drive either the core or view models built on it: properties view
 * models from CreatePropertiesViewModel, and the diagram's ConfiguratorViewModel. They check what
 * each view would show, and dispose any diagram they create.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleChooser.ViewModels;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.MainUIModule;
using Cyravex.SelectionTool.Product.NetworkConfigurator.Core;
using Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.AdditionalInformation.Popups;
using Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.AdditionalInformation.Properties;
using Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.Configurator;
using Cyravex.Tests.Shared;
using Microsoft.Practices.Unity;
using Xunit;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Tests
{
    /// <summary>
    /// The state the three network views (logical, physical, 24 V DC) share, over a plant graph in
    /// the program's container (behind the service locator), on the shipped data. Creating a power
    /// supply and connecting networks run business commands, which wait for the solution graph app
    /// component (WPF dialogs), and the views' placement uses WPF points: tested beneath them.
    /// </summary>
    public class ConfiguratorCoreTests
    {
        // The core is one for the program and keeps the graph it was first given.
        private static readonly UnityContainer Container = ProgramContainer.Create(typeof(AppSettings).Assembly);
        private readonly ISolutionGraph _graph;
        /// <summary>
        /// GetInstance returns the same core for every test. Field initializers run before the
        /// constructor, so this instance still holds what earlier tests left until the constructor
        /// resets it.
        /// </summary>
        private readonly ConfiguratorCore _core = ConfiguratorCore.GetInstance();
        private readonly Project _line;

        public ConfiguratorCoreTests()
        {
            // Resolved again for each test from the static container.
            _graph = Container.Resolve<ISolutionGraph>();
            // Emptied first, so that devices and networks from earlier tests don't show up in
            // GetNetworks or in the not-placed device lists.
            _graph.Clear();
            var solution = SolutionFactory.CreateSolution("Plant");
            _graph.Add(solution);
            // The project is stored while it is added, because the tests create their devices
            // under it.
            _graph.Add(solution, _line = SolutionFactory.CreateProject("Line"));
            // Reset runs after the graph is rebuilt. The power-supply test shows that it also
            // withdraws the offer of an unconnected supply.
            _core.Reset();
            // The logical view is the default; tests that need the 24 V view switch to it
            // themselves.
            _core.CurrentConfiguratorType = ConfiguratorTypes.Logical;
        }

        [Fact]
        public void EachView_ShowsItsOwnNetworks_AndListsTheDevicesNotPlacedInIt()
        {
            var plc = _graph.CreateDevice(_line, "PLC", "S7_1500");
            var hmi = _graph.CreateDevice(_line, "HMI", "Panels");
            foreach (var type in new[] { NetworkTypes.Profinet, NetworkTypes.Dc24Volt })
            {
                SolutionHelper.AddNetwork(_graph, _graph.GetSolution(), SolutionFactory.CreateNetwork(type));
            }
            // Placement is kept separately for each view. Only the logical view places the PLC, so
            // in the 24 V view both devices are still unplaced.
            plc.LogicalNetworkProperties.Placement = true;
            // The zoom is set in the logical view and read back after the switch to the 24 V view,
            // which shows that it survives the change of view.
            _core.SetZoomFactor(2);

            // Both networks sit in the same solution, yet GetNetworks returns only the one whose
            // type belongs to the current view.
            Assert.Equal(new[] { NetworkTypes.Profinet }, _core.GetNetworks().Select(n => n.NetworkType));
            Assert.Equal(new[] { hmi }, _core.GetOrderedNotPlacedDevices(_line));

            _core.CurrentConfiguratorType = ConfiguratorTypes.Dc24Volt;
            Assert.Equal(new[] { NetworkTypes.Dc24Volt }, _core.GetNetworks().Select(n => n.NetworkType));
            // Sequences are compared exactly, so this also checks the order
            // GetOrderedNotPlacedDevices gives.
            Assert.Equal(new[] { hmi, plc }, _core.GetOrderedNotPlacedDevices(_line));
            Assert.Equal(2, _core.GetZoomFactor());
        }

        [Fact]
        public void AnUnconnectedPowerSupply_IsOfferedOnlyInThe24VoltView_WithAProjectSelected()
        {
            _core.SelectedProjects.Add(_line);
            // A project is selected, but the logical view still refuses the supply.
            Assert.False(_core.CanCreateUnconnectedPowerSupply());

            _core.CurrentConfiguratorType = ConfiguratorTypes.Dc24Volt;
            Assert.True(_core.CanCreateUnconnectedPowerSupply());

            // After Reset the offer is gone, although the project was added to SelectedProjects
            // before it.
            _core.Reset();
            Assert.False(_core.CanCreateUnconnectedPowerSupply());
        }
    
        [Fact]
        public void RemovingAnElementFromTheSelection_TellsTheViews_OnlyWhenItWasSelected()
        {
            var plc = _graph.CreateDevice(_line, "PLC", "S7_1500");
            var hmi = _graph.CreateDevice(_line, "HMI", "Panels");
            _core.SelectedObjects = new object[] { plc, hmi };
            var seen = new List<IEnumerable<object>>();
            // The handler receives the selection as it stands after the change.
            _core.SelectedObjectsChanged += seen.Add;

            _core.RemoveSelectedIdentifiable(plc);
            // The second removal finds the PLC already gone. Single below proves that it raised no
            // event.
            _core.RemoveSelectedIdentifiable(plc);
            // Unsubscribed because the core outlives this test.
            _core.SelectedObjectsChanged -= seen.Add;

            Assert.Equal(new object[] { hmi }, Assert.Single(seen));
            // A project has no properties view in the network configurator.
            Assert.Null(_core.CreatePropertiesViewModel(_core, _line));
        }

        [Fact]
        public void AProfibusInterfaceSelected_OffersItsRunningModes_AndTakesTheChosenOne()
        {
            var plc = _graph.CreateDevice(_line, "PLC_1", "S7_300");
            // A rack with the single slot "2", holding the CPU module.
            var cpu = _graph.CreateModule(_graph.CreateSlots(_graph.CreateRack(plc, "6ES7390-1AB60-0AA0"), new[] { "2" }).Single(), "6ES7315-2AH14-0AB0");
            // Single asserts that the CPU's article has exactly one network interface.
            var networkInterface = Container.Resolve<IProductService>().GetNetworkInterfacesWithNetworkPorts(cpu.Mlfb).Keys.Single();
            _graph.AddNetworkInterfaceAndPorts(cpu, networkInterface);

            // For a network interface the core builds a NetworkInterfacePropertiesViewModel.
            var area = ((NetworkInterfacePropertiesViewModel)_core.CreatePropertiesViewModel(_core, networkInterface)).NetworkTypeArea;
            Assert.Equal(new[] { "Master", "Slave" }, area.RunningModes);
            // The choice made in the view model is written through to the interface itself.
            area.SelectedRunningMode = "Slave";
            Assert.Equal("Slave", networkInterface.RunningMode);
        }

        [Fact]
        public void APowerSupplysEdit_ShowsItsPopupInTheDiagram_UntilThePopupCloses()
        {
            _core.CurrentConfiguratorType = ConfiguratorTypes.Dc24Volt;
            var powerSupply = _graph.CreateDevice(_line, "PS_1", "SitopModular");
            _graph.AddArticle(powerSupply, SolutionFactory.CreateModule("6EP3334-8SB00-0AY0"));
            // The defaults 013's SetDefaultValuesAutoRule gives a new supply; its product line and input voltage stay unset.
            foreach (var setting in new[] { "Dc24VoltConcurrencyFactor=50", "LoadCurrentReserve=0", "HasAutoRedundancy=False" })
            {
                // Each "key=value" pair is split on '=' and stored as a device property.
                powerSupply.Properties[setting.Split('=')[0]] = setting.Split('=')[1];
            }
            // The diagram must exist before the edit command runs, because the popup is placed in
            // its AdditionalInformationArea.
            var diagram = new ConfiguratorViewModel();

            ((PowerSupplyPropertiesViewModel)_core.CreatePropertiesViewModel(_core, powerSupply)).EditCommand.Execute();
            var popup = Assert.IsType<PowerSupplyPopupViewModel>(diagram.AdditionalInformationArea);
            Assert.Same(powerSupply, popup.PopupContent.Device);

            // Closing the popup clears the diagram's area again.
            popup.ClosePopupCommand.Execute(null);
            Assert.Null(diagram.AdditionalInformationArea);
            // Disposed so that the diagram doesn't stay attached to the shared core.
            diagram.Dispose();
        }

        [Fact]
        public void APowerSupplysPopup_ShowsItsStoredSupplySelected_AgainAfterARefresh()
        {
            _core.CurrentConfiguratorType = ConfiguratorTypes.Dc24Volt;
            var powerSupply = _graph.CreateDevice(_line, "PS_1", "SitopModular");
            _graph.AddArticle(powerSupply, SolutionFactory.CreateModule("6EP3334-8SB00-0AY0"));
            foreach (var setting in new[] { "Dc24VoltConcurrencyFactor=50", "LoadCurrentReserve=0", "HasAutoRedundancy=False" })
            {
                powerSupply.Properties[setting.Split('=')[0]] = setting.Split('=')[1];
            }
            // Built directly on the core and the supply. Its selection is taken from the supply's
            // article, set above.
            var content = new PowerSupplyPopupContentViewModel(_core, powerSupply);
            // The null-conditional makes a missing selection fail the assertion instead of
            // throwing.
            Assert.Equal("6EP3334-8SB00-0AY0", content.SelectedPowerSupply?.Mlfb);

            // The supplies on offer are the same, so the catalogue is kept.
            content.Refresh();
            Assert.Equal("6EP3334-8SB00-0AY0", content.SelectedPowerSupply?.Mlfb);
        }

        [Fact]
        public void AnInterfaceWithoutAType_GivenOne_ShowsNoNetworkInsteadOfThrowing()
        {
            var plc = _graph.CreateDevice(_line, "PLC_1", "S7_300");
            var cpu = _graph.CreateModule(_graph.CreateSlots(_graph.CreateRack(plc, "6ES7390-1AB60-0AA0"), new[] { "2" }).Single(), "6ES7315-2AH14-0AB0");
            var networkInterface = Container.Resolve<IProductService>().GetNetworkInterfacesWithNetworkPorts(cpu.Mlfb).Keys.Single();
            // The type is removed before the interface is added to the graph.
            networkInterface.NetworkType = null;
            _graph.AddNetworkInterfaceAndPorts(cpu, networkInterface);
            var properties = (NetworkInterfacePropertiesViewModel)_core.CreatePropertiesViewModel(_core, networkInterface);
            // An interface without a network type gets no network type area.
            Assert.Null(properties.NetworkTypeArea);

            // Choosing a port type builds the area. With no network of that kind in the graph, its
            // current network is null.
            properties.SelectedNetworkPortType = "Ethernet";
            Assert.Null(properties.NetworkTypeArea.CurrentNetwork.Network);
        }

        [Fact]
        public void AProfibusInterfaceSwitchedToProfinet_OffersTheProfinetNetworks()
        {
            var plc = _graph.CreateDevice(_line, "PLC_1", "S7_300");
            var cpu = _graph.CreateModule(_graph.CreateSlots(_graph.CreateRack(plc, "6ES7390-1AB60-0AA0"), new[] { "2" }).Single(), "6ES7315-2AH14-0AB0");
            var networkInterface = Container.Resolve<IProductService>().GetNetworkInterfacesWithNetworkPorts(cpu.Mlfb).Keys.Single();
            _graph.AddNetworkInterfaceAndPorts(cpu, networkInterface);
            var profinet = SolutionFactory.CreateNetwork(NetworkTypes.Profinet);
            // The Profinet network is added to the solution before the properties view model is
            // built.
            SolutionHelper.AddNetwork(_graph, _graph.GetSolution(), profinet);
            var properties = (NetworkInterfacePropertiesViewModel)_core.CreatePropertiesViewModel(_core, networkInterface);

            // Switching the port type rebuilds the area for Profinet, and its list then includes
            // the solution's Profinet network.
            properties.SelectedNetworkPortType = "Profinet";
            Assert.Contains(profinet, properties.NetworkTypeArea.Networks.Select(n => n.Network));
        }

        [Fact]
        public void AnAsiNetworksAddSlave_ShowsItsChooserInTheDiagram_WhereTheArticleCheckedInTheTreeCanBeApplied()
        {
            // The chooser reads the accessory types through 003's wizard service.
            FactoryPlugins.RegisterWithoutWpfServices(Container);
            // The single AS-i network gives the diagram exactly one NetworkViewModel.
            SolutionHelper.AddNetwork(_graph, _graph.GetSolution(), SolutionFactory.CreateNetwork(NetworkTypes.AsInterface));
            var diagram = new ConfiguratorViewModel();

            // The command returns a task. Waiting on it ensures the popup is set before it is
            // read.
            diagram.NetworkComponents.OfType<NetworkViewModel>().Single().CreateConnectedAsiSlaveCommand.Execute(null).Wait();
            var chooser = (CatalogItemChooserViewModel)Assert.IsType<AsiChooserPopupViewModel>(diagram.AdditionalInformationArea).Content;
            // As the tree item's radio button: checked, then its command.
            var slave = chooser.CatalogItems.Single().Children.First();
            slave.IsSelected = true;
            chooser.SelectCommand.Execute(slave);
            // The chooser's Mlfb follows the slave selected in the tree.
            Assert.Equal("3RK2400-1BQ20-0AA3", chooser.Mlfb);
            // Cast to ICommand only to ask CanExecute; the command itself is never run.
            Assert.True(((ICommand)chooser.ApplyCommand).CanExecute(null));
            // Apply builds the slave through a business command, whose transaction opens in 017's
            // SolutionGraphAppComponent: built here, it would stay the graph's observer for the other tests.

            chooser.AbortCommand.Execute();
            // Aborting closes the chooser popup.
            Assert.Null(diagram.AdditionalInformationArea);
            diagram.Dispose();
        }

        [Fact]
        public void CtrlClickingANetwork_SelectsIt_AndTheDiagramsRemoveSelectionIsAskedAgain()
        {
            SolutionHelper.AddNetwork(_graph, _graph.GetSolution(), SolutionFactory.CreateNetwork(NetworkTypes.Profinet));
            var diagram = new ConfiguratorViewModel();
            // Counts the CanExecuteChanged notifications of the remove command.
            var asked = 0;
            EventHandler onAsked = (sender, e) => asked++;
            diagram.RemoveSelectedItemsCommand.CanExecuteChanged += onAsked;
            var network = diagram.NetworkComponents.OfType<NetworkViewModel>().Single();

            // Synchronous runs the selection without going through the command's asynchronous
            // path.
            diagram.MultiObjectSelectionCommand.Synchronous.Execute(network);

            // The selection holds the network model behind the view model, not the view model
            // itself.
            Assert.Equal(new[] { network.GetNetworkComponent() }, _core.SelectedObjects);
            // The remove command is told exactly once that its state may have changed.
            Assert.Equal(1, asked);
            Assert.True(diagram.RemoveSelectedItemsCommand.Synchronous.CanExecute(null));
            // Keeps the handler delegate referenced up to this point, so the count holds even if
            // the command keeps its handlers only weakly.
            GC.KeepAlive(onAsked);
            diagram.Dispose();
        }
    }
}
