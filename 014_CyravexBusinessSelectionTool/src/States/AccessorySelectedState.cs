/*
 * Selection state holding one accessory under the "Accessory" key of the inherited key-value
 * store.
 */
namespace Cyravex.Business.SelectionTool.States
{
  using System.Collections.Generic;
  using Collections.Generic;
  using Model;

  /// <summary>
  /// State after a accessory has been been selected.
  /// </summary>
  public class AccessorySelectedState : SelectionState
  {
    public AccessorySelectedState()
    {
      InputKeys.Add("Device");
      InputKeys.Add("Accessory");
    }

    public Accessory Accessory
    {
      get { return KeyValues.GetKeyValue("Accessory") as Accessory; }
      set { KeyValues.SetKeyValue("Accessory", value); }
    }

    public override IEnumerable<IIdentifiable<string>> SelectedObjects
    {
      get
      {
        // Yields exactly one element even when Accessory is null, so IsSingleSelection in
        // SelectionState is always true for this state.
        yield return Accessory;
      }
    }
  }
}
