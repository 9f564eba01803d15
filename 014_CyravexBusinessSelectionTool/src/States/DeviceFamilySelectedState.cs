/*
 * Selection state for a chosen device family and its project, both read and written through the
 * inherited key-value store under keys matching their property names.
 */
namespace Cyravex.Business.SelectionTool.States
{
  using System.Collections.Generic;
  using Collections.Generic;
  using Model;

  /// <summary>
  /// State after a device family has been selected.
  /// </summary>
  public class DeviceFamilySelectedState : SelectionState
  {
    public DeviceFamilySelectedState()
    {
      InputKeys.Add("Project");
      InputKeys.Add("DeviceFamily");
    }

    public DeviceFamily DeviceFamily
    {
      get { return KeyValues.GetKeyValue("DeviceFamily") as DeviceFamily; }
      set { KeyValues.SetKeyValue("DeviceFamily", value); }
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
        // Two elements are always yielded, even if either is null, so IsSingleSelection in
        // SelectionState is always false for this state.
        yield return DeviceFamily;
        yield return Project;
      }
    }
  }
}
