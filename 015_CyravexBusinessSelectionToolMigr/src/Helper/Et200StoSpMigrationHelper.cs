using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Business.SelectionTool.Migration.Facts;
using Cyravex.Business.SelectionTool.Migration.ValueObjects;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific.IoSystems;
using Cyravex.SelectionTool.Business.Calculation.IoSystems;
using static Cyravex.Business.SelectionTool.Model.ArticleProperties.Values;
using Cyravex.Logging;
using Cyravex.Business.SelectionTool.Specific;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.PropertyGrid;
using Cyravex.SelectionTool.Business.Filters.ArticlePropertiesFilter;
using IoS = Cyravex.Business.SelectionTool.Specific.IoSystems.S;

namespace Cyravex.Business.SelectionTool.Migration.Helper
{
    public class Et200StoSpMigrationHelper
    {

        /// <summary>
        /// Creates Bu depending on loadgroups.
        /// </summary>
        /// <param name="metaData">The migration meta data.</param>
        /// <param name="relations">The source to target module relations.</param>
        private static void CreateBuByLoadGroups(Et200StoSpMigrationMetaData metaData, IEnumerable<Tuple<Article, Slot>> relations)
        {
            if (relations == null)
            {
                return;
            } // if

            //take only the interface module (first in list)
            bool firstModule = true;
            foreach (Tuple<Article, Slot> slotArticleRelation in relations)
            {
                //get target module
                Module targetModule = SlotHelper.GetModule(metaData.MigratedGraph, slotArticleRelation.Item2);
                if (null == targetModule)
                {
                    continue;
                }

                // calculate all equipped accessories
                IEnumerable<Accessory> accessories = ModuleHelper.GetAccessories(metaData.SourceGraph,
                                                                                 slotArticleRelation.Item1);
                // A module without accessories in the source graph gets no base unit in this mode.
                if (null == accessories || !accessories.Any())
                {
                    continue;
                }

                //calculate articlegroups
                List<string> articleGroups =
                    metaData.ProductService.GetArticleGroupNames(targetModule.Mlfb).ToList();

                if (!RequiresBaseUnit(articleGroups))
                {
                    continue;
                }

                ArticleMigrationHelper.AddBaseUnit(metaData.TargetDevice,
                                                   targetModule,
                                                   slotArticleRelation.Item2,
                                                   articleGroups,
                                                   metaData.ProductService,
                                                   metaData.MigratedGraph,
                                                   metaData.CurrentCulture,
                                                   firstModule);

                if (firstModule)
                {
                    firstModule = false;
                }
            }
        }

        /// <summary>
        /// Returns the information is if a basement is required for the given article groups.
        /// </summary>
        /// <param name="articleGroups">The article groups for corresponding to one module.</param>
        /// <returns></returns>
        private static bool RequiresBaseUnit(ICollection<string> articleGroups)
        {
            // Interface modules and DP master interfaces plug without a base unit; every other
            // group requires one.
            return !articleGroups.Contains("Interfacemodule") && !articleGroups.Contains("DpMasterInterface");
        }

        /// <summary>
        /// Creates Bu depending on selectionstructure.
        /// </summary>
        /// <param name="metaData">The migration meta data.</param>
        /// <param name="relations">The source to target module relations.</param>
        private static void CreateBuBySelectionStructure(Et200StoSpMigrationMetaData metaData, IEnumerable<Tuple<Article, Slot>> relations)
        {
            if (relations == null)
            {
                return;
            } // if

            bool? analogWithTemp = metaData.UserInputs.GetKeyValueAsBoolean(Ids.MigrationOption_PartiallyOptimized_AnalogWithTemp);
            int? connectionTypeDi = metaData.UserInputs.GetKeyValueAsInt32(Ids.MigrationOption_PartiallyOptimized_ConnectionTypeDi);
            int? connectionTypeDo = metaData.UserInputs.GetKeyValueAsInt32(Ids.MigrationOption_PartiallyOptimized_ConnectionTypeDo);
            bool? connectionTypeAi = metaData.UserInputs.GetKeyValueAsBoolean(Ids.MigrationOption_PartiallyOptimized_ConnectionTypeAi);
            bool? connectionTypeAo = metaData.UserInputs.GetKeyValueAsBoolean(Ids.MigrationOption_PartiallyOptimized_ConnectionTypeAo);
            int? loadGroup = metaData.UserInputs.GetKeyValueAsInt32(Ids.MigrationOption_PartiallyOptimized_LoadGroup);

            // curModuleType remembers the module type that last received an infeed. An infeed is
            // only granted on a change of type, so consecutive modules of the same type share one
            // load group.
            string curModuleType = string.Empty;
            // moduleType is not reset per module, so a module in none of the four I/O groups keeps
            // the type of the previous module.
            string moduleType = string.Empty;

            // The relations are materialized once because they are enumerated in the loop and
            // again by Any and Last after it.
            IList<Tuple<Article, Slot>> slots = relations as IList<Tuple<Article, Slot>> ?? relations.ToList();

            foreach (Tuple<Article, Slot> slotArticleRelation in slots)
            {
                //get target module
                Module targetModule = SlotHelper.GetModule(metaData.MigratedGraph, slotArticleRelation.Item2);

                if (null == targetModule)
                {
                    continue;
                }

                //calculate articlegroups
                List<string> articleGroups =
                    metaData.ProductService.GetArticleGroupNames(targetModule.Mlfb).ToList();

                if (!RequiresBaseUnit(articleGroups))
                {
                    continue;
                }

                if (articleGroups.Contains("PowermodulePmeFpm"))
                {
                    ArticleMigrationHelper.AddBaseUnit(metaData.TargetDevice,
                                                       targetModule,
                                                       slotArticleRelation.Item2,
                                                       articleGroups,
                                                       metaData.ProductService,
                                                       metaData.MigratedGraph,
                                                       metaData.CurrentCulture,
                                                       false);
                }
                else if (articleGroups.Contains("MotorStarter"))
                {
                    ArticleMigrationHelper.AddBaseUnit(metaData.TargetDevice,
                                                       targetModule,
                                                       slotArticleRelation.Item2,
                                                       articleGroups,
                                                       metaData.ProductService,
                                                       metaData.MigratedGraph,
                                                       metaData.CurrentCulture,
                                                       false);
                }
                else if (articleGroups.Any("SupportsVoltageUpTo230V".Contains) && !articleGroups.Contains("Failsafe"))
                {
                    ArticleMigrationHelper.AddBaseUnit(metaData.TargetDevice,
                                                       targetModule,
                                                       slotArticleRelation.Item2,
                                                       articleGroups,
                                                       metaData.ProductService,
                                                       metaData.MigratedGraph,
                                                       metaData.CurrentCulture,
                                                       false);
                }
                else if (articleGroups.Any("SupportsVoltageUpTo230V".Contains) && articleGroups.Contains("Failsafe"))
                {
                    ArticleMigrationHelper.AddBaseUnit(metaData.TargetDevice,
                                                       targetModule,
                                                       slotArticleRelation.Item2,
                                                       articleGroups,
                                                       metaData.ProductService,
                                                       metaData.MigratedGraph,
                                                       metaData.CurrentCulture,
                                                       false);
                }
                else
                {
                    //get base unit based on selection structure
                    Dictionary<string, string> baseUnitProperties = new Dictionary<string, string>();

                    // These defaults describe a plain base unit: no auxiliary terminal, no
                    // temperature capture and no infeed. The checks below override them per
                    // module.
                    baseUnitProperties.SetKeyValue("AuxTerminal", bool.FalseString);
                    baseUnitProperties.SetKeyValue("TemperatureCapture", bool.FalseString);
                    baseUnitProperties.SetKeyValue("Einspeisung", "Ohne");

                    // These checks are independent ifs, not else-ifs. If a module is in several of
                    // these groups, the last matching group decides moduleType.
                    if (articleGroups.Contains("DigitalInput"))
                    {
                        moduleType = "DigitalInput";

                        // The value 3 is the connection-type choice for Di and Do that requires
                        // the auxiliary terminal. Analog modules use a boolean option instead.
                        if (connectionTypeDi == 3)
                        {
                            baseUnitProperties.SetKeyValue("AuxTerminal", bool.TrueString);
                        }
                    }
                    if (articleGroups.Contains("DigitalOutput"))
                    {
                        moduleType = "DigitalOutput";

                        if (connectionTypeDo == 3)
                        {
                            baseUnitProperties.SetKeyValue("AuxTerminal", bool.TrueString);
                        }
                    }
                    if (articleGroups.Contains("AnalogInput"))
                    {
                        moduleType = "AnalogInput";

                        if (connectionTypeAi == true)
                        {
                            baseUnitProperties.SetKeyValue("AuxTerminal", bool.TrueString);
                        }
                    }

                    if (articleGroups.Contains("AnalogOutput"))
                    {
                        moduleType = "AnalogOutput";

                        if (connectionTypeAo == true)
                        {
                            baseUnitProperties.SetKeyValue("AuxTerminal", bool.TrueString);
                        }
                    }

                    // Temperature capture is requested only when the option is explicitly true and
                    // the module belongs to one of the analog groups.
                    if (analogWithTemp == true && ArticleGroup.AnalogModules.Any(articleGroups.Contains))
                    {
                        baseUnitProperties.SetKeyValue("TemperatureCapture", bool.TrueString);
                    }

                    //for current slot get loadgroup is full till this module
                    bool slotenough = CalculationServiceEt200Sp.CalculateLoadGroupIsFullTillModule(metaData.TargetDevice, metaData.MigratedGraph, targetModule, metaData.ProductService);

                    // Operator precedence makes this (loadGroup > 0 && moduleType !=
                    // curModuleType) || slotenough, so a full load group forces an infeed base
                    // unit even when no user load groups are left. In that case loadGroup is still
                    // decremented, and a null loadGroup stays null.
                    if (loadGroup > 0 && moduleType != curModuleType || slotenough)
                    {
                        baseUnitProperties.SetKeyValue("Einspeisung", "Mit");
                        loadGroup = loadGroup - 1;
                        curModuleType = moduleType;
                    }

                    //calculate slot baseunit
                    IEnumerable<string> foundSlotBaseUnitSet = metaData.ProductService.GetArticlesByProperties("ET200_SP", "BaseUnit", EditionsFilterMode.WithoutSiplus, baseUnitProperties);

                    // Only the first non-Siplus match is used. If nothing matches, no base unit is
                    // added for this module.
                    string foundSlotBaseUnitMlfb = MlfbFilterHelper.ExceptSiplus(metaData.ProductService, foundSlotBaseUnitSet).FirstOrDefault();

                    // Relay output modules take their base unit from their accessory group, which
                    // overrides the property-based result above.
                    if (articleGroups.Contains("DigitalOutputRelay"))
                    {
                        foundSlotBaseUnitMlfb = ArticleMigrationHelper.GetBaseUnitByAccessoryGroup(metaData.TargetDevice, targetModule.Mlfb, slotArticleRelation.Item2, metaData.ProductService, metaData.MigratedGraph);
                    }

                    if (!string.IsNullOrEmpty(foundSlotBaseUnitMlfb))
                    {
                        ArticleHelper.AddAccessory(metaData.MigratedGraph, targetModule, new Accessory[] { SolutionFactory.CreateAccessory(foundSlotBaseUnitMlfb) });
                    } // if - base unit found

                } // if - base unit is needed
            }

            // Load groups the user asked for but the loop did not use are appended after the last
            // plugged slot. With loadGroup 2 and one infeed already set, one extra infeed module
            // is added. A null or non-positive value skips this step.
            if (loadGroup > 0 && slots.Any())
            {
                DistributeRemainingInfeedBus(metaData, loadGroup.Value, slots.Last().Item2);
            }
        }

        /// <summary>
        /// Distributes the remaining infeed bus over the remaining slots.
        /// </summary>
        /// <param name="metaData"></param>
        /// <param name="minLoadgroupsCount"></param>
        /// <param name="lastSlotWithModule"></param>
        private static void DistributeRemainingInfeedBus(Et200StoSpMigrationMetaData metaData, int minLoadgroupsCount, Slot lastSlotWithModule)
        {
            Slot successoreSlot = SlotHelper.GetSuccessorSlot(metaData.MigratedGraph, lastSlotWithModule);

            // Each pass plugs one module with an infeed base unit. The slot only advances when a
            // base unit is found, so if nothing is found, the next module goes into the same slot.
            for (int actualGroup = 0; actualGroup < minLoadgroupsCount; actualGroup++)
            {
                Module module = SolutionFactory.CreateModule("6ES7133-6CV15-1AM0");
                SlotHelper.AddArticle(metaData.MigratedGraph, successoreSlot, module);

                //get base unit based on selection structure
                Dictionary<string, string> baseUnitProperties = new Dictionary<string, string>();
                baseUnitProperties.SetKeyValue("AuxTerminal", bool.FalseString);
                baseUnitProperties.SetKeyValue("TemperatureCapture", bool.FalseString);
                baseUnitProperties.SetKeyValue("Einspeisung", "Mit");

                //calculate slot baseunit
                IEnumerable<string> foundSlotBaseUnitSet = metaData.ProductService.GetArticlesByProperties("ET200_SP", "BaseUnit", EditionsFilterMode.WithoutSiplus, baseUnitProperties);

                string foundSlotBaseUnitMlfb = MlfbFilterHelper.ExceptSiplus(metaData.ProductService, foundSlotBaseUnitSet).FirstOrDefault();

                if (!string.IsNullOrEmpty(foundSlotBaseUnitMlfb))
                {
                    ArticleHelper.AddAccessory(metaData.MigratedGraph, module, new Accessory[] { SolutionFactory.CreateAccessory(foundSlotBaseUnitMlfb) });
                    // Advancing here keeps the modules in consecutive slots. Without it, every
                    // module would target the same slot.
                    successoreSlot = SlotHelper.GetSuccessorSlot(metaData.MigratedGraph, successoreSlot); // increase slot
                } // if - base unit found
            }
        }

        /// <summary>
        /// Filters the articles.
        /// </summary>
        /// <param name="metaData">The migration meta data.</param>
        /// <param name="articles">The articles.</param>
        private static void FilterMigratableArticles(Et200StoSpMigrationMetaData metaData, IList<Article> articles)
        {
            if (articles == null || !articles.Any())
            {
                return;
            } // if

            List<Article> remove = new List<Article>();

            foreach (Article articleActual in articles)
            {
                // filter not migratable articles
                if (Et200MigrationHelper.IsStandardPowerModule(metaData.ProductService, articleActual))
                {
                    remove.Add(articleActual);
                    continue;
                } // filter standard power modules

                // filter articles without mapping
                if (!ArticleMigrationHelper.GetMigratedArticleMlfb(metaData.MigrationMappings, articleActual, metaData.TargetDevice, metaData.Logger, metaData.MigrationInfoManager).ToList().Any())
                {
                    metaData.MigrationInfoManager.AddWarning(metaData.TargetDevice, "Migration.NotMigratedNoMapping", articleActual);
                    remove.Add(articleActual);
                    continue;
                } // filter articles without mapping
            }

            // Removal happens after the loop because the list cannot be changed while it is being
            // enumerated. This modifies the caller's group list in place.
            articles.Remove(remove);
        }

        /// <summary>
        /// Gets the pluggedSource articles and filter them.
        /// </summary>
        /// <param name="metaData">The meta data.</param>
        /// <param name="pluggedArticles">The plugged articles.</param>
        /// <returns></returns>
        private static IList<Article> GetPluggedSourceArticles(Et200StoSpMigrationMetaData metaData, IEnumerable<Module> pluggedArticles)
        {
            if (pluggedArticles == null)
            {
                return null;
            } // if

            // Distance modules, brake control modules and standard power modules are not migrated
            // in the ungrouped mode.
            List<string> articleGroupsToRemove = new List<string>() { "DistanceModule", "BrakeControl" };
            List<Article> articles = new List<Article>();

            foreach (Module module in pluggedArticles)
            {
                if (metaData.ProductService.GetArticleGroupNames(module.Mlfb).Any(articleGroupsToRemove.Contains) || Et200MigrationHelper.IsStandardPowerModule(metaData.ProductService, module))
                {
                    continue;
                }

                articles.Add(module);
            } // foreach - pluggedSource articles

            return articles;
        }

        /// <summary>
        /// Gets the pluggedSource articles groupedByLoadgroups.
        /// </summary>
        /// <param name="metaData">The meta data.</param>
        /// <param name="pluggedArticles">The plugged articles.</param>
        /// <returns></returns>
        private static IEnumerable<IList<Article>> GetPluggedSourceArticlesGroupByLoadGroups(Et200StoSpMigrationMetaData metaData, IEnumerable<Module> pluggedArticles)
        {
            List<IList<Article>> result = new List<IList<Article>>();
            // Without an interface module, no groups are returned at all and the plugged articles
            // are not migrated.
            Module imModule = pluggedArticles.FirstOrDefault(article => metaData.ProductService.IsMemberOfArticleGroup(article.Mlfb, "Interfacemodule"));

            if (null == imModule)
            {
                return result;
            }

            // The interface module forms its own first group, so it is plugged first and is the
            // first to get a base unit.
            result.Add(new List<Article> { imModule });

            IEnumerable<LoadGroupModule> groups = CalculationServiceEt200S.GetLoadGroups(metaData.SourceDevice, metaData.SourceGraph, metaData.ProductService);

            // The interface module is filtered out of every load group by article number, so any
            // other module with the same article number is dropped as well.
            result.AddRange(groups.Select(loadGroup => loadGroup.Modules.Where(article => article.Mlfb != imModule.Mlfb).ToList<Article>()));

            return result;
        }

        /// <summary>
        /// Handles the migrated accessory.
        /// </summary>
        /// <param name="metaData">The meta data.</param>
        /// <param name="previousModule">The previous module.</param>
        /// <param name="article">The article.</param>
        private static void HandleMigratedAccessory(Et200StoSpMigrationMetaData metaData, Module previousModule, Article article)
        {
            if (null != previousModule)
            {
                // An accessory that comes before any module in the mapping list has no owner and
                // is discarded.
                ArticleHelper.AddAccessory(metaData.MigratedGraph, previousModule, article as Accessory);
            } // if
        }

        /// <summary>
        /// Handles the migrated module.
        /// </summary>
        /// <param name="metaData">The meta data.</param>
        /// <param name="targetRack">The target rack.</param>
        /// <param name="article">The article.</param>
        /// <param name="involvedSlots">The inolved slots.</param>
        /// <param name="articleRelation">The article relation.</param>
        private static void HandleMigratedModule(Et200StoSpMigrationMetaData metaData, Rack targetRack, Article article, ICollection<Tuple<Article, Slot>> involvedSlots, Tuple<Article, IList<string>, int> articleRelation)
        {
            Slot slot = Et200MigrationHelper.PlugArticleEt200(metaData.ProductService,
                                                              metaData.MigratedGraph,
                                                              targetRack,
                                                              article,
                                                              metaData.TargetDevice,
                                                              metaData.Logger,
                                                              metaData.MigrationInfoManager);

            if (null != slot)
            {
                // The slot is paired with the source article so that base unit creation can look
                // up the source accessories and load groups later.
                involvedSlots.Add(new Tuple<Article, Slot>(articleRelation.Item1, slot));
            } // if - module could be plugged

            // correct property values
            SetPropertyDefaultValues(metaData, article);
        }

        /// <summary>
        /// Main methods.
        /// </summary>
        /// <param name="metaData">The meta data.</param>
        private static void InternalMigrate(Et200StoSpMigrationMetaData metaData)
        {
            if (metaData == null)
            {
                return;
            } // if

            // create new target device
            Device device = SolutionFactory.CreateDevice(metaData.TargetDeviceName, metaData.TargetDeviceType);
            // The device is created and added before the null check below, so that check only
            // guards against the factory returning null.
            ProjectHelper.AddDevice(metaData.MigratedGraph, metaData.TargetProject, device);
            metaData.TargetDevice = device;
            metaData.MigrationInfoManager.CurrentMigrationTarget = device;

            if (null == metaData.TargetDevice)
            {
                metaData.MigrationInfoManager.AddError(metaData.SourceDevice, "Migration.NotMigratedUnpluggedArticle", null);
                return;
            }

            // This must run after TargetDevice is set, because it writes to the target device's
            // properties.
            CopyFailsafePropertyToTarget(metaData);

            // log it!
            metaData.MigrationInfoManager.AddLogging(device, metaData.SourceDevice);

            // get plugged modules
            IEnumerable<Module> pluggedModules = DeviceHelper.GetModulesPluggedInRacks(metaData.SourceGraph, metaData.SourceDevice);

            //start article migration
            MigratePluggedArticles(metaData, pluggedModules);

            //now plugged in modules
            IEnumerable<Article> unpluggedArticles = DeviceHelper.GetArticlesDirectlyInDevice<Article>(metaData.SourceGraph, metaData.SourceDevice, true);

            //start article migration
            MigrateUnpluggedArticles(metaData, unpluggedArticles.Where(article => !(article is Rack)));
        }

        /// <summary>
        /// Copies the failsafe property to targets.
        /// </summary>
        /// <param name="metaData">The meta data.</param>
        private static void CopyFailsafePropertyToTarget(Et200StoSpMigrationMetaData metaData)
        {
            object failsafeProperty = metaData.SourceDevice.Properties.GetKeyValue("Failsafe");
            string finalfailsafe = failsafeProperty as string;

            // Only the combined standard and failsafe setting is carried over. Any other value
            // leaves the target at its default.
            if ("StandardAndFailsafe" == finalfailsafe)
            {
                metaData.TargetDevice.Properties.SetKeyValue("Failsafe", finalfailsafe);
            }
        }

        /// <summary>
        /// Determines whether two specified articles are the same or different.
        /// </summary>
        /// <param name="metaData">The migration meta data.</param>
        /// <param name="baseArticle">The base article.</param>
        /// <param name="compareArticle">The compare article.</param>
        /// <param name="withoutTmInvestigation">If TM should not be included.</param>
        /// <returns></returns>
        private static bool IsSameArticle(Et200StoSpMigrationMetaData metaData, Article baseArticle, Article compareArticle, bool withoutTmInvestigation)
        {
            if (null == baseArticle)
            {
                throw new ArgumentNullException("baseArticle");
            } // if

            if (null == compareArticle)
            {
                throw new ArgumentNullException("compareArticle");
            } // if

            // mlfb´s are equal
            if (baseArticle.Mlfb == compareArticle.Mlfb)
            {
                //MotorStarter has to be compared not element by element -> not same regardless of booleans
                if (IoS.Helper.SameMotorStarterModule(metaData.ProductService, baseArticle, compareArticle))
                {
                    return false;
                }
                // different if they have different terminal modules
                return IoS.Helper.SameTerminalModule(metaData.ProductService, metaData.SourceGraph, baseArticle,
                    compareArticle);
            }

            // different if electronic module are different.
            string moduleType;
            if (!IoS.Helper.SameElectronicModuleType(metaData.ProductService, baseArticle, compareArticle, out moduleType))
            {
                return false;
            }

            // if compare article is PowermodulePmeFpm, it is different
            if (metaData.ProductService.IsMemberOfArticleGroup(compareArticle.Mlfb, "PowermodulePmeFpm"))
            {
                return false;
            }
            // motor starters are not summarized
            if (moduleType == "MotorStarter")
            {
                return false;
            }

            // Analog inputs with different article numbers are never merged, so the AnalogInput
            // part of the hi-speed check further down never applies.
            if (moduleType == "AnalogInput")
            {
                return false;
            }

            // different if they have different failsafe types
            if (!IoS.Helper.SameFailSafeType(metaData.ProductService, baseArticle, compareArticle))
            {
                return false;
            }

            if (moduleType == "DigitalInput" || moduleType == "DigitalOutput")
            {
                // different if they have different input voltage up to values
                if (!IoS.Helper.SameVoltage(metaData.ProductService, baseArticle, compareArticle))
                {
                    return false;
                }
            }

            if (moduleType == "DigitalOutput")
            {
                // different if they have different maximum load current
                if (!IoS.Helper.SameDigitalOutputCurrent(metaData.ProductService, baseArticle, compareArticle))
                {
                    return false;
                }
            }

            // different if they have different hi feature type
            if (!IoS.Helper.SameHiFeatureType(metaData.ProductService, baseArticle, compareArticle))
            {
                return false;
            }

            if (moduleType == "AnalogInput" || moduleType == "AnalogOutput")
            {
                // different if they have different Hi Speedt
                if (!IoS.Helper.SameHiSpeed(metaData.ProductService, baseArticle, compareArticle))
                {
                    return false;
                }
            }

            // In the partially optimized mode, terminal modules are ignored, which lets modules
            // with different wiring be merged.
            if (withoutTmInvestigation)
            {
                return true;
            }

            // different if they have different terminal modules
            if (!IoS.Helper.SameTerminalModule(metaData.ProductService, metaData.SourceGraph, baseArticle, compareArticle))
            {
                return false;
            }

            return true; // else article are the same
        }

        /// <summary>
        /// Migrates the plugged articles.
        /// </summary>
        /// <param name="metaData">The meta data.</param>
        /// <param name="pluggedArticles">The plugged articles.</param>
        private static void MigratePluggedArticles(Et200StoSpMigrationMetaData metaData, IEnumerable<Module> pluggedArticles)
        {
            if (metaData == null)
            {
                return;
            }
            if (pluggedArticles == null)
            {
                return;
            } // if

            // The same option selects both the grouping mode and whether modules are merged in
            // SummarizeByCriteria. When it is false, the modules stay one per entry in load-group
            // order.
            bool withOutTmInvestigation = metaData.OptionGroups.GetBoolValue(Ids.MigrationOption_PartiallyOptimized_WithPartiallyOptimized);

            IList<IList<Article>> sourceArticles = new List<IList<Article>>();

            if (withOutTmInvestigation)
            {
                // GetPluggedSourceArticles returns a list here because pluggedArticles was already
                // checked for null.
                sourceArticles.Add(GetPluggedSourceArticles(metaData, pluggedArticles));
            }
            else
            {
                sourceArticles = GetPluggedSourceArticlesGroupByLoadGroups(metaData, pluggedArticles).ToList();
            }

            // An empty result means there is no interface module in the grouped mode, so no rack
            // is created.
            if (!sourceArticles.Any())
            {
                return;
            }

            // create rack for all articles equal as base rack
            Rack targetRack = Et200MigrationHelper.CreateRackAndSlots(metaData.TargetDeviceType, metaData.ProductService, metaData.MigratedGraph, metaData.TargetDevice);

            //foreach load group
            foreach (IList<Article> actualGroup in sourceArticles)
            {
                // filter articles before tempte st200 migration
                FilterMigratableArticles(metaData, actualGroup);

                // station modules which should optimized
                Dictionary<Article, IList<Article>> summarizedGroupedArticles = SummarizeByCriteria(metaData, actualGroup, withOutTmInvestigation, withOutTmInvestigation);

                // module summarize by multiplier
                IEnumerable<Tuple<Article, IList<string>, int>> summarizedArticles = SummarizeByMultiplier(metaData, summarizedGroupedArticles);

                // plug module on rack
                IEnumerable<Tuple<Article, Slot>> involvedSlots = PlugModulesToRack(metaData, targetRack, summarizedArticles);

                // create the power moduls and the connection
                if (withOutTmInvestigation)
                {
                    CreateBuBySelectionStructure(metaData, involvedSlots);
                }
                else
                {
                    CreateBuByLoadGroups(metaData, involvedSlots);
                }
            }
        }

        /// <summary>
        /// Migrates the sub unplugged articles.
        /// </summary>
        /// <param name="metaData">The meta data.</param>
        /// <param name="targetModule">The target module.</param>
        /// <param name="accessories">The accessories.</param>
        private static void MigrateSubUnpluggedArticles(Et200StoSpMigrationMetaData metaData, Module targetModule, IEnumerable<Accessory> accessories)
        {
            if (metaData == null)
            {
                return;
            } // if

            if (accessories == null)
            {
                return;
            } // if

            foreach (Accessory accessory in accessories)
            {
                List<string> newMlfbs = ArticleMigrationHelper.GetMigratedArticleMlfb(metaData.MigrationMappings, accessory, metaData.TargetDevice, metaData.Logger, metaData.MigrationInfoManager).ToList();

                if (!newMlfbs.Any())
                {
                    metaData.MigrationInfoManager.AddWarning(metaData.TargetDevice, "Migration.NotMigratedNoMapping", accessory);
                    continue;
                } // if

                foreach (Article newArticle in newMlfbs.Select(newMlfb => ArticleMigrationHelper.CreateNewArticle(metaData.ProductService, newMlfb)))
                {
                    // Mapped articles that are not accessories cannot hang under a module, so they
                    // are reported against the source device and skipped.
                    if (!(newArticle is Accessory))
                    {
                        metaData.MigrationInfoManager.AddWarning(metaData.SourceDevice, "Migration.NotMigratedUnpluggedArticle", accessory);
                        continue;
                    } // if - article is an accessory

                    ArticleHelper.AddAccessory(metaData.MigratedGraph, targetModule, newArticle as Accessory);
                } // foreach - new mlfb´s for source mlfb

            }
        }

        /// <summary>
        /// Migrates the unplugged articles.
        /// </summary>
        /// <param name="metaData">The meta data.</param>
        /// <param name="unpluggedArticles">The unplugged articles.</param>
        private static void MigrateUnpluggedArticles(Et200StoSpMigrationMetaData metaData, IEnumerable<Article> unpluggedArticles)
        {
            if (metaData == null)
            {
                return;
            } // if

            if (unpluggedArticles == null)
            {
                return;
            } // if

            Module lastModule = null;

            // start migration
            foreach (Article article in unpluggedArticles)
            {
                // get the target mlfb´s with its quantitiy
                List<string> newMlfbs = ArticleMigrationHelper.GetMigratedArticleMlfb(metaData.MigrationMappings, article, metaData.TargetDevice, metaData.Logger, metaData.MigrationInfoManager).ToList();

                if (!newMlfbs.Any())
                {
                    metaData.MigrationInfoManager.AddWarning(metaData.TargetDevice, "Migration.NotMigratedNoMapping", article);
                    continue;
                } // if

                // tasks for each mlfb
                foreach (string newMlfb in newMlfbs)
                {
                    Article newArticle = ArticleMigrationHelper.CreateNewArticle(metaData.ProductService, newMlfb);

                    // plug module directly in device
                    if (newArticle is Module)
                    {
                        // lastModule persists across source articles, so a mapped accessory
                        // attaches to the most recently created module, even if that module came
                        // from an earlier source article.
                        lastModule = newArticle as Module;
                        DeviceHelper.AddArticle(metaData.MigratedGraph, metaData.TargetDevice, newArticle);
                    }

                    if (newArticle is Accessory && null != lastModule)
                    {
                        ArticleHelper.AddAccessory(metaData.MigratedGraph, lastModule, newArticle as Accessory);
                    }

                    if (newArticle is Module)
                    {
                        // Accessories of the source article are migrated onto each module created
                        // from it.
                        MigrateSubUnpluggedArticles(metaData, newArticle as Module, ModuleHelper.GetAccessories(metaData.SourceGraph, article));
                    }
                }
            }
        }

        /// <summary>
        /// Plugs the modules to rack.
        /// </summary>
        /// <param name="metaData">The meta data.</param>
        /// <param name="targetRack">The target rack.</param>
        /// <param name="summarizedArticles">The summarized articles.</param>
        /// <returns></returns>
        private static IEnumerable<Tuple<Article, Slot>> PlugModulesToRack(Et200StoSpMigrationMetaData metaData, Rack targetRack, IEnumerable<Tuple<Article, IList<string>, int>> summarizedArticles)
        {
            List<Tuple<Article, Slot>> involvedSlots = new List<Tuple<Article, Slot>>();

            foreach (Tuple<Article, IList<string>, int> articles in summarizedArticles)
            {
                // Item3 is the multiplier. The whole list of mapped article numbers is plugged
                // that many times.
                for (int actualArticleMultiplierIndex = 0; actualArticleMultiplierIndex < articles.Item3; actualArticleMultiplierIndex++)
                {
                    // lastModule is reset for every copy, so accessories attach only to a module
                    // from the same copy.
                    Module lastModule = null;

                    // add articles to rack
                    foreach (string newMlfb in articles.Item2)
                    {
                        Article newArticle = ArticleMigrationHelper.CreateNewArticle(metaData.ProductService, newMlfb);

                        // if mlfb has no article
                        if (null == newArticle)
                        {
                            // for enhance traces, mlfb is not exchangable because he is relevant for other method to exclude modules
                            metaData.Logger.Info("Article could not be created during migration", newMlfb);
                            // The rest of this copy's article numbers are skipped. Any accessory
                            // after a failed module would otherwise attach to the wrong module.
                            break;
                        }

                        // log it!
                        metaData.MigrationInfoManager.AddLogging(newArticle, articles.Item1);

                        // tracing
                        metaData.Logger.Info(string.Format("Migrating article(s):  {0}", articles.Item1.Mlfb), new object());

                        // Migration info is added for the first mapped article of each copy. A
                        // repeated article number later in the list would also match this check.
                        if (newMlfb == articles.Item2.First())
                        {
                            // add migration information (without traces)
                            ArticleMigrationHelper.AddMigrationInfoForMigratedArticle(newArticle, articles.Item1, metaData.MigrationMappings, metaData.MigrationInfoManager);
                        }

                        // if new module is an accessory
                        if (newArticle is Accessory)
                        {
                            HandleMigratedAccessory(metaData, lastModule, newArticle);
                            continue;
                        }

                        // if migrated article is a module
                        if (newArticle is Module)
                        {
                            lastModule = newArticle as Module;
                            HandleMigratedModule(metaData, targetRack, newArticle, involvedSlots, articles);
                        }
                    }
                }
            }

            return involvedSlots;
        }

        /// <summary>
        /// Sets the property default values.
        /// </summary>
        /// <param name="metaData">The meta data.</param>
        /// <param name="article">The article.</param>
        /// <exception cref="System.Exception">article property filter is not set.</exception>
        private static void SetPropertyDefaultValues(Et200StoSpMigrationMetaData metaData, Article article)
        {
            //get matching properties
            IArticlePropertyFilter articlePropertyFilter = ArticlePropertyFilterFactory.GetArticlePropertyFilter(metaData.TargetDeviceType);

            if (articlePropertyFilter == null)
            {
                throw new Exception("article property filter is not set.");
            } // if

            PropertyGridKeyValueContainer result = articlePropertyFilter.GetFilteredPropertyItems(article, metaData.MigratedGraph, metaData.ProductService);

            // Only properties without a value get the default, so values taken over from the
            // source are kept.
            if (result.PropertyGridItems == null)
            {
                return; //nothing to do modules without properties
            } // if //nothing to do modules without properties

            foreach (PropertyGridItem propertyGridItem in result.PropertyGridItems)
            {
                if (null == article.GetProperty(propertyGridItem.SettingName))
                {
                    article.SetProperty(propertyGridItem.SettingName, propertyGridItem.DefaultValue, true);
                } // fill empty properties with default value
            }
        }

        /// <summary>
        /// Summarize the articles by ceratin criteria.
        /// </summary>
        /// <param name="metaData">The meta data.</param>
        /// <param name="articles">The articles.</param>
        /// <param name="withoutTmInvestigation">if set to <c>true</c> [without tm investigation].</param>
        /// <returns></returns>
        private static Dictionary<Article, IList<Article>> SummarizeByCriteria(Et200StoSpMigrationMetaData metaData, IEnumerable<Article> articles, bool withoutTmInvestigation, bool optimize)
        {
            // The dictionary is keyed by article reference. The key article is the one all later
            // candidates are compared against.
            Dictionary<Article, IList<Article>> result = new Dictionary<Article, IList<Article>>();

            if (articles == null)
            {
                return result;
            } // if

            foreach (Article actualArticle in articles)
            {
                // The first article always starts its own entry. Later articles join the first
                // entry that IsSameArticle reports equal, so insertion order decides the grouping.
                if (!result.Any())
                {
                    result.Add(actualArticle, new List<Article> { actualArticle });
                    continue;
                }

                bool added = false;

                //only optimize if no error exists (E.g an error exists if the analogwithtemp option is true)
                if (optimize)
                {
                    foreach (KeyValuePair<Article, IList<Article>> pair in result)
                    {
                        if (IsSameArticle(metaData, pair.Key, actualArticle, withoutTmInvestigation))
                        {
                            pair.Value.Add(actualArticle);
                            added = true;
                            break;
                        }
                    } // search no for same article entries
                }

                if (!added)
                {
                    result.Add(actualArticle, new List<Article> { actualArticle });
                }
            } // for each article

            return result;
        }

        /// <summary>
        /// Summarize the articles by multiplier.
        /// </summary>
        /// <param name="metaData">The meta data.</param>
        /// <param name="summarizedGroupedArticles">The summarized groupes articles.</param>
        /// <returns></returns>
        /// <exception cref="System.Exception">A ET 200S article has more than one number of signalcounts.</exception>
        private static IEnumerable<Tuple<Article, IList<string>, int>> SummarizeByMultiplier(Et200StoSpMigrationMetaData metaData, Dictionary<Article, IList<Article>> summarizedGroupedArticles)
        {
            List<Tuple<Article, IList<string>, int>> result = new List<Tuple<Article, IList<string>, int>>();

            foreach (KeyValuePair<Article, IList<Article>> pair in summarizedGroupedArticles)
            {
                if (pair.Value != null && pair.Value.Any())
                {
                    // calculate max signalcounts per articleGroup
                    Dictionary<Article, int> maxSignalcountsPerMlfb = new Dictionary<Article, int>();

                    // get max signalcount per mlfb
                    foreach (Article article in pair.Value)
                    {
                        List<int> signalCounts = IoS.Helper.GetSignalCounts(metaData.ProductService, article.Mlfb).ToList();

                        // Zero counts are ignored. Two or more positive signal counts on one
                        // article abort the whole migration.
                        if (signalCounts.Count(signalCount => signalCount > 0) > 1)
                        {
                            throw new Exception("A ET 200S article has more than one number of signalcounts.");
                        }

                        maxSignalcountsPerMlfb.Add(article, signalCounts.Max());
                    }

                    // order descending for get the mlfb with the max signalcounts
                    List<Article> orderdArticles = maxSignalcountsPerMlfb.OrderByDescending(item => item.Value).Select(item => item.Key).ToList();

                    // get new mlfb´s for source article
                    string[] newMlfbs = ArticleMigrationHelper.GetMigratedArticleMlfb(metaData.MigrationMappings, orderdArticles.First(), metaData.TargetDevice, metaData.Logger, metaData.MigrationInfoManager).ToArray();

                    // if new mlfb´s exist
                    // normally this case can not occur because the check happens in the method where you call results of this method
                    if (!newMlfbs.Any())
                    {
                        metaData.MigrationInfoManager.AddWarning(metaData.TargetDevice, "Migration.NotMigratedNoMapping", orderdArticles.First());
                        continue;
                    } // if

                    // Non-I/O modules are always plugged once. I/O modules are plugged as often as
                    // needed to cover all merged signals, but at least once.
                    int multiplier = 1;

                    // calculate multiplier for optimized iomodules
                    if (ArticleMigrationHelper.IsSomeKindOfIoModule(metaData.ProductService, newMlfbs))
                    {
                        int multip = ArticleMigrationHelper.CalculateRequiredIoModuleCount(orderdArticles, metaData.ProductService, newMlfbs, metaData.Logger, metaData.MigrationInfoManager);
                        multiplier = Math.Max(multiplier, multip);
                    } // if - multiplier for optimized io-modules

                    // add  module to list
                    result.Add(new Tuple<Article, IList<string>, int>(orderdArticles.First(), newMlfbs, multiplier));
                } // if mlfb group has mlfb´s
            } // for each mlfb group

            return result;
        }

        /// <summary>
        /// Do migration.
        /// </summary>
        /// <param name="optionGroupsFact">fact with all selected migration options.</param>
        /// <param name="targetDeviceType">target device type.</param>
        /// <param name="targetDeviceName">target device name.</param>
        /// <param name="productService">product service.</param>
        /// <param name="migrationInfoManager">The object to register the execution progress information.</param>
        /// <param name="logger">The logging system.</param>
        /// <param name="sourceDevice">The source device.</param>
        /// <param name="sourceGraph">The source graph.</param>
        /// <param name="migratedGraph">The migrated graph.</param>
        /// <param name="targetProject">The target project.</param>
        /// <param name="migrationMappings">The migration mappings.</param>
        /// <param name="currentCulture">The current culture.</param>
        public static void MigrateDevice(OptionGroupsFact optionGroupsFact,
                                         string targetDeviceType,
                                         string targetDeviceName,
                                         IProductService productService,
                                         InfoManager migrationInfoManager,
                                         ILogger logger,
                                         Device sourceDevice,
                                         ISolutionGraph sourceGraph,
                                         ISolutionGraph migratedGraph,
                                         Project targetProject,
                                         Dictionary<string, MigrationTargetInfo> migrationMappings,
                                         CultureInfo currentCulture,
                                         IProductApplicationService productApplicationService)
        {
            if (null == optionGroupsFact)
            {
                throw new ArgumentNullException("optionGroupsFact");
            } // if

            if (string.IsNullOrEmpty(targetDeviceType))
            {
                throw new ArgumentNullException("targetDeviceType");
            } // if

            // Only ET 200S to ET 200SP is supported. Both device types are checked before any
            // change is made to the migrated graph.
            if (targetDeviceType != "ET200_SP")
            {
                throw new Exception("target device is not from type of et200sp.");
            } // if

            if (string.IsNullOrEmpty(targetDeviceName))
            {
                throw new ArgumentNullException("targetDeviceName");
            } // if

            if (null == productService)
            {
                throw new ArgumentNullException("productService");
            } // if

            if (null == migrationInfoManager)
            {
                throw new ArgumentNullException("migrationInfoManager");
            } // if

            if (null == logger)
            {
                throw new ArgumentNullException("logger");
            } // if

            if (null == sourceDevice)
            {
                throw new ArgumentNullException("sourceDevice");
            } // if

            if (sourceDevice.DeviceTypeId != "ET200_S")
            {
                throw new Exception("source device is not from type of et200s.");
            } // if

            if (null == sourceGraph)
            {
                throw new ArgumentNullException("sourceGraph");
            } // if

            if (null == migratedGraph)
            {
                throw new ArgumentNullException("migratedGraph");
            } // if

            if (null == targetProject)
            {
                throw new ArgumentNullException("targetProject");
            } // if

            if (null == currentCulture)
            {
                throw new ArgumentNullException("currentCulture");
            } // if

            if (null == productApplicationService)
            {
                throw new ArgumentNullException("productApplicationService");
            } // if

            // migrationMappings is not checked here, so a null mapping table reaches the mapping
            // lookups unchanged.
            Et200StoSpMigrationMetaData internalMetaData = new Et200StoSpMigrationMetaData
            {
                CurrentCulture = currentCulture,
                Logger = logger,
                MigratedGraph = migratedGraph,
                MigrationInfoManager = migrationInfoManager,
                MigrationMappings = migrationMappings,
                OptionGroups = optionGroupsFact.OptionGroups,
                ProductService = productService,
                SourceDevice = sourceDevice,
                SourceGraph = sourceGraph,
                TargetDeviceName = targetDeviceName,
                TargetDeviceType = targetDeviceType,
                TargetProject = targetProject,
                ProductApplicationService = productApplicationService
            };

            InternalMigrate(internalMetaData);

        }

    }
}
