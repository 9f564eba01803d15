/*
 * Migrates source articles into a new solution graph by looking up each source Mlfb in a mapping
 * dictionary, creating the target articles by their article type and placing them on the new
 * device or as accessories of a module. For I/O targets, the whole target set is repeated until
 * the summed signal counts of the targets cover those of the sources. It then attaches accessories
 * chosen from the target's article groups: base units, memory cards for CPUs, and front
 * connectors, either mapped from the source accessories or picked from a connection-technology
 * group as a fallback. Warnings and infos from the mappings are recorded through the InfoManager.
 * The methods are static and keep no state; every change goes into the solution graph that callers
 * pass in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Data;
using System.Globalization;
using System.Linq;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Constants;
using Cyravex.Business.SelectionTool.Migration.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific;
using Cyravex.Logging;
using Cyravex.ServiceLocation;
using Cyravex.SelectionTool.Business.Calculation.IoSystems;

namespace Cyravex.Business.SelectionTool.Migration.Helper
{
    public static partial class ArticleMigrationHelper
    {
        /// <summary>
        /// Only the first source article's mapping decides which Mlfbs are created, while all
        /// source articles count toward the signal totals. The result lists the created articles in
        /// creation order and is empty when that first article has no usable mapping.
        /// </summary>
        public static IEnumerable<Article> MigrateArticles(
            IProductService productService,
            ISolutionGraph migratedSolutionGraph,
            Dictionary<string, MigrationTargetInfo> migrationMappings,
            List<Article> sourceArticles,
            Device newDevice,
            ILogger logger,
            InfoManager infoManager)
        {
            // First() throws on an empty list, so callers must pass at least one source article;
            // ToArray lets the target list be enumerated once per copy without repeating the
            // lookup.
            string[] migratedMlfbs = GetMigratedArticleMlfb(migrationMappings, sourceArticles.First(), newDevice, logger, infoManager).ToArray();
            if (!migratedMlfbs.Any())
            {
                // Nothing is added to the graph in this case; any log entry or warning has already
                // been written by GetMigratedArticleMlfb.
                return Enumerable.Empty<Article>();
            }

            var newArticleList = new List<Article>();

            // Increase the number of created IO-modules to ensure that all signals are migrated
            var numberOfRequiredIoModules = 1;
            if (IsSomeKindOfIoModule(productService, migratedMlfbs))
            {
                // Math.Max keeps at least one copy when the calculation yields 0, for example when
                // the sources report no signals (0 divided by any target count rounds up to 0).
                numberOfRequiredIoModules = Math.Max(CalculateRequiredIoModuleCount(sourceArticles, productService, migratedMlfbs, logger, infoManager), 1);
            }

            // Each pass creates the full target set again, so two target Mlfbs with a required
            // count of 3 yield six articles.
            for (var i = 0; i < numberOfRequiredIoModules; i++)
            {
                // Reset on each pass so that accessories attach only to a module created in the
                // same pass; an accessory listed before any module in that pass goes to the device
                // instead.
                Module currentModule = null;
                foreach (var mlfb in migratedMlfbs)
                {
                    // create new article for each target article
                    Article migratedArticle = CreateNewArticle(productService, mlfb);
                    // break skips only the remaining Mlfbs of this pass, and the outer loop still
                    // tries the next one; CreateNewArticle returns null only for a null service or
                    // an empty Mlfb, because an unknown type throws.
                    if (null == migratedArticle)
                    {
                        // cannot create article
                        break;
                    }

                    if (migratedArticle is Module)
                    {
                        currentModule = migratedArticle as Module;
                    }

                    // An accessory attaches to the most recently created module of this pass;
                    // modules, racks and accessories with no preceding module are added to the
                    // device directly.
                    if ((migratedArticle is Accessory) && null != currentModule)
                    {
                        ArticleHelper.AddAccessory(migratedSolutionGraph, currentModule, migratedArticle as Accessory);
                    }
                    else
                    {
                        DeviceHelper.AddArticle(migratedSolutionGraph, newDevice, migratedArticle);
                    }

                    newArticleList.Add(migratedArticle);
                    // Information is recorded against the first source article, the same one whose
                    // mapping chose the targets.
                    AddMigrationInfoForMigratedArticle(migratedArticle, sourceArticles.FirstOrDefault(), migrationMappings, infoManager);
                }
            }

            return newArticleList;
        }

        /// <summary>
        /// Returns an empty list, not null, in both failure cases, so callers can test the result
        /// with Any().
        /// </summary>
        public static IList<string> GetMigratedArticleMlfb(IDictionary<string, MigrationTargetInfo> migrationMappings, Article article, Device newDevice, ILogger logger, InfoManager infoManager)
        {
            if (!migrationMappings.ContainsKey(article.Mlfb))
            {
                // A missing key is only logged; no warning reaches the InfoManager.
                logger.Info($"  ==> no migration mapping for {article.Mlfb}", new object());
                return new List<string>();
            }

            var migrationTargetInfo = migrationMappings[article.Mlfb];
            if (!migrationTargetInfo.MigrationTargetAvailable)
            {
                // The null-conditional call lets AddFrontConnector pass a null InfoManager to
                // suppress this warning while the log entry is still written.
                infoManager?.AddWarning(newDevice, "Migration.NotMigratedNoMapping", article);
                logger.Info($"  ==> not migratable yet: '{migrationTargetInfo.MigrationInformation}'", new object());
                return new List<string>();
            }

            return migrationTargetInfo.MigrationTargetMlfbs;
        }

        private static List<string> GetAccessoryMappings(IEnumerable<Accessory> sourceAccessories, Dictionary<string, MigrationTargetInfo> migrationMappings)
        {
            // When no key matches, FirstOrDefault on the dictionary returns a default pair whose
            // Value is null, which the Where removes; only the first target Mlfb of each mapping
            // is kept, in the order of the source accessories.
            return sourceAccessories.Select(accessory => migrationMappings.FirstOrDefault(mapping => mapping.Key == accessory.Mlfb))
                .Where(findingMapping => findingMapping.Value != null && findingMapping.Value.MigrationTargetAvailable)
                .Select(findingMapping => findingMapping.Value.MigrationTargetMlfbs.First()).ToList();
        }

        /// <summary>
        /// Used only when no source accessory maps to a target: it picks a connection-technology
        /// group and adds the first member of that group for the device type in standard editions.
        /// </summary>
        private static void AddFallbackFrontConnectors(IProductService productService, ISolutionGraph migratedSolutionGraph, Device device, Article targetArticle, List<Accessory> sourceAccessories, ILogger logger)
        {
            string frontConnectorTechnology = GetConnectionTechnology(productService, sourceAccessories, logger);
            // An empty technology name leaves no group to search, so no connector is added.
            if (frontConnectorTechnology == string.Empty)
            {
                return;
            }

            logger.Info($"Front connector technology for {targetArticle.Mlfb} is '{frontConnectorTechnology}'", new object());
            List<string> availableArticlesInExFrontConnectorGroup = productService.GetArticleGroupMembers(device.DeviceTypeId, EditionsFilterMode.Standard, frontConnectorTechnology).ToList();
            if (availableArticlesInExFrontConnectorGroup.Any())
            {
                // Only the first group member is used, so a single connector is added however many
                // connectors the source had.
                var frontConnectorAccessory = migratedSolutionGraph.CreateAccessory(targetArticle as Module, availableArticlesInExFrontConnectorGroup.FirstOrDefault());
                logger.Info($"Accessory {frontConnectorAccessory.Mlfb} ({frontConnectorTechnology}) added to sourceArticles {targetArticle.Mlfb}", new object());
            }
        }

        /// <summary>
        /// The mapped route is preferred, and the fallback runs only when no source accessory
        /// produces any target Mlfb.
        /// </summary>
        private static void AddFrontConnector(IProductService productService, ISolutionGraph migratedSolutionGraph, Device device, Article targetArticle,
            List<Accessory> sourceAccessories, ILogger logger, Dictionary<string, MigrationTargetInfo> migrationMappings, InfoManager infoManager)
        {
            // The lookup gets a null InfoManager so that unmapped accessories raise no warnings
            // here; unlike GetAccessoryMappings, every target Mlfb of each mapping is flattened
            // into the list.
            var accessoryMappings = sourceAccessories
                .Select(accessory => GetMigratedArticleMlfb(migrationMappings, accessory, device, logger, null))
                .Where(findInMapping => findInMapping != null && findInMapping.Any())
                .SelectMany(fim => fim).ToList();

            if (accessoryMappings.Any())
            {
                MigrateMappedFrontConnectors(productService, migratedSolutionGraph, device, targetArticle, infoManager, accessoryMappings);
            }
            else
            {
                AddFallbackFrontConnectors(productService, migratedSolutionGraph, device, targetArticle, sourceAccessories, logger);
            }
        }

        private static void MigrateMappedFrontConnectors(IProductService productService, ISolutionGraph migratedSolutionGraph, Device device, Article targetArticle, InfoManager infoManager, IEnumerable<string> migratedMlfbs)
        {
            // Articles are created lazily, one per Mlfb, and Mlfbs that cannot be created are
            // skipped.
            foreach (var migratedArticle in migratedMlfbs
                .Select(mlfb => CreateNewArticle(productService, mlfb))
                .Where(migratedArticle => null != migratedArticle))
            {
                if (migratedArticle is Module)
                {
                    // The return stops at the first module target, so accessories earlier in the
                    // sequence stay attached and later ones are not added.
                    infoManager.AddWarning(device, "Migration.ConvertAccToModuleNotAlowed", migratedArticle);
                    return;
                }

                ArticleHelper.AddAccessory(migratedSolutionGraph, targetArticle as Module, migratedArticle as Accessory);
            }
        }

        /// <summary>
        /// Add the memory card depending on the cpu article.
        /// </summary>
        /// <param name="productService">Productservice.</param>
        /// <param name="migratedSolutionGraph">SolutionGraph.</param>
        /// <param name="cpuArticle">Article which the memory card shall be inserted into.</param>
        /// <param name="newDevice">Device which the article is a part of.</param>
        /// <param name="slot">Slot which the article is placed on.</param>
        /// <param name="sourceAccessories">All source accessories.</param>
        /// <param name="logger">Logger.</param>
        /// <param name="migrationMappings">All migration mappings.</param>
        public static void AddMemoryCardToCpu(IProductService productService, ISolutionGraph migratedSolutionGraph, Article cpuArticle, Device newDevice, Slot slot,
            IEnumerable<Accessory> sourceAccessories, ILogger logger, Dictionary<string, MigrationTargetInfo> migrationMappings)
        {
            // Mapped source accessories are tried first; only if none maps does the CPU's
            // accessory-type reader supply candidates.
            var accessoryMappings = GetAccessoryMappings(sourceAccessories, migrationMappings);

            if (!accessoryMappings.Any())
            {
                // The empty list is passed through, so the fallback returns it unchanged when the
                // reader is invalid or finds no memory cards.
                accessoryMappings = GetAccessoriesForCpu(migratedSolutionGraph, cpuArticle, newDevice, slot, accessoryMappings);
            }

            if (accessoryMappings.Any())
            {
                // Only the first candidate is used, and the accessory is built directly from its
                // id without looking up its article type.
                var memoryCardId = accessoryMappings.FirstOrDefault();

                ArticleHelper.AddAccessory(migratedSolutionGraph, cpuArticle as Module, new Accessory(memoryCardId));
                logger.Info($"MemoryCard {memoryCardId} added to CPU {cpuArticle.Mlfb}", new object());
            }
        }

        /// <summary>
        /// Retrieve the memory cards for the given solution graph, device and slot.
        /// </summary>
        /// <param name="migratedSolutionGraph">SolutionGraph.</param>
        /// <param name="cpuArticle">Source article.</param>
        /// <param name="newDevice">Device which the article is a part of.</param>
        /// <param name="slot">Slot which the article is placed on.</param>
        /// <param name="migratableMlfbs">Alternate mlfbs.</param>
        /// <returns>MemoryCard-Id as list.</returns>
        private static List<string> GetAccessoriesForCpu(ISolutionGraph migratedSolutionGraph, Article cpuArticle, 
            Device newDevice, Slot slot, List<string> migratableMlfbs)
        {
            // The reader is keyed by the CPU's Mlfb, and Filter runs before GetMemoryCards, the
            // same order GetBaseUnitByAccessoryGroup uses.
            var accessoryTypeReader = ServiceLocator.Current.GetInstance<IAccessoryTypeService>().GetAccessoryTypeReader(cpuArticle.Mlfb);
            if (!accessoryTypeReader.IsValid)
            {
                return migratableMlfbs;
            }

            accessoryTypeReader.Filter(migratedSolutionGraph, newDevice, slot);
            var memoryCards = accessoryTypeReader.GetMemoryCards().ToList();
            return memoryCards.Any() ? memoryCards : migratableMlfbs;
        }

        public static void AddMigrationInfoForMigratedArticle(Article migratedArticle, Article sourceArticle, IDictionary<string, MigrationTargetInfo> migrationMappings, InfoManager infoManager)
        {
            // The mapping is found by searching which mapping lists the migrated Mlfb among its
            // targets, not by the source Mlfb; if several mappings share a target, the first one
            // in dictionary enumeration order wins.
            var mappingForSourceArticle = migrationMappings.Values.FirstOrDefault(migrationTargetInfo => migrationTargetInfo.MigrationTargetMlfbs.Contains(migratedArticle.Mlfb));
            if (mappingForSourceArticle == null)
            {
                return;
            }

            // An information type other than "Warning" or "Info" records nothing;
            // MigrationInformation is passed on as the message.
            if (mappingForSourceArticle.MigrationInformationType == "Warning")
            {
                infoManager.AddWarning(migratedArticle, mappingForSourceArticle.MigrationInformation, sourceArticle);
            }

            if (mappingForSourceArticle.MigrationInformationType == "Info")
            {
                infoManager.AddInfo(migratedArticle, mappingForSourceArticle.MigrationInformation, sourceArticle);
            }
        }

        /// <summary>
        /// The checks run in a fixed order and the first match wins, several of them returning
        /// fixed article numbers. For example, groups that include one of the 230V-support groups
        /// plus Failsafe skip the non-failsafe branch and take the next one. Otherwise it tries the
        /// accessory-group route for three groups and then a property-based search, returning the
        /// first candidate left after two product-service exclusion filters, or null.
        /// </summary>
        public static string GetBaseUnit(Device currentDevice, Module currentModule, Slot currentSlot, List<string> articleGroups, IProductService productService,
            ISolutionGraph solutionGraph, CultureInfo currentCulture, bool withInfeed)
        {
            if (articleGroups.Contains(ArticleGroupNames.MotorStarter))
            {
                return GetMotorStarterBaseUnit(currentDevice, currentModule, currentSlot, productService, solutionGraph);
            }

            // These tests pass each article group to Contains on an ArticleGroupNames member,
            // whereas MotorStarter and TechnologyModulePulse are looked up in articleGroups
            // itself.
            if (articleGroups.Any(x => ArticleGroupNames.PowermoduleElectronic.Contains(x)))
            {
                return "6ES7193-6BP20-0DC0";
            }

            if (articleGroups.Any(x => ArticleGroupNames.EnergyMeter.Contains(x)))
            {
                return "6ES7193-6BP00-0BD0";
            }

            if (articleGroups.Contains(ArticleGroupNames.TechnologyModulePulse))
            {
                return "6ES7193-6BP20-0BB1";
            }

            // The Failsafe check splits the 230V case in two, and the pulse-module check above
            // takes precedence over both.
            if (articleGroups.Any(x => ArticleGroupNames.SupportsVoltageUpTo230V.Contains(x)) && !articleGroups.Contains(ArticleGroupNames.Failsafe))
            {
                return "6ES7193-6BP20-0BB1";
            }

            if (articleGroups.Any(x => ArticleGroupNames.SupportsVoltageUpTo230V.Contains(x)) && articleGroups.Contains(ArticleGroupNames.Failsafe))
            {
                return "6ES7193-6BP20-0BF0";
            }

            var firstGroupNames = new List<string>
            {
                ArticleGroupNames.AsiModule,
                ArticleGroupNames.DigitalOutputRelay,
                ArticleGroupNames.BaseUnitCover
            };

            // A null result from the accessory-group route falls through to the property-based
            // search instead of being returned.
            if (articleGroups.Intersect(firstGroupNames).Any())
            {
                var result = GetBaseUnitByAccessoryGroup(currentDevice, currentModule.Mlfb, currentSlot, productService, solutionGraph);
                if (result != null)
                {
                    return result;
                }
            }

            var suitableBaseUnits = GetBaseUnitsByArticleProperties(currentDevice, currentModule, articleGroups, productService, solutionGraph, withInfeed);

            var filteredBaseUnits = productService.ExceptSiplus(suitableBaseUnits);

            // FirstOrDefault yields null when no candidate survives the filters, and AddBaseUnit
            // then adds nothing.
            return productService.ExceptMotorstarterBaseUnits(filteredBaseUnits).FirstOrDefault();
        }

        /// <summary>
        /// Returns null when the reader for the Mlfb is invalid or when the exclusion filter
        /// removes every additional accessory.
        /// </summary>
        public static string GetBaseUnitByAccessoryGroup(Device currentDevice, string newItemMlfb, Slot currentSlot, IProductService productService, ISolutionGraph solutionGraph)
        {
            var accessoryTypeReader = ServiceLocator.Current.GetInstance<IAccessoryTypeService>().GetAccessoryTypeReader(newItemMlfb);
            if (!accessoryTypeReader.IsValid)
            {
                return null;
            }

            accessoryTypeReader.Filter(solutionGraph, currentDevice, currentSlot);
            return productService.ExceptSiplus(accessoryTypeReader.GetAdditionalAccessory()).FirstOrDefault();
        }

        public static string GetConnectionTechnology(IProductService productService, List<Accessory> sourceAccessories, ILogger logger)
        {
            // Each of the four checks scans all source accessories, so the service may be queried
            // up to four times per accessory.
            var existingThirdPartyScrewFrontConnector = sourceAccessories.Any(acc => productService.IsMemberOfArticleGroup(acc.Mlfb, ArticleGroupNames.FrontConnectorScrewContacts));
            var existingThirdPartySpringFrontConnector = sourceAccessories.Any(acc => productService.IsMemberOfArticleGroup(acc.Mlfb, ArticleGroupNames.FrontConnectorSpringContacts));
            var existingThirdPartyPushInFrontConnector = sourceAccessories.Any(acc => productService.IsMemberOfArticleGroup(acc.Mlfb, ArticleGroupNames.FrontConnectorPushIn));
            var existingThirdPartyCrimpFrontConnector = sourceAccessories.Any(acc => productService.IsMemberOfArticleGroup(acc.Mlfb, ArticleGroupNames.FrontConnectorCrimpContacts));

            logger.Info($"  [FrontConnector hasScrews={existingThirdPartyScrewFrontConnector} hasSpring={existingThirdPartySpringFrontConnector} hasPushIn={existingThirdPartyPushInFrontConnector} hasCrimp={existingThirdPartyCrimpFrontConnector}]", new object());

            // With no recognised connector at all, push-in is the default.
            if (!existingThirdPartyScrewFrontConnector && !existingThirdPartySpringFrontConnector && !existingThirdPartyPushInFrontConnector &&
                !existingThirdPartyCrimpFrontConnector)
            {
                return ArticleGroupNames.FrontConnectorPushIn;
            }

            // Screw contacts win over every other kind: one spring and one screw connector give
            // screw. Spring, crimp or push-in without screw all give push-in.
            if (existingThirdPartyScrewFrontConnector)
            {
                return ArticleGroupNames.FrontConnectorScrewContacts;
            }

            return ArticleGroupNames.FrontConnectorPushIn;
        }

        /// <summary>
        /// A missing base unit is skipped silently, but a base unit that is found and then cannot
        /// be created throws a MigrationException, which aborts the caller.
        /// </summary>
        public static void AddBaseUnit(Device newDevice, Module newArticle, Slot slot, List<string> articleGroups, IProductService productService,
            ISolutionGraph migratedSolutionGraph, CultureInfo cultureInfo, bool withInfeed = false)
        {
            var foundBaseUnit = GetBaseUnit(newDevice, newArticle, slot, articleGroups, productService, migratedSolutionGraph, cultureInfo, withInfeed);
            if (String.IsNullOrEmpty(foundBaseUnit))
            {
                return;
            }

            var baseUnit = migratedSolutionGraph.CreateAccessory(newArticle, foundBaseUnit);
            if (null == baseUnit)
            {
                throw new MigrationException("Failed to create BaseUnit");
            }
        }

        public static void ConfigureAccessories(IProductService productService, ISolutionGraph migratedSolutionGraph, Article newArticle, Device newDevice, Slot slot,
            List<Accessory> sourceAccessories, ILogger logger, InfoManager infoManager, CultureInfo cultureInfo, Dictionary<string, MigrationTargetInfo> migrationMappings)
        {
            // The group names are read once and reused by every branch below.
            var newArticleGroups = productService.GetArticleGroupNames(newArticle.Mlfb).ToList();

            // On this device type, every article that is not an interface module gets only a base
            // unit and returns early, with no memory card and no front connector.
            if ((newDevice.DeviceTypeId == DeviceTypes.IoSystems.Sp) && (!newArticleGroups.Contains(ArticleGroupNames.Interfacemodule)))
            {
                // The direct cast throws InvalidCastException if the article is not a Module.
                AddBaseUnit(newDevice, (Module)newArticle, slot, newArticleGroups, productService, migratedSolutionGraph, cultureInfo);
                return;
            }
            else if (newArticleGroups.Contains(ArticleGroupNames.Cpu))
            {
                AddMemoryCardToCpu(productService, migratedSolutionGraph, newArticle, newDevice, slot, sourceAccessories, logger, migrationMappings);
            }

            // Cpu is listed again so that CPUs, which received a memory card above, never get
            // front connectors.
            if (!newArticleGroups.Contains(ArticleGroupNames.Interfacemodule) &&
                !newArticleGroups.Contains(ArticleGroupNames.PowerSupply) &&
                !newArticleGroups.Contains(ArticleGroupNames.Powermodule) &&
                !newArticleGroups.Contains(ArticleGroupNames.CommunicationModule) &&
                !newArticleGroups.Contains(ArticleGroupNames.CommunicationProcessor) &&
                !newArticleGroups.Contains(ArticleGroupNames.Cpu))
            {
                AddFrontConnector(productService, migratedSolutionGraph, newDevice, newArticle, sourceAccessories, logger, migrationMappings, infoManager);
            }
        }

        /// <summary>
        /// True when any Mlfb carries a digital or analog input or output group and none carries
        /// the PmeFpm power-module group. For example, a digital-input module listed together with
        /// such a power module gives false.
        /// </summary>
        public static bool IsSomeKindOfIoModule(IProductService productService, params string[] migratedMlfb)
        {
            // Group names are fetched once per Mlfb and shared by both checks.
            var articleGroupNames = migratedMlfb.Select(productService.GetArticleGroupNames).ToList();
            var articleHasIoModuleGroup = articleGroupNames.Any(articleGroups =>
            {
                // Reuses the sequence when it is already a list, so it is not enumerated again for
                // each Contains.
                var groups = articleGroups as IList<string> ?? articleGroups.ToList();
                return groups.Contains(ArticleGroupNames.DigitalInput) || groups.Contains(ArticleGroupNames.DigitalOutput) ||
                       groups.Contains(ArticleGroupNames.AnalogInput) ||
                       groups.Contains(ArticleGroupNames.AnalogOutput);
            });

            var articleHasPowerModule = articleGroupNames.Any(articleGroups => articleGroups.Contains(ArticleGroupNames.PowermodulePmeFpm));

            return articleHasIoModuleGroup && !articleHasPowerModule;
        }

        private static bool IsPredecessorModuleMotorStarter(ISolutionGraph solutionGraph, IProductService productService, Slot currentSlot)
        {
            // Only the slot directly before the current one is inspected.
            var predecessorSlot = solutionGraph.GetPredecessorSlot(currentSlot);

            if (null == predecessorSlot)
            {
                // With no predecessor slot, or no module in it, the result is false.
                return false;
            }

            var buIModule = SlotHelper.GetModule(solutionGraph, predecessorSlot);

            if (null == buIModule)
            {
                return false;
            }

            return productService.IsMemberOfArticleGroup(buIModule.Mlfb, ArticleGroupNames.MotorStarter);
        }

        private static string GetMotorStarterBaseUnit(Device currentDevice, Module currentModule, Slot currentSlot, IProductService productService, ISolutionGraph solutionGraph)
        {
            // Both load-group calculations run even when the predecessor is not a motor starter.
            var hasBuIMotorStarter = IsPredecessorModuleMotorStarter(solutionGraph, productService, currentSlot);
            var hasLoadGroupFull = CalculationServiceEt200Sp.CalculateLoadGroupIsFull(currentDevice, solutionGraph, currentModule, productService);
            var hasLoadGroup500VFull = CalculationServiceEt200Sp.CalculateLoadGroup500VIsFull(currentDevice, solutionGraph, currentModule, productService);

            // No motor starter before this slot, or both load groups full, selects the first
            // variant. Only the general group full selects the second, only the 500V group full
            // the third, and neither full the fourth.
            if (!hasBuIMotorStarter || (hasLoadGroupFull && hasLoadGroup500VFull))
            {
                return "3RK1908-0AP00-0AP0";
            }

            if (hasLoadGroupFull)
            {
                return "3RK1908-0AP00-0BP0";
            }

            if (hasLoadGroup500VFull)
            {
                return "3RK1908-0AP00-0CP0";
            }

            return "3RK1908-0AP00-0DP0";
        }

        public static void CreateSlotsForRack(IProductService productService, ISolutionGraph migratedSolutionGraph, Rack newRack, Device newDevice)
        {
            // Slot types are sorted by SlotPositionInRack, so slots are added to the rack in
            // ascending position.
            foreach (var slotType in productService.GetSlotTypes(newRack.Mlfb, newDevice.DeviceTypeId, newRack.RackType).OrderBy(item => item.SlotPositionInRack))
            {
                var newSlot = SolutionFactory.CreateSlot(slotType);
                RackHelper.AddSlot(migratedSolutionGraph, newRack, newSlot);
            }
        }

        public static Article CreateNewArticle(IProductService productService, string mlfb)
        {
            if (null == productService)
            {
                return null;
            }

            if (String.IsNullOrEmpty(mlfb))
            {
                return null;
            }

            // A null type string falls to the default case of the switch and throws, just like an
            // unrecognised letter.
            string articleType = productService.GetArticleType(mlfb);

            Article newArticle;
            switch (articleType)
            {
                // "A" creates an accessory, "M" a module and "R" a rack.
                case "A":
                    newArticle = SolutionFactory.CreateAccessory(mlfb);
                    break;
                case "M":
                    newArticle = SolutionFactory.CreateModule(mlfb);
                    break;
                case "R":
                    newArticle = SolutionFactory.CreateRack(mlfb);
                    break;
                default:
                    throw new Exception("unknown article type");
            }

            // Every article created here is flagged with IsOrder.
            newArticle.IsOrder = true;
            return newArticle;
        }

        /// <summary>
        /// Sums four signal counts over all source articles and over one set of target Mlfbs,
        /// divides each source sum by the matching target sum rounding up, and returns the largest
        /// result. Example: sources with 40 DI and 6 AO and targets offering 16 DI and 4 AO give
        /// ceil(40/16)=3 and ceil(6/4)=2, with DO and AI at 0, so the result is 3.
        /// </summary>
        public static int CalculateRequiredIoModuleCount(IEnumerable<Article> articles, IProductService productService, IList<string> migratedMlfbs, ILogger logger, InfoManager infoManager)
        {
            var digitalInputSignalCount = 0;
            var digitalOutputSignalCount = 0;
            var analogInputSignalCount = 0;
            var analogOutputSignalCount = 0;
            foreach (var sourceArticle in articles)
            {
                digitalInputSignalCount += productService.GetArticlePropertyValue(sourceArticle.Mlfb, RuleStrings.DigitalInputCount).AsInt();
                digitalOutputSignalCount += productService.GetArticlePropertyValue(sourceArticle.Mlfb, RuleStrings.DigitalOutputCount).AsInt();
                analogInputSignalCount += productService.GetArticlePropertyValue(sourceArticle.Mlfb, RuleStrings.AnalogInputCount).AsInt();
                analogOutputSignalCount += productService.GetArticlePropertyValue(sourceArticle.Mlfb, RuleStrings.AnalogOutputCount).AsInt();
            }

            var currDigitalInputSignalCount = 0;
            var currDigitalOutputSignalCount = 0;
            var currAnalogInputSignalCount = 0;
            var currAnalogOutputSignalCount = 0;
            // The target sums describe one full target set, which is what MigrateArticles repeats
            // per copy.
            foreach (var migratedMlfb in migratedMlfbs)
            {
                currDigitalInputSignalCount += productService.GetArticlePropertyValue(migratedMlfb, RuleStrings.DigitalInputCount).AsInt();
                currDigitalOutputSignalCount += productService.GetArticlePropertyValue(migratedMlfb, RuleStrings.DigitalOutputCount).AsInt();
                currAnalogInputSignalCount += productService.GetArticlePropertyValue(migratedMlfb, RuleStrings.AnalogInputCount).AsInt();
                currAnalogOutputSignalCount += productService.GetArticlePropertyValue(migratedMlfb, RuleStrings.AnalogOutputCount).AsInt();
            }

            var numDigitalInput = GetRequiredIoModuleCount(digitalInputSignalCount, currDigitalInputSignalCount);
            var numDigitalOutput = GetRequiredIoModuleCount(digitalOutputSignalCount, currDigitalOutputSignalCount);
            var numAnalogInput = GetRequiredIoModuleCount(analogInputSignalCount, currAnalogInputSignalCount);
            var numAnalogOutput = GetRequiredIoModuleCount(analogOutputSignalCount, currAnalogOutputSignalCount);

            var ioModuleCounts = new List<int> { numDigitalInput, numDigitalOutput, numAnalogInput, numAnalogOutput };

            return ioModuleCounts.Max();
        }

        private static int GetRequiredIoModuleCount(int origNumIoSignal, int newNumIoSignal)
        {
            // A zero target count returns 0 instead of dividing by zero, so a signal kind the
            // targets lack never raises the count even when the sources have such signals;
            // otherwise 5 source signals over 2 per target give ceil(2.5)=3.
            return newNumIoSignal <= 0 ? 0 : (int)Math.Ceiling(((double)origNumIoSignal) / newNumIoSignal);
        }
    }

}
