/*
 * Selection state for a chosen device type and project, kept in the inherited key-value store; the
 * constructor registers "DeviceFamily" as a third input key alongside them.
 */
namespace Cyravex.Business.SelectionTool.States
{
  using System.Collections.Generic;
  using Collections.Generic;
  using Model;

  /// <summary>
  /// State after a device type has been selected.
  /// </summary>
  public class DeviceTypeSelectedState : SelectionState
  {
    public DeviceTypeSelectedState()
    {
      InputKeys.Add("Project");
      InputKeys.Add("DeviceFamily");
      InputKeys.Add("DeviceType");
    }

    public DeviceType DeviceType
    {
      // Returns null when the stored value is missing or is not a DeviceType, because of the as
      // cast.
      get { return KeyValues.GetKeyValue("DeviceType") as DeviceType; }
      set { KeyValues.SetKeyValue("DeviceType", value); }
    }

    public Project Project
    {
      get { return KeyValues.GetKeyValue("Project") as Project; }
      set { KeyValues.SetKeyValue("Project", value); }
    }

    public override IEnumerable<IIdentifiable<string>> SelectedObjects
    {
      get
      {
        yield return DeviceType;
        yield return Project;
      }
    }
  }
}
