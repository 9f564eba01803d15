using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific.Network;
using Xunit;

namespace Cyravex.SelectionTool.Platform.Tests
{
    /// <summary>
    /// What 043's network configurator reads of the shipped data: the running modes of a PROFIBUS
    /// interface and the power supply device type of the 24 V DC configurator's pseudo article.
    /// </summary>
    public class NetworkDataTests
    {
        [Fact]
        public void APofibusCpuOffersBothRunningModes_AndThePowerSupplyTypeHasItsFamily()
        {
            var products = Catalogue.Products;
            var graph = SolutionFactory.CreateGraphWithSolutionAndProject("Solution", "Line");
            var device = graph.CreateDevice(graph.GetProjects(graph.GetSolution()).Single(), "PLC_1", "S7_300");
            var cpu = graph.CreateModule(graph.CreateSlots(graph.CreateRack(device, "6ES7390-1AB60-0AA0"), new[] { "2" }).Single(), "6ES7315-2AH14-0AB0");
            var networkInterface = products.GetNetworkInterfacesWithNetworkPorts(cpu.Mlfb).Keys.Single();
            graph.AddNetworkInterfaceAndPorts(cpu, networkInterface);

            Assert.Equal("Profibus", networkInterface.NetworkType);
            Assert.Equal(new[] { "Master", "Slave" }, ProfibusHelper.GetRunningModes(graph, products, networkInterface, "S7_300"));

            // The 24 V DC configurator creates its power supply as this pseudo article of this type.
            Assert.Equal("PowerSupplies", products.GetDeviceFamily("PowerSupply").Name);
            Assert.Equal(new[] { "6EP1XXX-XXXXX", "6EP1333-2BA20", "6EP1334-2BA20" }, products.GetArticleGroupMembers("PowerSupply", EditionsFilterMode.None, "PowerSupply"));
        }
    }
}
