using System.Collections.Generic;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Printing.ValueObjects
{
    /// <summary>
    /// Summarizes the printing content of a slot list generation including all slots.
    /// </summary>
    public class SlotListPrintObject
    {
        public string IdentifiableText { get; set; }
        /// <summary>
        /// Starts as an empty list, so a print object with no slots added prints no slot rows
        /// instead of failing on null.
        /// </summary>
        public IList<SlotObject> SlotsData { get; set; } = new List<SlotObject>();
        public string SlotHeader { get; set; }
        public string RackHeader { get; set; }
        public string ArticleNumberHeader { get; set; }
        public string ArticleTextHeader { get; set; }
    }

    /// <summary>
    /// Summarizes the information of a single slot to be used for slot list generation.
    /// </summary>
    public class SlotObject
    {
        /// <summary>
        /// Rack and slot are kept as display text, so the print output does not format or sort them
        /// numerically.
        /// </summary>
        public SlotObject(string articleNumber, string description, string rack, string slot)
        {
            ArticleNumber = articleNumber;
            Description = description;
            Rack = rack;
            Slot = slot;
        }

        public string ArticleNumber { get; set; }
        public string Description { get; set; }
        public string Rack { get; set; }
        public string Slot { get; set; }
    }
}
