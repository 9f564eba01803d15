/*
 * Rebuilds the SelectivityModules list whenever Monitoring changes. The monitoring choice picks
 * one or two article groups. Members of those groups are kept only if their Siplus membership
 * matches that of the current device's power supply. The result is narrowed by output current when
 * the supply's current is low. The list is then resized to the article count, and SitopHelper
 * writes one article number into each element in order, keeping the counts of positions whose
 * article stays the same.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.Talnedor.Product.SitopAccessoryConfigurator.Core.TriggeredActions
{
    internal class SetSelectivityModules : SitopTriggeredAction
    {
        private readonly IModelInitializer _modelInitializer;
        private readonly ServiceWrapper _serviceWrapper;

        public SetSelectivityModules(
            ServiceWrapper serviceWrapper,
            IModelInitializer modelInitializer
        )
        {
            _serviceWrapper = serviceWrapper;
            _modelInitializer = modelInitializer;
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "Monitoring";
            }
        }

        public override void Execute(
            IGraph model,
            IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions
        )
        {
            UserSelectionConfiguratorOptionalString monitoringOption = StructureHelper.GetMonitoringOption(model);
            UserSelectionConfiguratorList selectivityModulesList = StructureHelper.GetSelectivityModulesListOption(model);

            IEnumerable<string> allowedArticleGroups = GetArticleGroups(monitoringOption);

            // Throws if the current device or the group service is null, or if the device has no
            // power supply article.
            bool shouldBeSiplus = IsSiplusPowerSupply(
                _serviceWrapper.CurrentDevice,
                _serviceWrapper.GlobalSolutionGraph,
                _serviceWrapper.GroupService
            );

            var selectivityModules = GetSelectivityModules(allowedArticleGroups, shouldBeSiplus, _serviceWrapper.GroupService).ToList();

            // Resizing comes before reading the children, so the ordered child list is as long as
            // UpdateModules requires.
            UserSelectionConfiguratorListHelper.UpdateCount(
                model,
                selectivityModulesList,
                selectivityModules.Count,
                _modelInitializer
            );

            var articles =
                UserSelectionConfiguratorListHelper.GetOrderedChildren(model, selectivityModulesList).ToList();

            SitopHelper.UpdateModules(model, selectivityModules, articles);
        }

        /// <summary>
        /// Takes the first article directly in the current device, from the global solution graph,
        /// as the supply. If that article is missing, has no article number, has no OutputCurrent,
        /// or has an OutputCurrent of 5 or more, the input list is returned unchanged.
        /// </summary>
        private List<string> FilterByOutputCurrent(List<string> articleNumbers)
        {
            var returnList = new List<string>();

            var globalSolutionGraphArticle = DeviceHelper.GetArticlesDirectlyInDevice<Article>(
                _serviceWrapper.GlobalSolutionGraph,
                _serviceWrapper.CurrentDevice,
                true
            ).FirstOrDefault();
            if (string.IsNullOrEmpty(globalSolutionGraphArticle?.Mlfb))
            {
                return articleNumbers;
            }

            double? supplyOutputCurrent =
                _serviceWrapper.ProductService.GetArticlePropertyValue(globalSolutionGraphArticle.Mlfb, "OutputCurrent")
                    ?.AsDouble();
            if (supplyOutputCurrent == null || supplyOutputCurrent >= 5)
            {
                return articleNumbers;
            }
            // Otherwise only articles with an OutputCurrent of at most 3 are kept. An article with
            // no OutputCurrent is dropped, because a lifted <= with null is false. Example: with
            // the supply at 4, modules at 3 and 3.5 leave only the first.
            articleNumbers.ForEach(art =>
            {
                double? articleOutputCurrent = _serviceWrapper.ProductService.GetArticlePropertyValue(art, "OutputCurrent")?.AsDouble();
                if (articleOutputCurrent <= 3)
                {
                    returnList.Add(art);
                }
            });
            return returnList;
        }

        /// <summary>
        /// Any other Monitoring value, including no value, throws ArgumentOutOfRangeException.
        /// </summary>
        private static IEnumerable<string> GetArticleGroups(UserSelectionConfiguratorOptionalString monitoringOption)
        {
            if (monitoringOption.ValueIsEqualTo("SitopAccessoryConfigurator.Selectivity.SingleChannel"))
            {
                return Enumerable.Repeat("SelectivityModule_SingleChannel", 1);
            }
             
            if (monitoringOption.ValueIsEqualTo("SitopAccessoryConfigurator.Selectivity.SumChannel"))
            {
                return Enumerable.Repeat("SelectivityModule_SumChannel", 1);
            }

            if (monitoringOption.ValueIsEqualTo("SitopAccessoryConfigurator.Selectivity.MixChannel"))
            {
                // MixChannel allows both groups; an article that is a member of both is listed
                // once for each group.
                return new []{"SelectivityModule_SingleChannel", "SelectivityModule_SumChannel"};
            }

            throw new ArgumentOutOfRangeException(
                "Value",
                monitoringOption.Value,
                $"Invalid value of monitoring option (VALUE: {monitoringOption.Value})"
            );
        }

        private IEnumerable<string> GetSelectivityModules(
            IEnumerable<string> articleGroups,
            bool shouldBeSiplus,
            IGroupService groupService
        )
        {
            IList<string> allowedGroups = articleGroups as IList<string> ?? articleGroups.ToList();
            // An empty group list is rejected before any group service call.
            if (!allowedGroups.Any())
            {
                throw new ArgumentNullException("articleGroups");
            }
            if (null == groupService)
            {
                throw new ArgumentNullException("groupService");
            }

            // Group members are concatenated in the order of allowedGroups, and that order becomes
            // the element order in the list.
            IEnumerable<string> allArticlesInGroup = allowedGroups.SelectMany(groupService.GetGroupMembers);

            var satisfyingArticles = new List<string>();
            foreach (string article in allArticlesInGroup)
            {
                bool articleIsSiplus = groupService.IsMemberOfGroup(article, "Siplus");
                // Keeps SIPLUS modules for a SIPLUS supply and non-SIPLUS modules otherwise.
                bool conditionSatisfied = articleIsSiplus == shouldBeSiplus;
                if (conditionSatisfied)
                {
                    satisfyingArticles.Add(article);
                }
            }

            satisfyingArticles = FilterByOutputCurrent(satisfyingArticles);
            return satisfyingArticles;
        }
    }
}
