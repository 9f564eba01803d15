/*
 * Writes a list of article numbers into the SelectivityModules elements position by position,
 * keeping a module's count when its article is unchanged.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.Talnedor.Product.SitopAccessoryConfigurator.Core
{
    public static class SitopHelper
    {
        /// <summary>
        /// modulesItems must have at least mlfbs.Count entries because index i is read from both;
        /// SetSelectivityModules resizes the list first. Elements past mlfbs.Count are not touched.
        /// </summary>
        public static void UpdateModules(IGraph model,
            IReadOnlyList<string> mlfbs,
            IReadOnlyList<UserSelectionConfiguratorListElement> modulesItems)
        {
            for (var i = 0; i < mlfbs.Count; i++)
            {
                UserSelectionConfiguratorListElement article = modulesItems[i];
                var mlfb = mlfbs[i];

                UserSelectionConfiguratorOptionalString moduleMlfb =
                    StructureHelper.GetModuleMlfbOption(model, article);
                // Example: element 0 holds "A" with count 2. If mlfbs[0] is "A", the count stays
                // 2; if it is "B", the element becomes "B" with count 0. An unchanged element with
                // no count gets 0.
                if (moduleMlfb.ValueIsEqualTo(mlfb))
                {
                    UserSelectionConfiguratorOptionalInt moduleCount = StructureHelper.GetModuleCountOption(model, article);
                    if (!moduleCount.HasValue) moduleCount.Value = 0;
                }
                else
                {
                    moduleMlfb.Value = mlfb;
                    StructureHelper.GetModuleCountOption(model, article).Value = 0;
                }
            }
        }
    }
}
