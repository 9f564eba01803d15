/*
 * Upgrades older saved solution graphs. MustRepairSolutionGraph scans the power-supply devices and
 * returns a deferred action, or null when nothing needs repair. When run, that action installs a
 * new article container under a lock. For each device it moves redundancy modules out when the
 * device lacks auto-redundancy, then turns the selectivity module articles into Selectivity user
 * selections on the device: current distribution, monitoring mode, and a module list with counts.
 * Selectivity articles that match no candidate module are moved into the container as well.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Model;
using System;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Reflection;
using Cyravex.ServiceLocation;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Talnedor.Product.SitopAccessoryConfigurator.Core;
using PowerSupplyHelper = Cyravex.Business.SelectionTool.Specific.PowerSupplies.Helper;

namespace Cyravex.Talnedor.Product.SitopAccessoryConfigurator.Helper
{
    public static class SitopAccessoryRepairer
    {
        /// <summary>
        /// Resolved once when the type initializes, so a service locator must be configured before
        /// this class is first used.
        /// </summary>
        private static readonly IGroupService GroupService = ServiceLocator.Current.GetInstance<IGroupService>();
        private static readonly IProductService ProductService = ServiceLocator.Current.GetInstance<IProductService>();
        /// <summary>
        /// Created once per MustRepairSolutionGraph call and set, under RepairLock, just before
        /// that call's deferred repair actions run.
        /// </summary>
        private static ArticleContainer _articleContainer;
        /// <summary>
        /// Guards _articleContainer so that two deferred repair actions cannot interleave and move
        /// articles into each other's container.
        /// </summary>
        private static readonly object RepairLock = new object();

        /// <summary>
        /// Appends each key with a null value to the given pairs, formats the whole list and stores
        /// it as the device's "UserSelections" property. A null or empty list leaves the device
        /// untouched, even when keys are supplied.
        /// </summary>
        private static void AddUserSelections(Device device, List<KeyValuePair<string, string>> userSelectionsPairs, IEnumerable<string> keys)
        {
            var kvp = userSelectionsPairs ?? new List<KeyValuePair<string, string>>();

            if (!kvp.Any())
            {
                return;
            }

            foreach (var key in keys)
            {
                kvp.Add(new KeyValuePair<string, string>(key, null));
            }

            var assignedUserSelections = UserSelectionPersistenceHelper.GetFormattedUserSelections(kvp);

            device.SetProperty("UserSelections", assignedUserSelections);
        }

        /// <summary>
        /// For example, "Monitoring" becomes "SitopAccessoryConfigurator.Selectivity.Monitoring".
        /// </summary>
        private static string BuildSelectivityKey(string key)
        {
            return $"{Constants.ConfiguratorPrefix}.Selectivity.{key}";
        }

        /// <summary>
        /// Maps a monitoring value to the article groups whose members are offered. Single and sum
        /// each give one group, and mix gives both. Any other value, including null, throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private static IEnumerable<string> GetArticleGroups(string monitoringOptionValue)
        {
            if (monitoringOptionValue == "SitopAccessoryConfigurator.Selectivity.SingleChannel")
            {
                return Enumerable.Repeat("SelectivityModule_SingleChannel", 1);
            }

            if (monitoringOptionValue == "SitopAccessoryConfigurator.Selectivity.SumChannel")
            {
                return Enumerable.Repeat("SelectivityModule_SumChannel", 1);
            }

            if (monitoringOptionValue == "SitopAccessoryConfigurator.Selectivity.MixChannel")
            {
                return new[] { "SelectivityModule_SingleChannel", "SelectivityModule_SumChannel" };
            }

            throw new ArgumentOutOfRangeException(nameof(monitoringOptionValue), monitoringOptionValue, $"Invalied value of monitoring option (VALUE: {monitoringOptionValue})");
        }

        /// <summary>
        /// Derives the monitoring mode from the found modules. Both kinds present gives MixChannel
        /// and only sum channel gives SumChannel. Otherwise the result is SingleChannel, which also
        /// covers the case where neither kind is present.
        /// </summary>
        private static string GetMonitoringValue(List<Article> selectivityModules)
        {
            var hasSingleChannel = selectivityModules.Any(IsSingleChannelModule);
            var hasSumChannel = selectivityModules.Any(IsSumChannelModule);

            var monitoringValue = "SitopAccessoryConfigurator.Selectivity.SingleChannel";

            if (hasSumChannel && hasSingleChannel)
            {
                monitoringValue = "SitopAccessoryConfigurator.Selectivity.MixChannel";
            }
            else if (hasSumChannel)
            {
                monitoringValue = "SitopAccessoryConfigurator.Selectivity.SumChannel";
            }

            return monitoringValue;
        }

        /// <summary>
        /// Collects the members of every given group and keeps those whose Siplus group membership
        /// matches shouldBeSiplus. A Siplus power supply therefore gets only Siplus modules, and
        /// any other supply only non-Siplus ones. An empty group list throws.
        /// </summary>
        private static IEnumerable<string> GetSelectivityModules(List<string> articleGroups, bool shouldBeSiplus, IGroupService groupService)
        {
            if (!articleGroups.Any())
            {
                throw new ArgumentNullException(nameof(articleGroups));
            }

            if (groupService == null)
            {
                throw new ArgumentNullException(nameof(groupService));
            }

            var modules = articleGroups.SelectMany(groupService.GetGroupMembers);

            var filteredModules = new List<string>();

            foreach (var module in modules)
            {
                if (shouldBeSiplus)
                {
                    if (groupService.IsMemberOfGroup(module, "Siplus"))
                    {
                        filteredModules.Add(module);
                    }
                }
                else
                {
                    if (!groupService.IsMemberOfGroup(module, "Siplus"))
                    {
                        filteredModules.Add(module);
                    }
                }

            }

            return filteredModules;
        }

        /// <summary>
        /// Emits two pairs per candidate module. For the first module these are
        /// "...Selectivity.SelectivityModules.0.ModuleMlfb" with its order number, and
        /// ".0.ModuleCount" with the matching article's proposed quantity, or "0" when no found
        /// article has that order number.
        /// </summary>
        private static IEnumerable<KeyValuePair<string, string>> GetSelectivityModuleValues(ISolutionGraph graph, Device device, List<Article> selectivityModules, string monitoringValue)
        {
            var returnList = new List<KeyValuePair<string, string>>();

            var articleGroups = GetArticleGroups(monitoringValue).ToList();
            var siplusPowerSupply = IsSiplusPowerSupply(device, graph, GroupService);

            var filteredModulesMlfb = GetSelectivityModules(articleGroups, siplusPowerSupply, GroupService).ToList();

            var keyBase = BuildSelectivityKey("SelectivityModules");

            var index = 0;
            filteredModulesMlfb.ForEach(module =>
            {
                returnList.Add(new KeyValuePair<string, string>($"{keyBase}.{index}.ModuleMlfb", module));
                var articleProposedOrderQuantity = selectivityModules.FirstOrDefault(mod => mod.Mlfb == module)?.ProposedOrderQuantity;
                returnList.Add(new KeyValuePair<string, string>($"{keyBase}.{index}.ModuleCount", articleProposedOrderQuantity?.ToString() ?? "0"));
                index++;
                // Removes the matched article from the caller's list, and List.Remove with no
                // match just returns false. The articles left afterwards are those not covered by
                // any candidate, which RepairSitopAccessories then moves to the container.
                selectivityModules.Remove(selectivityModules.FirstOrDefault(article => article.Mlfb == module));
            });

            return returnList;
        }

        private static bool IsRedundancyModule(Article article)
        {
            if (null == article)
            {
                throw new ArgumentNullException(nameof(article));
            }

            // A missing property counts as not a redundancy module.
            return ProductService.GetArticlePropertyValue(article.Mlfb, "SitopRedundanceModule")?.AsBool() ?? false;
        }

        private static bool IsSelectivityModule(Article article)
        {
            if (null == article)
            {
                throw new ArgumentNullException(nameof(article));
            }

            return GroupService.IsMemberOfGroup(article.Mlfb, "SelectivityModule");
        }

        private static bool IsSingleChannelModule(Article article)
        {
            if (null == article)
            {
                throw new ArgumentNullException(nameof(article));
            }

            return GroupService.IsMemberOfGroup(article.Mlfb, "SelectivityModule_SingleChannel");
        }

        /// <summary>
        /// Reads the device's power supply article from the graph and throws when none is found, so
        /// every repaired device must have one.
        /// </summary>
        private static bool IsSiplusPowerSupply(Device device, ISolutionGraph solutionGraph, IGroupService groupService)
        {
            if (null == device)
            {
                throw new ArgumentNullException(nameof(device));
            }

            if (groupService == null)
            {
                throw new ArgumentNullException(nameof(groupService));
            }

            var powerSupply = Dc24VoltNetworkHelper.GetPowerSupplyArticle(device, solutionGraph);

            if (null == powerSupply)
            {
                throw new Exception("no power supply module available.");
            }

            return groupService.IsMemberOfGroup(powerSupply.Mlfb, "Siplus");
        }

        private static bool IsSumChannelModule(Article article)
        {
            if (null == article)
            {
                throw new ArgumentNullException(nameof(article));
            }

            return GroupService.IsMemberOfGroup(article.Mlfb, "SelectivityModule_SumChannel");
        }

        /// <summary>
        /// Detaches the articles from the graph, places them in the container set by the current
        /// repair action, and flags the source device with "ArticleMovedByRepairer".
        /// _articleContainer must already be set, which only the action returned by
        /// MustRepairSolutionGraph does.
        /// </summary>
        private static void MoveArticlesToContainer(ISolutionGraph graph, Device sourceDevice, List<Article> articles)
        {
            if (graph == null)
            {
                throw new ArgumentNullException(nameof(graph));
            }

            if (articles == null)
            {
                throw new ArgumentNullException(nameof(articles));
            }

            SolutionGraphHelper.Remove(graph, articles);

            ArticleContainerHelper.AddArticles(graph, _articleContainer, articles.ToArray());

            sourceDevice.SetProperty("ArticleMovedByRepairer", true);
        }

        public static Action MustRepairSolutionGraph(ISolutionGraph graph, string fileVersion)
        {
            if (graph == null)
            {
                throw new ArgumentNullException(nameof(graph));
            }

            if (string.IsNullOrEmpty(fileVersion))
            {
                throw new ArgumentNullException(nameof(fileVersion));
            }

            // The repair is built only when CompareVersions of the fixed threshold against the
            // file version returns 1; any other result means no repair.
            if (AssemblyHelper.CompareVersions("2017.2.9.0", fileVersion) != 1)
            {
                return null;
            }

            var repairActions = new List<Action>();
            // Keeps only devices whose product type is one of the power supply device types.
            var powerSupplys = graph.GetIdentifiables<Device>()
                .Where(powerSupply => DeviceTypes.PowerSupplies.GetAll().Any(type => type == powerSupply.ProductType))
                .ToList();

            // One container is created per call and shared by all of this call's device repairs.
            var articleContainer = SolutionFactory.CreateArticleContainer("SingleArticles");

            foreach (var device in powerSupplys)
            {
                var accessories = DeviceHelper.GetArticles<Article>(graph, device, false).ToList();

                if (!accessories.Any()) continue;

                // The work is deferred: the closure captures this device and the accessory list
                // read now, and runs only when the returned action is invoked.
                repairActions.Add(() => RepairSitopAccessories(graph, device, accessories));
            }

            if (!repairActions.Any()) return null;

            return () =>
            {
                lock (RepairLock)
                {
                    // Set before the actions run, because MoveArticlesToContainer reads the static
                    // field rather than taking the container as a parameter.
                    _articleContainer = articleContainer;
                    repairActions.ForEach(action => action());
                }
            };
        }

        private static void RepairSitopAccessories(ISolutionGraph graph, Device device, List<Article> accessories)
        {
            if (graph == null)
            {
                throw new ArgumentNullException(nameof(graph));
            }
            
            // Redundancy modules are moved out only when the device does not carry the
            // auto-redundancy property.
            var redundancyModules = accessories.Where(IsRedundancyModule).ToList();
            var hasAutoRedundanceModuleProperty = Dc24VoltNetworkHelper.GetHasAutoRedundancyProperty(device);

            if (!hasAutoRedundanceModuleProperty &&  redundancyModules.Any())
            {
                MoveArticlesToContainer(graph, device, redundancyModules);
            }

            var selectivityModules = accessories.Where(IsSelectivityModule).ToList();

            if (!selectivityModules.Any()) return;

            // Mutates selectivityModules by removing each article matched to a candidate module,
            // so the check below sees only the leftovers.
            SetSelectivityUserSelection(graph, device, selectivityModules);

            if (selectivityModules.Any())
            {
                MoveArticlesToContainer(graph, device, selectivityModules);
            }
        }

        private static void SetSelectivityUserSelection(ISolutionGraph graph, Device device, List<Article> selectivityModules)
        {
            // Current distribution is switched on with a fixed count of 99. The same count is
            // written to the device and used for the required module count below.
            var preselectedValues = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>(BuildSelectivityKey("CurrentDistribution"), bool.TrueString),
                new KeyValuePair<string, string>(BuildSelectivityKey("CurrentDistributionCount"), 99.ToString())
            };

            var monitoringValue = GetMonitoringValue(selectivityModules);
            var selectivityModuleValues = GetSelectivityModuleValues(graph, device, selectivityModules, monitoringValue).ToList();

            preselectedValues.Add(new KeyValuePair<string, string>(BuildSelectivityKey("Monitoring"), monitoringValue));
            // There are two pairs per module, so 6 pairs give a module count of "3".
            preselectedValues.Add(new KeyValuePair<string, string>(BuildSelectivityKey("SelectivityModules"), (selectivityModuleValues.Count / 2).ToString()));

            preselectedValues.AddRange(selectivityModuleValues);

            // No extra keys are passed here, so only the preselected pairs are stored.
            AddUserSelections(device, preselectedValues, new List<string>());
            

            int requiredModuleslCount = PowerSupplyHelper.CalculateRequiredSelectivityModuleCount(99);

            device.SetProperty("CurrentDistributionCount", 99);
            device.SetProperty("SelectivityRequiredCount", requiredModuleslCount);
        }
    }
}
