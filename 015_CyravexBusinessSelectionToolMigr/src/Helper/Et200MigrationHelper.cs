/*
 * Migrates a source device into a new ET200 device in the migrated graph and plugs the mapped
 * articles into its rack. MigrateDevice creates the device and its rack, groups the source
 * articles by Mlfb, and skips groups whose first article has a parent module. Each remaining group
 * is mapped by ArticleMigrationHelper and passed to
 * DeviceMigrationHelper.AddAccessoriesAndPlugModule, which calls back into PlugArticleEt200. An
 * interface module is plugged into its own slot, and any article handled before one is plugged
 * gets no slot. Other articles must pass a rack occupancy limit taken from the interface module,
 * then go to the power-module slot, the power-supply slot, or the first empty slot after the
 * interface module.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.Model;
using Cyravex.Business.Model.Helper;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Migration.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific.IoSystems.Sp;
using Cyravex.Logging;
using Cyravex.Units;

namespace Cyravex.Business.SelectionTool.Migration.Helper
{
    public abstract class Et200MigrationHelper
    {
        #region Constants

        /// <summary>
        /// These are slot names, not positions; the lookups below match them against Slot.Name.
        /// </summary>
        private const string Et200MpPowerModuleSlotName = "100";
        private const string Et200MpPowerSupplySlotName = "0";
        private const string Et200MpInterfaceModuleSlotName = "1";

        #endregion

        #region Methods

        /// <summary>
        /// Returns true when the rack is full. It counts every slot of newRack that holds at least
        /// one article, including the interface module and power slots, and compares that count
        /// with the interface module's limit. With a limit of 32 and 32 occupied slots it logs,
        /// adds a warning on the article and returns true, and PlugArticleEt200 then gives up. With
        /// 31 occupied slots it returns false and records nothing.
        /// </summary>
        private static bool CheckMaxImModuleCount(
            IProductService productService,
            ISolutionGraph migratedSolutionGraph,
            Rack newRack,
            Article newArticle,
            Module interfaceModule,
            ILogger logger,
            InfoManager infoManager)
        {
            var currentImModuleCount = ValueWithUnit.Create(migratedSolutionGraph.GetSlots(newRack).Count(
                slot =>
                {
                    var articles = SlotHelper.GetArticles(migratedSolutionGraph, slot);
                    return articles.Any();
                }), Unit.Number);

            var maxImModuleCount = GetImModuleCount(productService, interfaceModule);

            // The count is wrapped as a ValueWithUnit of Unit.Number and compared with the product
            // property value.
            if (currentImModuleCount < maxImModuleCount)
                return false;

            logger.Info(string.Format("Max. number of slots ({0}) exceeded for this IM ({1})", maxImModuleCount,
                interfaceModule.Mlfb), new object());
            infoManager.AddWarning(newArticle, "Migration.NoMoreFreeSlotsForThisIM");

            return true;
        }

        /// <summary>
        /// "ET200_MP" gets the MP-specific rack, and every other type, ET200_SP included, gets the
        /// SP rack. RackLength is set to "Auto" only when the created rack has no such property, so
        /// a value set while creating the rack is kept.
        /// </summary>
        public static Rack CreateRackAndSlots(string deviceType, IProductService productService,
            ISolutionGraph migratedSolutionGraph, Device newDevice)
        {
            var newRack = deviceType == "ET200_MP" ?
                Cyravex.Business.SelectionTool.Specific.IoSystems.Mp.Helper.CreateRackEt200Mp(newDevice, migratedSolutionGraph) :
                Et200SpHelper.CreateRackAndSlots(newDevice, migratedSolutionGraph);

            if (!newRack.Properties.ContainsKey("RackLength"))
            {
                newRack.Properties.Add("RackLength", "Auto");
            }

            return newRack;
        }

        /// <summary>
        /// The checks run in order. Standard power modules, which exclude the PM-E/F group, go to
        /// the fixed power-module slot. Members of PowerSupply go to the power-supply slot.
        /// Everything else goes to the first empty slot after the interface module. Both power-slot
        /// lookups throw MigrationException instead of returning null.
        /// </summary>
        public static Slot GetFreeSlotForArticle(IProductService productService,
            ISolutionGraph migratedSolutionGraph,
            Slot interfaceModuleSlot,
            Rack newRack,
            Article newArticle)
        {
            if (IsStandardPowerModule(productService, newArticle))
                return GetPowerModuleSlot(migratedSolutionGraph, newRack);

            if (productService.IsMemberOfArticleGroup(newArticle.Mlfb, "PowerSupply"))
                return GetPowerSupplySlot(migratedSolutionGraph, newRack);

            return GetGenericModuleSlot(migratedSolutionGraph, interfaceModuleSlot);
        }

        /// <summary>
        /// Walks successor slots starting from the interface module's slot and stops at the first
        /// one without a module. If the first two successors are occupied and the third is empty,
        /// the third is returned. If the chain runs out with every slot occupied, the result is
        /// null.
        /// </summary>
        private static Slot GetGenericModuleSlot(ISolutionGraph migratedSolutionGraph, Slot interfaceModuleSlot)
        {
            var slot = SlotHelper.GetSuccessorSlot(migratedSolutionGraph, interfaceModuleSlot);

            while (null != slot)
            {
                if (!SlotHelper.HasModule(migratedSolutionGraph, slot))
                    break;

                slot = SlotHelper.GetSuccessorSlot(migratedSolutionGraph, slot);
            }

            return slot;
        }

        /// <summary>
        /// MaxModuleCount is tried first and MaxModuleCountPerRack second. If both are null a
        /// MigrationException is thrown, which leaves PlugArticleEt200 through
        /// CheckMaxImModuleCount.
        /// </summary>
        private static ValueWithUnit GetImModuleCount(IProductService productService, Module interfaceModule)
        {
            var maxImModuleCount = productService.GetArticlePropertyValue(interfaceModule.Mlfb, "MaxModuleCount");
            if (maxImModuleCount.IsNull)
                maxImModuleCount = productService.GetArticlePropertyValue(interfaceModule.Mlfb,
                    "MaxModuleCountPerRack");
            if (maxImModuleCount.IsNull)
                throw new MigrationException("Max. module count is null or empty");
            return maxImModuleCount;
        }

        /// <summary>
        /// Returns null when the interface module is attached to no slot, which makes
        /// PlugArticleEt200 return null.
        /// </summary>
        private static Slot GetImSlotPosition(ISolutionGraph migratedSolutionGraph, Module interfaceModule)
        {
            return
                ModuleHelper.GetSlotsIncomming(migratedSolutionGraph, interfaceModule).FirstOrDefault();
        }

        /// <summary>
        /// Continuesly return next free slot 
        /// </summary>
        public static Slot GetNextFreeModuleSlot(ISolutionGraph solutionGraph, IProductService productService,
            Device targetDevice)
        {
            // Scans every slot of every rack of the device in enumeration order and returns the
            // first one without a module, or null if there is none. When the product data for the
            // device type id has FirstElectronicModuleSlotPosition, lower positions are skipped; a
            // value of 2 ignores positions 0 and 1. Nothing is plugged or reserved here, so
            // repeated calls return the same slot until something fills it.
            var racks = DeviceHelper.GetRacks(solutionGraph, targetDevice);

            var firstSlotPosition = productService.GetArticlePropertyValue(targetDevice.DeviceTypeId,
                "FirstElectronicModuleSlotPosition");

            var slots = firstSlotPosition.IsNull
                ? racks.SelectMany(rack => RackHelper.GetSlots(solutionGraph, rack))
                : racks.SelectMany(rack => RackHelper.GetSlots(solutionGraph, rack)
                    .Where(slot => slot.SlotPositionInRack >= firstSlotPosition.AsInt()));

            foreach (var slot in slots)
            {
                var module = SlotHelper.GetModule(solutionGraph, slot);
                if (null == module)
                    return slot;
            }
            return null;
        }

        /// <summary>
        /// Takes the slot named "100". If it is missing or already holds a module, a
        /// MigrationException propagates out of PlugArticleEt200, so a second standard power module
        /// never yields a null slot.
        /// </summary>
        private static Slot GetPowerModuleSlot(ISolutionGraph migratedSolutionGraph, Rack newRack)
        {
            var powerModuleSlot = RackHelper.GetSlots(migratedSolutionGraph, newRack).FirstOrDefault(slot => slot.Name == Et200MpPowerModuleSlotName);
            if (null == powerModuleSlot || SlotHelper.HasModule(migratedSolutionGraph, powerModuleSlot))
                throw new MigrationException("PowerModule slot cannot be used");
            return powerModuleSlot;
        }

        /// <summary>
        /// Applies the same rule as the power-module slot, but to the slot named "0".
        /// </summary>
        private static Slot GetPowerSupplySlot(ISolutionGraph migratedSolutionGraph, Rack newRack)
        {
            var powerSupplySlot = RackHelper.GetSlots(migratedSolutionGraph, newRack).FirstOrDefault(slot => slot.Name == Et200MpPowerSupplySlotName);
            if (null == powerSupplySlot || SlotHelper.HasModule(migratedSolutionGraph, powerSupplySlot))
                throw new MigrationException("PowerSupply slot cannot be used");
            return powerSupplySlot;
        }

        /// <summary>
        /// A standard power module is in the Powermodule group but not in the PowermodulePmeFpm
        /// group.
        /// </summary>
        public static bool IsStandardPowerModule(IProductService productService, IArticle article)
        {
            var powerModule = productService.IsMemberOfArticleGroup(article.Mlfb, "Powermodule");
            var powerModuleFpmPme =
                productService.IsMemberOfArticleGroup(article.Mlfb, "PowermodulePmeFpm"); // PM-E/F PM/PN 

            return powerModule && !powerModuleFpmPme;
        }

        public static void MigrateDevice(string deviceType, string newDeviceName, IProductService productService,
            InfoManager infoManager, ILogger logger, Device sourceDevice,
            ISolutionGraph sourceSolutionGraph,
            ISolutionGraph migratedSolutionGraph, Project targetProject,
            Dictionary<string, MigrationTargetInfo> migrationMappings,
            System.Globalization.CultureInfo cultureInfo)
        {
            // The device is created and added to the project before any article is plugged,
            // because PlugArticleEt200 looks up the interface module through the device.
            var newDevice = SolutionFactory.CreateDevice(newDeviceName, deviceType);

            ProjectHelper.AddDevice(migratedSolutionGraph, targetProject, newDevice);

            // Stays set while the articles below are migrated and is reset to null after the loop.
            infoManager.CurrentMigrationTarget = newDevice;
            infoManager.AddLogging(newDevice, sourceDevice);

            DeviceMigrationHelper.CopyFailsafePropertyToTarget(sourceDevice, newDevice);

            // add new empty rack with slots
            var newRack = CreateRackAndSlots(deviceType, productService, migratedSolutionGraph, newDevice);

            var allArticles = sourceSolutionGraph.GetArticles(sourceDevice);
            // Racks are left out, and identical parts are migrated together. GroupBy keeps the
            // order in which each Mlfb first appears, so an interface module listed after other
            // modules is plugged only after they have already failed to plug.
            var articleSets = allArticles
                .Where(article => !(article is Rack))
                .GroupBy(article => article.Mlfb);
            foreach (var articleWithSameMlfb in articleSets)
            {
                var firstArticleOfSameMlfb = articleWithSameMlfb.First();

                // Only the first article's parent is checked, so the whole group is kept or
                // skipped on that article alone. Skipped children are reached as accessories
                // through their parent's AddAccessoriesAndPlugModule call.
                var sourceModule = sourceSolutionGraph.GetParent<Module>(firstArticleOfSameMlfb);

                if (null != sourceModule)
                    continue; // accessories, submodule, plug module

                logger.Info(string.Format("Migrating article(s): {0} - {1} ({2}x)",
                        firstArticleOfSameMlfb.Name, firstArticleOfSameMlfb.Mlfb, articleWithSameMlfb.Count()), new object());

                // migrate all articles with the same MLFB
                var migratedArticles = ArticleMigrationHelper.MigrateArticles(productService, migratedSolutionGraph, migrationMappings,
                   articleWithSameMlfb.ToList(), newDevice, logger, infoManager).ToList();

                // There are three outcomes. Mapped articles are plugged. An unmapped group in the
                // Cpu group gets the no-CPU warning. Any other unmapped group gets the no-mapping
                // warning.
                if (migratedArticles.Any())
                {
                    DeviceMigrationHelper.AddAccessoriesAndPlugModule(productService, infoManager, logger,
                        sourceSolutionGraph, migratedSolutionGraph, firstArticleOfSameMlfb,
                        migratedArticles, newRack, newDevice, cultureInfo, migrationMappings);
                }
                else if (productService.IsMemberOfArticleGroup(firstArticleOfSameMlfb.Mlfb, "Cpu"))
                {
                    infoManager.AddWarning(newDevice, "Migration.NotMigratedNoCPUAvailable", firstArticleOfSameMlfb);
                }
                else
                {
                    infoManager.AddWarning(newDevice, "Migration.NotMigratedNoMapping", firstArticleOfSameMlfb);
                }
            }

            infoManager.CurrentMigrationTarget = null;
        }

        /// <summary>
        /// Interface modules are plugged directly. Any other article needs a plugged interface
        /// module, that module's slot, room in the rack, and a free slot; if any of these is
        /// missing the result is null. The caller then records NotPluggedDuringMigration, in
        /// addition to any warning CheckMaxImModuleCount already added.
        /// </summary>
        public static Slot PlugArticleEt200(IProductService productService, ISolutionGraph migratedSolutionGraph, Rack newRack,
            Article newArticle, Device newDevice, ILogger logger, InfoManager infoManager)
        {
            if (productService.IsMemberOfArticleGroup(newArticle.Mlfb, "Interfacemodule"))
                return PlugInterfaceModule(migratedSolutionGraph, newArticle, newDevice, newRack, logger, infoManager, productService);

            var interfaceModule =
                newDevice.GetPluggedModulesInRacksByArticleGroup("Interfacemodule", migratedSolutionGraph, productService)
                    .FirstOrDefault();

            if (null == interfaceModule)
                return null;

            var imSlot = GetImSlotPosition(migratedSolutionGraph, interfaceModule);

            if (null == imSlot)
                return null;

            if (CheckMaxImModuleCount(productService, migratedSolutionGraph, newRack, newArticle, interfaceModule, logger, infoManager))
                return null;

            var slot = GetFreeSlotForArticle(productService, migratedSolutionGraph, imSlot, newRack, newArticle);
            if (null == slot)
                return null;

            // An article already present in the graph is removed first and then added again under
            // the chosen slot.
            if (migratedSolutionGraph.Exists(newArticle))
                migratedSolutionGraph.Remove(newArticle);

            SlotHelper.AddArticle(migratedSolutionGraph, slot, newArticle);

            newArticle.SetNetworkInterfacesAndPortsToArticle(migratedSolutionGraph, productService);

            logger.Info(string.Format("  ---> module {0} plugged into slot #{1}", newArticle.Mlfb, slot.SlotPositionInRack), new object());

            return slot;
        }

        /// <summary>
        /// For "ET200_SP" the first slot in the rack's slot list is used, and for other types the
        /// slot named "1", returning null if that slot is missing. An occupied slot gives a logged
        /// warning, an info warning on the article, and a null result.
        /// </summary>
        private static Slot PlugInterfaceModule(ISolutionGraph migratedSolutionGraph, Article newArticle, Device newDevice,
            Rack newRack, ILogger logger, InfoManager infoManager, IProductService productService)
        {
            Slot slot;
            if (newDevice.DeviceTypeId == "ET200_SP")
            {
                slot = migratedSolutionGraph.GetSlots(newRack).ToList()[0];
            }
            else
            {
                slot = RackHelper.GetSlots(migratedSolutionGraph, newRack).FirstOrDefault(s => s.Name == Et200MpInterfaceModuleSlotName);
                if (null == slot)
                    return null;
            }

            if (SlotHelper.HasModule(migratedSolutionGraph, slot))
            {
                logger.Warning("Slot 0 already has a module plugged?", new object());
                infoManager.AddWarning(newArticle, "Migration.SlotAlreadyHasAnotherIM");
                return null;
            }

            if (migratedSolutionGraph.Exists(newArticle))
                migratedSolutionGraph.Remove(newArticle);

            if (!newArticle.IsOrder)
                newArticle.IsOrder = true; // force its existence in bom

            SlotHelper.AddArticle(migratedSolutionGraph, slot, newArticle);

            newArticle.SetNetworkInterfacesAndPortsToArticle(migratedSolutionGraph, productService);

            logger.Info(string.Format("  ---> IM {0} plugged into slot #{1}", newArticle.Mlfb, slot.SlotPositionInRack), new object());

            return slot;
        }

        #endregion
    }
}
