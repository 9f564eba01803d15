using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core.ValueObjects;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Catalog;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Configurator;
using Cyravex.Windows.DragAndDrop;
using Xunit;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Tests
{
    /// <summary>
    /// What ModularDeviceConfiguratorView's code-behind hands from an IDataSender to an IDataReceiver. The slots
    /// (SlotViewModel builds its picture, whose view models hold WPF types) and the unplugged articles (the same)
    /// can't be built here, nor can the replug a slot's drop runs (a business command, whose transaction opens in
    /// 017's SolutionGraphAppComponent): the test takes a catalogue item to the unplugged area and the product
    /// overview, up to the core's request to place it.
    /// </summary>
    public class DragAndDropTests
    {
        private readonly Device _device = Env.CreateS71500();
        private readonly ConfiguratorCore _core;

        public DragAndDropTests()
        {
            _core = new ConfiguratorCore { CurrentDevice = _device };
        }

        [Fact]
        public void ACatalogueArticle_DroppedOnTheUnpluggedAreaOrTheOverview_IsToBePlacedInTheDevice_AFolderOrADisabledOneIsNotDragged()
        {
            var placed = new List<(IEnumerable<PlaceCatalogItemValueObject> Items, object Target)>();
            _core.PlaceCatalogItems += (items, target) => placed.Add((items, target));
            var article = new CatalogItemViewModel(_core, new CatalogItem("6ES7521-1BH00-0AB0", "DI", "Module", CatalogItem.CatalogItemTypes.Article), null);

            foreach (var receiver in new IDataReceiver[] { new UnpluggedArticlesAreaViewModel(_core), new ProductOverviewViewModel(_core) })
            {
                Assert.True(article.HasData);
                var data = article.Data;
                Assert.True(receiver.CanReceiveData(data));
                receiver.ReceiveData(data);

                var (items, target) = placed.Last();
                Assert.Same(_device, target);
                Assert.Equal(new[] { "6ES7521-1BH00-0AB0" }, items.Select(item => item.ArticleMlfb));
            }
            Assert.Equal(2, placed.Count);

            Assert.False(new CatalogItemViewModel(_core, new CatalogItem("Folder", "Folder"), null).HasData);
            Assert.False(new CatalogItemViewModel(_core, new CatalogItem("6ES7521-1BH00-0AB0", "DI", "Module", CatalogItem.CatalogItemTypes.Article) { IsEnabled = false }, null).HasData);
        }
    }
}
