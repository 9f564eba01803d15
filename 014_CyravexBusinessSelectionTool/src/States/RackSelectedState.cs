/*
 * Selection state for selected racks, stored as a sequence under the "Racks" key; the constructor
 * also registers "Project" and "Devices" as input keys.
 */
namespace Cyravex.Business.SelectionTool.States
{
  using System.Collections.Generic;
  using System.Linq;
  using Collections.Generic;
  using Model;

  /// <summary>
  /// State after a rack has been selected.
  /// </summary>
  public class RackSelectedState : SelectionState
  {
    public RackSelectedState()
    {
      InputKeys.Add("Project");
      InputKeys.Add("Devices");
      InputKeys.Add("Racks");
    }

    public Rack Rack
    {
      // Null when no rack sequence is stored or it is empty.
      get { return Racks?.FirstOrDefault(); }
      // Setting one rack replaces the sequence with a one-element list.
      set { Racks = new List<Rack>() { value }; }
    }

    public IEnumerable<Rack> Racks
    {
      get { return KeyValues.GetKeyValue("Racks") as IEnumerable<Rack>; }
      set { KeyValues.SetKeyValue("Racks", value); }
    }

    public override IEnumerable<IIdentifiable<string>> SelectedObjects
    {
      get
      {
        return Racks;
      }
    }
  }
}
