using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Xunit;

namespace Cyravex.Talnedor.Product.OtherDeviceConfigurator.ViewModels.Tests
{
    /// <summary>
    /// The networking of an other device in a small project: its hidden "OtherDeviceArticle" holds a
    /// Profinet interface with one port, as the configurator's commands build it. The master view
    /// model's Refresh needs the product service (035's XmlProductService), the solution graph app
    /// component (017) for its commands and WPF's BitmapImage for the graphic, so the interface and
    /// port view models it lists are driven here as it builds them.
    /// </summary>
    public class NetworkingTests
    {
        private readonly ISolutionGraph _graph = SolutionFactory.CreateGraphWithSolutionAndProject("Solution", "Line 1");
        private readonly NetworkInterface _interface = SolutionFactory.CreateNetworkInterface("1", "Profinet", 0, false);
        private readonly Port _port;

        public NetworkingTests()
        {
            var device = _graph.CreateDevice(_graph.GetProjects(_graph.GetSolution()).Single(), "Drive_1", "OtherDevice");
            var article = SolutionFactory.CreateArticle("OtherDeviceArticle");
            _graph.AddArticle(device, article);
            _graph.AddNetworkInterfaceAndPorts(article, _interface);
            _port = SolutionFactory.CreatePort("1", _interface, "PlugType_PB_RS485", 0);
            _graph.AddPorts(_interface, new[] { _port });
        }

        [Fact]
        public void AnInterfaceAndItsPorts_AreConfiguredForTheirBus()
        {
            var interfaceViewModel = new NetworkInterfaceViewModel(_graph, _interface, true);
            Assert.Equal(1, interfaceViewModel.PositionInArticle);
            Assert.True(interfaceViewModel.IsNetworkTypeChooserEnabled);
            Assert.Null(interfaceViewModel.ToolTip);

            // Profinet speaks of a controller; the choice is stored as "CanBeMaster".
            Assert.Equal("OtherDeviceConfigurator.Networking.CanNotBeController", interfaceViewModel.CanBeMaster);
            interfaceViewModel.CanBeMaster = "OtherDeviceConfigurator.Networking.CanBeController";
            Assert.Equal(true, _interface.GetProperty("CanBeMaster"));

            // A Profibus plug on a Profinet interface falls back to the first Ethernet plug.
            var portViewModel = new PortViewModel(_interface, _port, 1);
            Assert.Equal("PlugType_IE_RJ45", _port.PlugTypeGroup);
            Assert.Contains("PlugType_IE_M12FCPRO", portViewModel.PortTypes);
            portViewModel.PortType = "PlugType_IE_LC_Port";
            Assert.Equal("PlugType_IE_LC_Port", _port.PlugTypeGroup);
            Assert.True(portViewModel.IsPortTypeChooserEnabled);
        }

        [Fact]
        public void AnUndefinedPort_HandsItsTypeOn_AndOtherBusesSpeakOfMasters()
        {
            var placeholder = new PortViewModel(_interface, null, 2);
            string defined = null;
            placeholder.PortTypeDefined += (viewModel, type) => defined = type;
            placeholder.PortType = "PlugType_IE_RJ45PRO";
            Assert.Equal("PlugType_IE_RJ45PRO", defined);
            Assert.Equal(string.Empty, placeholder.PortType);

            var profibus = SolutionFactory.CreateNetworkInterface("2", "Profibus", 1, false);
            var profibusViewModel = new NetworkInterfaceViewModel(_graph, profibus, false);
            Assert.Equal(new[] { "OtherDeviceConfigurator.Networking.CanBeMaster", "OtherDeviceConfigurator.Networking.CanNotBeMaster" }, profibusViewModel.CanBeMasterSources);
            profibusViewModel.CanBeMaster = "anything else";
            Assert.Equal(false, profibus.GetProperty("CanBeMaster"));
            Assert.Empty(new PortViewModel(SolutionFactory.CreateNetworkInterface("3", "AsInterface", 2, false), null, 1).PortTypes);
        }

        [Fact]
        public void AnInterfaceOnANetwork_KeepsItsBus()
        {
            var network = SolutionFactory.CreateNetwork("Ethernet");
            SolutionHelper.AddNetwork(_graph, _graph.GetSolution(), network);
            _graph.Connect(_interface, network);

            var interfaceViewModel = new NetworkInterfaceViewModel(_graph, _interface, true);
            Assert.False(interfaceViewModel.IsNetworkTypeChooserEnabled);
            Assert.Equal("OtherDeviceConfigurator.Networking.NetworkInterfaceType.NotEnabled", interfaceViewModel.ToolTip);
        }
    }
}
