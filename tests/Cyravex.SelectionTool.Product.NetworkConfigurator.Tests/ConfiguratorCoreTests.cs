using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.SelectionTool.Product.NetworkConfigurator.Core;
using Cyravex.Base.Windows.Prism.Services;
using Cyravex.ServiceLocation;
using Microsoft.Practices.Unity;
using Xunit;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Tests
{
    /// <summary>
    /// The state the three network views (logical, physical, 24 V DC) share, over a plant graph
    /// behind the service locator. Creating a power supply and connecting networks run business
    /// commands, which wait for the solution graph app component (WPF dialogs), and the views'
    /// placement uses WPF points: tested beneath them.
    /// </summary>
    public class ConfiguratorCoreTests
    {
        private readonly ISolutionGraph _graph;
        private readonly ConfiguratorCore _core = ConfiguratorCore.GetInstance();
        private readonly Project _line;

        public ConfiguratorCoreTests()
        {
            var container = new UnityContainer();
            container.RegisterType<ISolutionGraph, SolutionGraph>(new ContainerControlledLifetimeManager());
            _graph = container.Resolve<ISolutionGraph>();
            var locator = new ServiceLocatorService(container);
            ServiceLocator.SetAction(() => locator);
            var solution = SolutionFactory.CreateSolution("Plant");
            _graph.Add(solution);
            _graph.Add(solution, _line = SolutionFactory.CreateProject("Line"));
            _core.Reset();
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
            plc.LogicalNetworkProperties.Placement = true;
            _core.SetZoomFactor(2);

            Assert.Equal(new[] { NetworkTypes.Profinet }, _core.GetNetworks().Select(n => n.NetworkType));
            Assert.Equal(new[] { hmi }, _core.GetOrderedNotPlacedDevices(_line));

            _core.CurrentConfiguratorType = ConfiguratorTypes.Dc24Volt;
            Assert.Equal(new[] { NetworkTypes.Dc24Volt }, _core.GetNetworks().Select(n => n.NetworkType));
            Assert.Equal(new[] { hmi, plc }, _core.GetOrderedNotPlacedDevices(_line));
            Assert.Equal(2, _core.GetZoomFactor());
        }

        [Fact]
        public void AnUnconnectedPowerSupply_IsOfferedOnlyInThe24VoltView_WithAProjectSelected()
        {
            _core.SelectedProjects.Add(_line);
            Assert.False(_core.CanCreateUnconnectedPowerSupply());

            _core.CurrentConfiguratorType = ConfiguratorTypes.Dc24Volt;
            Assert.True(_core.CanCreateUnconnectedPowerSupply());

            _core.Reset();
            Assert.False(_core.CanCreateUnconnectedPowerSupply());
        }
    }
}
