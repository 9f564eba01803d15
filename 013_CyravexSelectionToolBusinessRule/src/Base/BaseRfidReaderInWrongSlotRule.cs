/*
 * Error rule reporting each reader accessory plugged into a rack slot other than the rack's first
 * and last by position.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.Base
{
  public abstract class BaseRfidReaderInWrongSlotRule : BaseRfidReaderInExtensionRackSelectedRule
  {
    protected BaseRfidReaderInWrongSlotRule()
    {
      RuleType = "Error";
    }

    protected override void DoPostWorkStep(ISolutionGraph deviceGraph, Device device)
    {
    }
    /// <summary>
    /// Only accessories in the "Reader" group produce a violation, attached to the accessory
    /// itself.
    /// </summary>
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
      ConstraintViolations.Add(new RuleConstraintViolation(accessory, this));
    }

    /// <summary>
    /// Example: positions 0 to 3 leave 1 and 2 to check; with one or two slots nothing is left.
    /// </summary>
    protected override IEnumerable<Slot> GetAffectedSlots(IOrderedEnumerable<Slot> slots)
    {
      var affectedSlots = new List<Slot>
                            {
                              slots.First(),
                              slots.Last()
                            };
      return slots.Except(affectedSlots);
    }
  }
}
