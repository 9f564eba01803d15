/*
 * Selection state for selected slots, stored as a sequence under the "Slots" key, plus a single
 * device read and written under the "Device" key.
 */
namespace Cyravex.Business.SelectionTool.States
{
  using System.Collections.Generic;
  using System.Linq;
  using Collections.Generic;
  using Model;

  /// <summary>
  /// State after a slot has been selected.
  /// </summary>
  public class SlotsSelectedState : SelectionState
  {
    public SlotsSelectedState()
    {
      InputKeys.Add("Project");
      InputKeys.Add("Devices");
      InputKeys.Add("Slots");
    }

    public Device Device
    {
      get { return KeyValues.GetKeyValue("Device") as Device; }
      set { KeyValues.SetKeyValue("Device", value); }
    }

    public Slot Slot
    {
      // Requires a stored, non-empty Slots sequence; First() throws otherwise.
      get { return Slots.First(); }
      // Assigning one slot replaces the sequence with a one-element list, making IsSingleSelection
      // true.
      set { Slots = new List<Slot>() { value }; }
    }

    public IEnumerable<Slot> Slots
    {
      get { return KeyValues.GetKeyValue("Slots") as IEnumerable<Slot>; }
      set { KeyValues.SetKeyValue("Slots", value); }
    }

    public override IEnumerable<IIdentifiable<string>> SelectedObjects
    {
      get
      {
        return Slots;
      }
    }
  }
}
