/*
 * Shared walk for RFID-reader slot rules: OnDeviceSelected queues each selected device graph, and
 * StepThroughDevicesWithExtensionRacks visits every rack of each queued device, orders its slots
 * by position, passes each slot picked by GetAffectedSlots to DoWorkOnSlot, and calls
 * DoPostWorkStep once per device after its racks. Derived rules supply these hooks.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.Base
{
  public abstract class BaseRfidReaderInExtensionRackSelectedRule : BaseDeviceAutoRule
  {    
    protected bool ErrorOrChanged;

    protected abstract void DoPostWorkStep(ISolutionGraph deviceGraph, Device device);
    protected abstract IEnumerable<string> GetDeviceTypes();
    protected abstract IEnumerable<Slot> GetAffectedSlots(IOrderedEnumerable<Slot> slots);
    protected abstract void DoWorkOnSlot(ISolutionGraph solutionGraph, Device device, Rack rack, IOrderedEnumerable<Slot> slots, Slot affectedSlot);

    #region IRule

    protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
    {
      WhenResults.Add(new RuleConstraint(deviceGraph, this));
    }

    #endregion
    
    protected void StepThroughDevicesWithExtensionRacks()
    {
      foreach (var deviceGraph in GetWhenResultObjects<ISolutionGraph>())
      {
        var device = GetDevice(deviceGraph);
        foreach (var rack in DeviceHelper.GetRacks(deviceGraph, device, false))
        {          
          // Slots are ordered by position, so First and Last in the hooks mean the lowest and
          // highest positions.
          var slots = RackHelper.GetSlots(deviceGraph, rack).OrderBy(slot => slot.SlotPositionInRack);                    
          
          // Skipping empty racks lets hooks call First and Last without throwing.
          if (!slots.Any())
            continue;

          foreach (var affectedSlot in GetAffectedSlots(slots))
          {
            DoWorkOnSlot(deviceGraph, device, rack, slots, affectedSlot);
          }
        }

        DoPostWorkStep(deviceGraph, device);
      }
    }

    /// <summary>
    /// Returns the first accessory in the slot, or null when there is none.
    /// </summary>
    protected Accessory GetAccessoryInSlot(ISolutionGraph solutionGraph, Slot slot)
    {      
      return SlotHelper.GetArticles(solutionGraph, slot).OfType<Accessory>().FirstOrDefault();
    }
    
    /// <summary>
    /// Returns the first article of any kind in the slot, or null.
    /// </summary>
    protected Article GetArticleInSlot(ISolutionGraph solutionGraph, Slot slot)
    {
      return SlotHelper.GetArticles(solutionGraph, slot).FirstOrDefault();
    }
  }
}
