/*
 * Contract that adjusts slot properties for the article with the given Mlfb. It returns nothing,
 * so any effect is on the objects passed in.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.SelectionTool.Business.Filters.SlotPropertiesFilters
    {
    public interface ISlotPropertiesFilters
        {
        void FilterSlotPropierties(Slot slot, string mlfb, ISolutionGraph graph, IProductService productService);

        }
    }
