/*
 * Builds an S7_1500 device in a migrated solution graph from a source device, and decides which
 * rack slot an article can go into. MigrateDevice creates the device and its rack, groups the
 * source articles by Mlfb, passes each group to ArticleMigrationHelper, and then passes the
 * results to DeviceMigrationHelper; groups that produce nothing become warnings in InfoManager.
 * PlugArticle and CanPlugInto choose a slot by asking the product service which catalog items a
 * slot accepts for the device. InfoManager.CurrentMigrationTarget points to the new device only
 * while MigrateDevice runs its article loop.
 */
namespace Cyravex.Business.SelectionTool.Migration.Helper
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Cyravex.Business.SelectionTool.Helper;
    using Cyravex.Business.SelectionTool.Migration.Model;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Business.SelectionTool.Model.ValueObjects;
    using Cyravex.Business.SelectionTool.Services;
    using Cyravex.Logging;

    public abstract class S71500MigrationHelper
    {
        /// <summary>
        /// Builds a root catalog item for the device's type at the catalog position the product
        /// service reports, gathers every article Mlfb reachable from it for this slot, and checks
        /// whether the article's Mlfb is among them. Contains stops the lazy search at the first
        /// match.
        /// </summary>
        public static bool CanPlugInto(Slot slot, Article article, Device device, IProductService productService, ISolutionGraph solutionGraph)
        {
            CatalogItem rootItem = new CatalogItem(device.DeviceTypeId, "", null, null, null);
            string deviceCatalogPosition = productService.GetDeviceCatalogPosition(device.DeviceTypeId);
            rootItem.Position = deviceCatalogPosition;
            rootItem.Source = device.DeviceTypeId;

            IEnumerable<string> mlfbs = GetFilteredMlfbs(slot, device, rootItem, productService, solutionGraph);

            return mlfbs.Contains(article.Mlfb);
        }

        private static Rack CreateRackAndSlots(IProductService productService, ISolutionGraph migratedSolutionGraph, Device newDevice)
        {
            // Creates the central rack under the new device with the fixed identifier shown and
            // automatic length, then has ArticleMigrationHelper add its slots.
            Rack newRack = migratedSolutionGraph.CreateRack(newDevice, "6ES7590-1AB60-0AA0");
            newRack.Properties.Add("RackLength", "Auto");
            newRack.RackType = "Central";

            ArticleMigrationHelper.CreateSlotsForRack(productService, migratedSolutionGraph, newRack, newDevice);

            return newRack;
        }

        /// <summary>
        /// Depth first: article items yield their Mlfb, and any other item becomes the root of a
        /// further GetFilteredItems call, so nested catalog levels are flattened into one sequence.
        /// </summary>
        private static IEnumerable<string> GetFilteredMlfbs(Slot slot, Device device, CatalogItem rootItem, IProductService productService, ISolutionGraph solutionGraph)
        {
            IEnumerable<CatalogItem> filteredItems = productService.GetFilteredItems(slot, device, solutionGraph, rootItem);
            foreach (CatalogItem item in filteredItems)
            {
                if (item.IsArticle)
                {
                    yield return item.Mlfb;
                }
                else
                {
                    foreach (string mlfb in GetFilteredMlfbs(slot, device, item, productService, solutionGraph))
                    {
                        yield return mlfb;
                    }
                }
            }
        }

        public static void MigrateDevice(
            string newDeviceName,
            IProductService productService,
            InfoManager infoManager,
            ILogger logger,
            Device sourceDevice,
            ISolutionGraph sourceSolutionGraph,
            ISolutionGraph migratedSolutionGraph,
            Project targetProject,
            Dictionary<string, MigrationTargetInfo> migrationMappings,
            IEnumerable<OptionGroup> optionGroups,
            CultureInfo cultureInfo)
        {
            Device newDevice = SolutionFactory.CreateDevice(newDeviceName, "S7_1500");
            DeviceMigrationHelper.SetMinMaxTemperature(newDevice, optionGroups);
            ProjectHelper.AddDevice(migratedSolutionGraph, targetProject, newDevice);
            DeviceMigrationHelper.CopyFailsafePropertyToTarget(sourceDevice, newDevice);

            // InfoManager keeps the new device as its current target for the whole article loop,
            // and the target is cleared after the loop.
            infoManager.CurrentMigrationTarget = newDevice;
            infoManager.AddLogging(newDevice, sourceDevice);

            Rack newRack = CreateRackAndSlots(productService, migratedSolutionGraph, newDevice);

            // Racks are left out, and the remaining articles are grouped by Mlfb. Three identical
            // modules therefore form one group, which is logged as (3x) and migrated in a single
            // call.
            IEnumerable<IGrouping<string, Article>> queryArticles =
                sourceSolutionGraph.GetArticles(sourceDevice)
                    .Where(article => !(article is Rack))
                    .GroupBy(article => article.Mlfb);

            foreach (IGrouping<string, Article> articles in queryArticles)
            {
                // Only the first article of the group is checked: if it sits inside a Module, the
                // whole group is skipped here.
                Article sourceArticle = articles.First();
                Module parentModule = sourceSolutionGraph.GetParent<Module>(sourceArticle);
                if (null != parentModule)
                {
                    continue;
                }

                logger.Info($"Migrating article(s): {sourceArticle.Name} - {sourceArticle.Mlfb} ({articles.Count()}x)", new object());
                List<Article> newArticles = ArticleMigrationHelper.MigrateArticles(
                    productService,
                    migratedSolutionGraph,
                    migrationMappings,
                    articles.ToList(),
                    newDevice,
                    logger,
                    infoManager).ToList();

                // When no migrated articles come back, a source article in the Cpu article group
                // gets the no-CPU warning, and any other article gets the no-mapping warning.
                if (newArticles.Any())
                {
                    DeviceMigrationHelper.AddAccessoriesAndPlugModule(
                        productService,
                        infoManager,
                        logger,
                        sourceSolutionGraph,
                        migratedSolutionGraph,
                        sourceArticle,
                        newArticles,
                        newRack,
                        newDevice,
                        cultureInfo,
                        migrationMappings);
                }
                else if(productService.IsMemberOfArticleGroup(sourceArticle.Mlfb, "Cpu"))
                {
                    infoManager.AddWarning(newDevice, "Migration.NotMigratedNoCPUAvailable", sourceArticle);
                }
                else
                {
                    infoManager.AddWarning(newDevice, "Migration.NotMigratedNoMapping", sourceArticle);
                }
            }

            infoManager.CurrentMigrationTarget = null;
        }

        /// <summary>
        /// Tries the slots of the new rack whose Target is the rack itself, in GetSlots order, and
        /// plugs the article into the first one that CanPlugInto accepts. It returns that slot, or
        /// null when no slot accepts the article.
        /// </summary>
        public static Slot PlugArticle(IProductService productService, ISolutionGraph migratedSolutionGraph, Rack newRack, Article newArticle, Device newDevice, ILogger logger, InfoManager infoManager)
        {
            Slot combinedSlot = null;

            IEnumerable<Slot> rackSlots =
                RackHelper.GetSlots(migratedSolutionGraph, newRack).Where(slot => slot.Target is Rack);

            foreach (Slot slot in rackSlots)
            {
                bool canPlugInto = CanPlugInto(slot, newArticle, newDevice, productService, migratedSolutionGraph);
                if (canPlugInto)
                {
                    // An article already in the migrated graph is removed first, so
                    // SlotHelper.AddArticle receives an article that is not yet in the graph.
                    if (migratedSolutionGraph.Exists(newArticle))
                    {
                        migratedSolutionGraph.Remove(newArticle);
                    }
                    SlotHelper.AddArticle(migratedSolutionGraph, slot, newArticle);
                    SolutionProductHelper.SetNetworkInterfacesAndPortsToArticle(newArticle, migratedSolutionGraph, productService);
                    logger.Info($"  ---> module {newArticle.Mlfb} plugged into slot #{slot.SlotPositionInRack}", new object());
                    combinedSlot = slot;
                    break;
                }
            }

            return combinedSlot;
        }
    }
}
