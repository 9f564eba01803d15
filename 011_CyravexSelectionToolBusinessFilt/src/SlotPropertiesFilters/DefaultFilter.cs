/*
 * Slot-properties filter for device types without their own rules: it leaves every slot unchanged.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.SelectionTool.Business.Filters.SlotPropertiesFilters
{
    public class DefaultFilter : ISlotPropertiesFilters
    {
        public void FilterSlotPropierties(Slot slot, string mlfb, ISolutionGraph graph, IProductService productService)
        {
        }
    }
}
