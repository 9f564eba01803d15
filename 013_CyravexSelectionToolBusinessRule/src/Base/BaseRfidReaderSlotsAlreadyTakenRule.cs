/*
 * Error rule that, for a reader in a rack's first or last slot, walks inward from it and reports
 * the first occupied slot found before two empty slots have been passed.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.Base
{
  public abstract class BaseRfidReaderSlotsAlreadyTakenRule : BaseRfidReaderInExtensionRackSelectedRule
  {
    protected BaseRfidReaderSlotsAlreadyTakenRule()
    {
      RuleType = "Error";
    }

    protected override void DoPostWorkStep(ISolutionGraph deviceGraph, Device device)
    {
    }
    protected override IEnumerable<Slot> GetAffectedSlots(IOrderedEnumerable<Slot> slots)
    {
      yield return slots.First();
      yield return slots.Last();
    }

    protected override void DoWorkOnSlot(ISolutionGraph solutionGraph, Device device, Rack rack, IOrderedEnumerable<Slot> slots, Slot affectedSlot)
    {
      // The last slot walks downward and the first walks upward; in a one-slot rack the slot
      // counts as last.
      if (slots.Last().SlotPositionInRack == affectedSlot.SlotPositionInRack)
      {
        CheckSlotsDownwards(solutionGraph, slots, affectedSlot);
      }
      else
      {
        CheckSlotsUpwards(solutionGraph, slots, affectedSlot);
      }
    }

    private void CheckSlotsDownwards(ISolutionGraph solutionGraph, IOrderedEnumerable<Slot> slots, Slot slot)
    {
      CheckSlots(solutionGraph, slots, slot, -1);
    }

    private void CheckSlotsUpwards(ISolutionGraph solutionGraph, IOrderedEnumerable<Slot> slots, Slot slot)
    {
      CheckSlots(solutionGraph, slots, slot, 1);
    }

    private void CheckSlots(ISolutionGraph solutionGraph, IOrderedEnumerable<Slot> slots, Slot slot, int stepSize)
    {
      // Counts empty slots passed; the loop runs while it is 0 or 1, so at most two empty slots
      // are checked. Example: reader at 0, slot 1 empty and slot 2 occupied gives a violation on
      // slot 2; slots 1 and 2 both empty give none.
      var readerInSlotsFound = 0;
      var accessory = GetAccessoryInSlot(solutionGraph, slot);
      if (null == accessory || !ProductService.IsMemberOfArticleGroup(accessory.Mlfb, "Reader"))
      {
        return;
      }
      var current = slot.SlotPositionInRack + stepSize;
      while (readerInSlotsFound <= 1)
      {
        // The position is used as an index into the ordered slots, so positions are taken to match
        // their index there, starting at 0.
        var currentSlot = slots.ElementAt(current);
        var articleInSlot = GetArticleInSlot(solutionGraph, currentSlot);
        if (null == articleInSlot)
        {
          readerInSlotsFound++;
          current += stepSize;
          continue;
        }
        ConstraintViolations.Add(new RuleConstraintViolation(currentSlot, this));
        break;
      }
    }
  }
}
