/*
 * Finds the Selectivity page's options and the per-module options in the graph by name, so the
 * triggered actions can read and write them without walking the structure. Every name here must
 * match what SitopAccessoryConfiguratorFactory and SitopAccessoryModelInitializer create.
 * Otherwise the lookup lands on a different or missing option.
 */
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using System.Linq;

namespace Cyravex.Talnedor.Product.SitopAccessoryConfigurator.Core
{
    public static class StructureHelper
    {
        public static UserSelectionConfiguratorOptionalString GetAdviceOption(
            IGraph model
        )
        {
            return UserSelectionStructureHelper.GetStringOnPage(model, "Selectivity", "Advice");
        }

        public static UserSelectionConfiguratorOptionalInt
            GetCurrentDistributionCountOption(IGraph model)
        {
            return UserSelectionStructureHelper.GetIntOnPage(
                model,
                 "Selectivity",
                 "CurrentDistributionCount");
        }

        public static UserSelectionConfiguratorOptionalBool GetCurrentDistributionOption(
            IGraph model
        )
        {
            return UserSelectionStructureHelper.GetBoolOnPage(model, "Selectivity",
                 "CurrentDistribution");
        }

        /// <summary>
        /// Looks under the given list element rather than on a page, because each module element
        /// has its own ModuleCount.
        /// </summary>
        public static UserSelectionConfiguratorOptionalInt GetModuleCountOption(
            IGraph model,
            UserSelectionConfiguratorListElement element
        )
        {
            return UserSelectionStructureHelper.GetChildInt(
                model,
                element,
                "ModuleCount"
            );
        }

        public static UserSelectionConfiguratorOptionalString GetModuleMlfbOption(
            IGraph model,
            UserSelectionConfiguratorListElement element
        )
        {
            return UserSelectionStructureHelper.GetChildString(
                model,
                element,
                "ModuleMlfb"
            );
        }

        public static UserSelectionConfiguratorOptionalString GetMonitoringOption(
            IGraph model
        )
        {
            return UserSelectionStructureHelper.GetStringOnPage(model, "Selectivity", "Monitoring");
        }

        /// <summary>
        /// Sums the ModuleCount value of every element in the SelectivityModules list, and an empty
        /// list gives 0. Example: elements with counts 2 and 3 give 5.
        /// </summary>
        public static int GetSelectivityModulesCount(IGraph model)
        {
            UserSelectionConfiguratorList selectivityModules = GetSelectivityModulesListOption(model);

            return UserSelectionConfiguratorListHelper.GetOrderedChildren(model, selectivityModules).Sum(
                article => GetModuleCountOption(model, article).Value
            );
        }

        /// <summary>
        /// Shared by SetSelectivityModules, which resizes this list, and by
        /// GetSelectivityModulesCount above.
        /// </summary>
        public static UserSelectionConfiguratorList GetSelectivityModulesListOption(
            IGraph model
        )
        {
            return UserSelectionStructureHelper.GetListOnPage(
                model,
                 "Selectivity",
                 "SelectivityModules"
            );
        }
    }
}
