/*
 * Reports the device for each reader found in a rack's first or last slot after the first such
 * reader on that device.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.Base
{
  public abstract class BaseRfidReaderOnlyOneInExtensionRackSelectedRule : BaseRfidReaderInExtensionRackSelectedRule
  {
    /// <summary>
    /// Kept across all racks of a device and cleared in DoPostWorkStep, so readers in end slots of
    /// different racks of the same device count together.
    /// </summary>
    bool _isAlreadyOneReaderSelected;

    protected override void DoPostWorkStep(ISolutionGraph deviceGraph, Device device)
    {
      _isAlreadyOneReaderSelected = false;
    }
    protected override IEnumerable<Slot> GetAffectedSlots(IOrderedEnumerable<Slot> slots)
    {
      yield return slots.First();
      yield return slots.Last();
    }

    protected override void DoWorkOnSlot(ISolutionGraph solutionGraph, Device device, Rack rack, IOrderedEnumerable<Slot> slots, Slot affectedSlot)
    {
      var accessory = GetAccessoryInSlot(solutionGraph, affectedSlot);
      if (null == accessory)
      {
        return;
      }
      if (!ProductService.IsMemberOfArticleGroup(accessory.Mlfb, "Reader"))
      {
        return;
      }
      // Example: readers in both end slots of one rack give one violation; a third in another rack
      // of the same device gives a second.
      if (_isAlreadyOneReaderSelected)
      {
        ConstraintViolations.Add(new RuleConstraintViolation(device, this));
        return;
      }
      _isAlreadyOneReaderSelected = true;
    }
  }
}
