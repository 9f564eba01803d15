using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Xunit;

namespace Cyravex.SelectionTool.Platform.Tests
{
    /// <summary>
    /// The engineering software entry (a command row) of the S7-300's catalogue, which 041's modular
    /// configurator builds for the selected slot.
    /// </summary>
    public class EngineeringSoftwareEntryTests
    {
        [Fact]
        public void TheCatalogueOfAnS7300Slot_KeepsTheEngineeringSoftwareEntry_BesideTheFoldersOfWhatTheSlotTakes()
        {
            var products = Catalogue.Products;
            var graph = SmallProject.CreateS7300(out var station);
            var slots = graph.GetSlots(graph.GetRacks(station).Single()).OrderBy(slot => slot.SlotPositionInRack).ToList();
            var root = new CatalogItem("S7_300", "", null, null, null) { Position = products.GetDeviceCatalogPosition("S7_300"), Source = "S7_300" };

            Assert.Equal(new[] { "S7_300.Io", "NewEngineeringSoftwareCommand", "S7_300.Cm" }, products.GetFilteredItems(slots[1], station, graph, root).Select(item => item.Id));
        }
    }
}
