/*
 * Auto rule for reader accessories in the first or last slot of a rack. It enables or disables the
 * next two slots inward, depending on whether that slot holds a reader. The base class supplies
 * the slots through GetAffectedSlots and calls DoWorkOnSlot for each one. DoPostWorkStep then
 * writes the device subgraph back when any slot changed. ErrorOrChanged carries the change state
 * between these steps.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;

namespace Cyravex.SelectionTool.Business.Rules.Base
{
    public abstract class BaseRfidReaderSelectedAutoRule : BaseRfidReaderInExtensionRackSelectedRule
    {
        protected BaseRfidReaderSelectedAutoRule()
        {
            RuleType = "Auto";
        }

        protected override void DoWorkOnSlot(ISolutionGraph solutionGraph, Device device, Rack rack,
            IOrderedEnumerable<Slot> slots, Slot affectedSlot)
        {
            var accessory = GetAccessoryInSlot(solutionGraph, affectedSlot);
            // An empty slot or a non-reader accessory re-enables the neighbours. A reader disables
            // and hides them.
            var isEnabled = accessory == null ||
                            !ProductService.IsMemberOfArticleGroup(accessory.Mlfb, ArticleProperties.Values.ArticleGroup.Reader);

            // The last slot works toward lower positions and every other affected slot toward
            // higher ones, so the walk always heads into the rack.
            if (slots.Last().SlotPositionInRack == affectedSlot.SlotPositionInRack)
            {
                DisableSlotsDownwards(affectedSlot, slots, isEnabled);
            }
            else
            {
                DisableSlotsUpwards(affectedSlot, slots, isEnabled);
            }
        }

        protected override void DoPostWorkStep(ISolutionGraph deviceGraph, Device device)
        {
            // Unchanged devices skip the subgraph replacement.
            if (!ErrorOrChanged)
            {
                return;
            }

            RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, SolutionGraph, FactLocator);
            // Reset so the next device starts without the previous device's change flag.
            ErrorOrChanged = false;
        }

        private void DisableSlotsDownwards(Slot affectedSlot, IOrderedEnumerable<Slot> slots, bool isEnabled)
        {
            DisableSlots(slots, affectedSlot, -1, isEnabled);
        }

        private void DisableSlotsUpwards(Slot affectedSlot, IOrderedEnumerable<Slot> slots, bool isEnabled)
        {
            DisableSlots(slots, affectedSlot, 1, isEnabled);
        }

        /// <summary>
        /// Visits exactly two slots, starting one step away from the given slot. Its position is
        /// used directly as the index into the ordered slots. Example: position 0 with step 1
        /// visits indices 1 and 2, and position 7 with step -1 visits 6 and 5.
        /// </summary>
        private void DisableSlots(IOrderedEnumerable<Slot> slots, Slot slot, int stepSize, bool isEnabled)
        {
            var i = 0;
            var j = slot.SlotPositionInRack + stepSize;
            while (i < 2)
            {
                var currentSlot = slots.ElementAt(j);
                // Slots already in the wanted state are counted but left untouched, so
                // ErrorOrChanged only becomes true on a real change.
                if (currentSlot.IsEnabled == isEnabled)
                {
                    i++;
                    j += stepSize;
                    continue;
                }

                currentSlot.IsEnabled = isEnabled;
                currentSlot.Visible = isEnabled;
                ErrorOrChanged = true;
                i++;
                j += stepSize;
            }
        }

        protected override IEnumerable<Slot> GetAffectedSlots(IOrderedEnumerable<Slot> slots)
        {
            // Only the two end slots of the ordered sequence are returned, which matches the two
            // directions in DoWorkOnSlot.
            yield return slots.First();
            yield return slots.Last();
        }
    }
}
