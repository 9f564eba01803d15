/*
 * Runs the shared product service against the shipped data and checks what it reads from it: the
 * catalogue tree, article texts, properties, groups and technical values. It also covers device
 * family files, slot filtering, filter modes and the modules offered for a load feeder. Every test
 * reads `Catalogue.Products`, so the first test to run triggers the static construction of the
 * container. The German texts come from a separately built database, while the registered one
 * stays English.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Platform.Product;
using Xunit;

namespace Cyravex.SelectionTool.Platform.Tests
{
    public class CatalogueTests
    {
        [Fact]
        public void CatalogueTree_ArticleWithPropertiesAndTechnicalValues_TextsOfTheCulture()
        {
            var products = Catalogue.Products;
            var family = products.GetDeviceFamily("S7_1500");
            Assert.Equal("Controller", family.Name);
            // The root item of the tree is built by hand from the device type id, together with
            // its catalogue position and source; `GetCatalog` then lists the children of whichever
            // item it is given.
            var root = new CatalogItem("S7_1500", "", null, null, null) { Position = products.GetDeviceCatalogPosition("S7_1500"), Source = "S7_1500" };
            var folders = products.GetCatalog("S7_1500", root).ToList();
            Assert.Equal(new[] { "CpuModules", "S7_1500.Io", "S7_1500.Rack", "NewEngineeringSoftwareCommand", "Catalog_PowerSupplies", "S7_1500.Cm" }, folders.Select(f => f.Id));
            // `folders[1]` is the "S7_1500.Io" folder in the order asserted just above, so
            // reordering that folder list changes which folder is opened here.
            var modules = products.GetCatalog("S7_1500", folders[1]).ToList();
            Assert.Equal(new[] { "DI 16x24VDC BA", "DQ 8x24VDC/2A HF", "AI 8xU/I/RTD/TC ST", "DQ 8x230VAC/2A ST" }, modules.Select(m => m.Text));
            Assert.True(modules[0].IsArticle);

            var en = new CultureInfo("en");
            Assert.Equal("Digital input module, 16 inputs, 24 V DC", products.GetArticleText("6ES7521-1BH00-0AB0", en));
            Assert.Equal(35, products.GetArticlePropertyValue("6ES7521-1BH00-0AB0", "Width").AsDouble());
            Assert.True(products.IsMemberOfArticleGroup("6ES7521-1BH00-0AB0", "DigitalInput"));
            // Technical data come back as pairs of key and value, and are turned into a dictionary
            // keyed by `Item1`.
            var technical = products.GetTechnicalDatas("6ES7511-1AK02-0AB0").ToDictionary(t => t.Item1, t => t.Item2);
            Assert.Equal(150, technical["WorkMemory"].AsDouble());
            Assert.Equal("yes", technical["Isolation"].AsString());
            Assert.Equal("Work memory", products.GetTechnicalText("WorkMemory", en));

            var de = new CultureInfo("de");
            var german = Catalogue.CreateDatabase(de);
            Assert.Equal("Digitaleingabebaugruppe, 16 Eingänge, 24 V DC", german.GetText("6ES7521-1BH00-0AB0", "ArticleText", de));
            Assert.Equal("Katalog", german.GetApplicationText("Catalog.Title", de));
            Assert.Equal("Catalog", Catalogue.Database.GetApplicationText("Catalog.Title", en));
        }

        [Fact]
        public void DeviceFamilyFiles_GiveDecisionGraphPropertiesFeaturesAndRelations()
        {
            var products = Catalogue.Products;
            var controller = new DeviceFamily("Controller");
            var s71500 = new DeviceType("S7_1500", controller);

            // The decision graph of the Controller family holds two selection categories and two
            // selection options.
            var graph = products.CreateDecisionGraph(controller);
            Assert.Equal(2, graph.GetSelectionCategories().Count());
            Assert.Equal(2, graph.GetSelectionOptions().Count());
            Assert.Equal(new[] { "S7_1500.General.RackLength", "Failsafe" }, products.GetDeviceProperties(controller, s71500).Select(setting => setting.SettingName));
            // Among the article properties of S7-1500, the channels setting holds exactly one
            // value, "DigitalInput".
            Assert.Equal("DigitalInput", products.GetArticleProperties(controller, s71500).Single(setting => setting.Key.SettingName == "S7_1500.Modules.Channels").Value.Single().Value);
            Assert.Equal(new[] { "Width", "WorkMemory" }, products.GetCompareProperties("Controller"));

            // The feature table has one row per feature and one boolean column per device type
            // that was asked for; each row becomes a pair in the order S7_1500, S7_300.
            var features = products.GetDevicesFeaturesCompareDataTable(new[] { "S7_1500", "S7_300" }).Rows.Cast<System.Data.DataRow>().ToDictionary(row => (string)row["Feature"], row => new[] { (bool)row["S7_1500"], (bool)row["S7_300"] });
            Assert.Equal(new[] { true, true }, features["Profinet"]);
            Assert.Equal(new[] { true, false }, features["Webserver"]);
            Assert.Equal(new[] { false, true }, features["Profibus"]);

            // The first order number passes the relations of the "Assistent" context, while the
            // second fails and reports its text id through `textId`, which overwrites the value of
            // the first call.
            Assert.True(products.CheckMlfbByRelations("6ES7511-1AK02-0AB0", "S7_1500", "Assistent", out var textId));
            Assert.False(products.CheckMlfbByRelations("6ES7511-1FK02-0AB0", "S7_1500", "Assistent", out textId));
            Assert.Equal("Relation.S7_1500.NoFailsafeCpu", textId);
            // The Drives family has no compare-properties file, so the lookup throws instead of
            // returning an empty list.
            Assert.Throws<System.IO.FileNotFoundException>(() => products.GetCompareProperties("Drives"));
        }

        [Fact]
        public void SlotsTakeOnlyTheirModules_AndTheCatalogueOfASlotHoldsOnlyWhatFits()
        {
            var products = Catalogue.Products;
            var graph = SmallProject.Create();
            var device = graph.GetDevices().Single();
            // The slots are sorted by their position in the rack, and the indexes below refer to
            // this order.
            var slots = graph.GetSlots(graph.GetRacks(device).Single()).OrderBy(slot => slot.SlotPositionInRack).ToList();

            // Slot 2 takes the CPU but refuses a digital input module.
            Assert.True(products.AllowToSelectSlot(slots[2], SmallProject.Cpu, true, "S7_1500", graph));
            Assert.False(products.AllowToSelectSlot(slots[2], SmallProject.DigitalInput, true, "S7_1500", graph));
            // Once slot 4 is disabled, the module is still allowed when the third argument is
            // false and refused when it is true.
            slots[4].IsEnabled = false;
            Assert.True(products.AllowToSelectSlot(slots[4], SmallProject.DigitalInput, false, "S7_1500", graph));
            Assert.False(products.AllowToSelectSlot(slots[4], SmallProject.DigitalInput, true, "S7_1500", graph));

            var root = new CatalogItem("S7_1500", "", null, null, null) { Position = products.GetDeviceCatalogPosition("S7_1500"), Source = "S7_1500" };
            var folders = products.GetFilteredItems(slots[3], device, graph, root).ToList();
            Assert.Equal(new[] { "S7_1500.Io", "S7_1500.Cm" }, folders.Select(item => item.Id));
            var folder = folders[0];
            Assert.Equal(new[] { "6ES7521-1BH00-0AB0", "6ES7522-1BF00-0AB0", "6ES7531-7KF00-0AB0", "6ES7522-5FF00-0AB0" }, products.GetFilteredItems(slots[3], device, graph, folder).Select(item => item.Mlfb));
            Assert.Equal("CpuModules", products.GetFilteredItems(slots[2], device, graph, root).Single().Id);
        }

        [Fact]
        public void ArticlesOfDeviceTypesGroupsAndProperties()
        {
            var products = Catalogue.Products;
            // ET 200SP has seven articles without the flag; passing true leaves out at least the
            // order number checked on the next line.
            Assert.Equal(7, products.GetArticlesForDeviceType("ET200_SP", false, EditionsFilterMode.None).Count());
            Assert.DoesNotContain("6ES7193-6BP00-0DA0", products.GetArticlesForDeviceType("ET200_SP", true, EditionsFilterMode.None));
            Assert.Equal(new[] { "6ES7521-1BH00-0AB0", "6ES7526-1BH00-0AB0" }, products.GetArticleGroupMembers("S7_1500", EditionsFilterMode.None, "DigitalInput"));
            // A null device type searches the group over all device types: eight members, compared
            // with the two found for S7-1500 alone.
            Assert.Equal(8, products.GetArticleGroupMembers(null, EditionsFilterMode.None, "DigitalInput").Count());
            Assert.Equal(new[] { "6ES7511-1AK02-0AB0" }, products.GetArticleGroupMembers(null, EditionsFilterMode.None, "Cpu", "Profinet"));
            // The CPU is removed from the result with `Where`, so only the modules 35 wide are
            // compared.
            Assert.Equal(new[] { "6ES7521-1BH00-0AB0", "6ES7522-1BF00-0AB0", "6ES7531-7KF00-0AB0", "6ES7522-5FF00-0AB0", "6ES7526-1BH00-0AB0", "6ES7526-2BF00-0AB0",
                    "6ES7505-0KA00-0AB0", "6ES7547-1JF00-0AB0" },
                products.GetArticlesByProperties("S7_1500", null, EditionsFilterMode.None, new Dictionary<string, string> { { "Width", "35" } }).Where(mlfb => mlfb != SmallProject.Cpu));
            Assert.Equal(new[] { "ArticleText", "Width" }, products.GetPropertiesFromIdentifiables(new[] { SmallProject.Cpu, "S7_1500" }, new[] { "ArticleText", "Width" }).Select(p => p.Key));

            var en = new CultureInfo("en");
            // For this CPU the description in English is the order number itself.
            Assert.Equal(SmallProject.Cpu, products.GetDescription(SmallProject.Cpu, en));
            Assert.Equal("S7-1500", products.GetTextShort("S7_1500", en));
            // The status of the older CPU names the CPU as its substitute, while the CPU itself is
            // reported as unknown and has no substitute.
            var status = products.GetProductStatus(new[] { "6ES7511-1AK01-0AB0", SmallProject.Cpu }).ToList();
            Assert.Equal(new[] { SmallProject.Cpu, null }, status.Select(s => s.SubstituteMlfb));
            Assert.True(status[1].Unknown);
        }

        [Fact]
        public void FilterModesThatAskForEverything_LeaveTheCatalogueWhole()
        {
            var products = Catalogue.Products;
            // The unfiltered catalogue holds 132 order numbers; every mode in the loop must give
            // the same sequence and 53 device types.
            var all = products.GetAllMlfb(EditionsFilterMode.None);
            Assert.Equal(132, all.Count());
            foreach (var mode in new[] { EditionsFilterMode.All, EditionsFilterMode.AllEditions, EditionsFilterMode.NoFilter, EditionsFilterMode.NoEditionsFilter, EditionsFilterMode.ShowAll, EditionsFilterMode.Both })
            {
                Assert.Equal(all, products.GetAllMlfb(mode));
                Assert.Equal(53, products.GetAllDeviceTypes(mode).Count());
            }
        }

        /// <summary>
        /// A load feeder opens, as every SIRIUS type that New Device and the catalogue send to it, on the SIRIUS
        /// configurator, beside its properties and the SIRIUS plant.
        /// </summary>
        [Fact]
        public void ALoadFeeder_OffersTheSiriusConfigurator()
        {
            var graph = SolutionFactory.CreateGraphWithSolutionAndProject("Solution", "Feeders");
            // A device of type "LoadFeeder" is added to the only project of a fresh graph, and the
            // module list is read for it alone.
            var feeder = graph.CreateDevice(graph.GetProjects(graph.GetSolution()).Single(), "Feeder_1", "LoadFeeder");

            Assert.Equal(new[] { "ProjectDeviceProperties", "SiriusConfigurator", "SiriusPlantConfigurator" },
                new ProductApplicationService(Catalogue.Database, Catalogue.Products).GetModules(feeder, graph));
        }
    }
}
