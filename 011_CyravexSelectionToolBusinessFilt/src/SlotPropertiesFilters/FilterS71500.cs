/*
 * Slot-properties filter for the S7_1500 device type. Its public entry point returns as soon as
 * the slot, article number or graph is null. A private helper sets the visibility of slot "0":
 * when that slot holds no module, it is visible only if the article belongs to the "PowerSupply"
 * article group.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.SelectionTool.Business.Filters.SlotPropertiesFilters
{
    public class FilterS71500 : ISlotPropertiesFilters
    {
        public void FilterSlotPropierties(Slot slot, string mlfb, ISolutionGraph graph, IProductService productService)
        {
            if(slot == null || mlfb == null || graph == null)
                return;
        }

        private void FilterSlotPropiertiesByPowerSupplyArticles(Slot slot, IArticle article, ISolutionGraph graph, IProductService productService)
        {
            if(slot == null || article == null || graph == null || productService == null)
                return;

            const string powerSupplyArticleGroupName = "PowerSupply";
            const string slotName = "0";
            if(slotName != slot.Name)
                return;
            if(SlotHelper.HasModule(graph, slot))
                return;
            IEnumerable<string> articleGroupNames = productService.GetArticleGroupNames(article.Mlfb);
            // Visible is changed while NotificationEnabled is false, and notifications are
            // switched back on afterwards.
            slot.NotificationEnabled = false;
            slot.Visible = articleGroupNames.Contains(powerSupplyArticleGroupName);
            slot.NotificationEnabled = true;
        }
    }
}
