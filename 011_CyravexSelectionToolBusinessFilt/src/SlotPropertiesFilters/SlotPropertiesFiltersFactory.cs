/*
 * Chooses the slot-properties filter by device type id. "S7_1500" gets FilterS71500, and any other
 * id, null included, gets DefaultFilter.
 */
namespace Cyravex.SelectionTool.Business.Filters.SlotPropertiesFilters
{
    public class SlotPropertiesFiltersFactory
    {
        public static ISlotPropertiesFilters GetSlotPropertiesFilter(string deviceTypeId)
        {
            const string s7Id = "S7_1500";
            if(s7Id == deviceTypeId)
                return new FilterS71500();
            return new DefaultFilter();
        }
    }
}
