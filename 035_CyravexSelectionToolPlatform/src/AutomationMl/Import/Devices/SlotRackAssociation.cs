/*
 * Holds a slot position string together with a Rack; both can be reassigned after construction.
 */
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Import.Devices
{
    internal class SlotRackAssociation
    {
        public SlotRackAssociation(string slotPosition, Rack rack)
        {
            SlotPosition = slotPosition;
            Rack = rack;
        }

        public string SlotPosition { get; set; }
        public Rack Rack { get; set; }
    }
}
