using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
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
            var root = new CatalogItem("S7_1500", "", null, null, null) { Position = products.GetDeviceCatalogPosition("S7_1500"), Source = "S7_1500" };
            var folders = products.GetCatalog("S7_1500", root).ToList();
            Assert.Equal(new[] { "S7_1500.Cpu", "S7_1500.Io", "S7_1500.Rack" }, folders.Select(f => f.Id));
            var modules = products.GetCatalog("S7_1500", folders[1]).ToList();
            Assert.Equal(new[] { "DI 16x24VDC BA", "DQ 8x24VDC/2A HF" }, modules.Select(m => m.Text));
            Assert.True(modules[0].IsArticle);

            var en = new CultureInfo("en");
            Assert.Equal("Digital input module, 16 inputs, 24 V DC", products.GetArticleText("6ES7521-1BH00-0AB0", en));
            Assert.Equal(35, products.GetArticlePropertyValue("6ES7521-1BH00-0AB0", "Width").AsDouble());
            Assert.True(products.IsMemberOfArticleGroup("6ES7521-1BH00-0AB0", "DigitalInput"));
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

            var graph = products.CreateDecisionGraph(controller);
            Assert.Equal(2, graph.GetSelectionCategories().Count());
            Assert.Equal(2, graph.GetSelectionOptions().Count());
            Assert.Equal("S7_1500.General.RackLength", products.GetDeviceProperties(controller, s71500).Single().SettingName);
            Assert.Equal("DigitalInput", products.GetArticleProperties(controller, s71500).Single().Value.Single().Value);
            Assert.Equal(new[] { "Width", "WorkMemory" }, products.GetCompareProperties("Controller"));

            var features = products.GetDevicesFeaturesCompareDataTable(new[] { "S7_1500", "S7_300" }).Rows.Cast<System.Data.DataRow>().ToDictionary(row => (string)row["Feature"], row => new[] { (bool)row["S7_1500"], (bool)row["S7_300"] });
            Assert.Equal(new[] { true, true }, features["Profinet"]);
            Assert.Equal(new[] { true, false }, features["Webserver"]);
            Assert.Equal(new[] { false, true }, features["Profibus"]);

            Assert.True(products.CheckMlfbByRelations("6ES7511-1AK02-0AB0", "S7_1500", "Assistent", out var textId));
            Assert.False(products.CheckMlfbByRelations("6ES7511-1FK02-0AB0", "S7_1500", "Assistent", out textId));
            Assert.Equal("Relation.S7_1500.NoFailsafeCpu", textId);
            Assert.Throws<System.IO.FileNotFoundException>(() => products.GetCompareProperties("Drives"));
        }
    }
}
