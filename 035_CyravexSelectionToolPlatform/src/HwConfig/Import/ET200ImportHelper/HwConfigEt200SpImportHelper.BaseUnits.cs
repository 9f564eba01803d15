using System.Collections.Generic;
using System.Globalization;
using Cyravex.Business.SelectionTool.Migration.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.SelectionTool.Platform.HwConfig.Import.ET200ImportHelper
{
    public static partial class HwConfigEt200SpImportHelper
    {
        /// <summary>
        /// The base unit for an imported module, chosen by the same rules as a migrated module. The
        /// first module right of the interface module opens the first potential group, so it gets a
        /// base unit with infeed; every later one gets one without.
        /// </summary>
        private static string GetBaseUnit(Device currentDevice, Module currentModule, Slot currentSlot, List<string> articleGroups,
            IKeyValueContainer<string, object> importPropertyDataList, IProductService productService, ISolutionGraph solutionGraph,
            CultureInfo currentCulture)
        {
            bool withInfeed = IsFirstModuleOfRack(currentSlot, productService, solutionGraph);
            return ArticleMigrationHelper.GetBaseUnit(currentDevice, currentModule, currentSlot, articleGroups, productService, solutionGraph,
                currentCulture, withInfeed);
        }

        private static bool IsFirstModuleOfRack(Slot currentSlot, IProductService productService, ISolutionGraph solutionGraph)
        {
            Slot predecessor = solutionGraph.GetPredecessorSlot(currentSlot, false);
            while (predecessor != null)
            {
                Module module = SlotHelper.GetModule(solutionGraph, predecessor);
                if (module != null && !productService.IsMemberOfArticleGroup(module.Mlfb, ArticleGroups.Interfacemodule))
                {
                    return false;
                }

                predecessor = solutionGraph.GetPredecessorSlot(predecessor, false);
            }

            return true;
        }
    }
}
