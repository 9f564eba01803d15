/*
 * Selection state for one or more devices kept as a sequence under the "Devices" key, with a
 * single-device property and key lookup layered on that sequence.
 */
namespace Cyravex.Business.SelectionTool.States
{
  using System.Collections.Generic;
  using System.Linq;
  using Collections.Generic;
  using Model;

  /// <summary>
  /// State after a device has been selected.
  /// </summary>
  public class DevicesSelectedState : SelectionState
  {
    public DevicesSelectedState()
    {
      InputKeys.Add("Devices");
    }

    /// <summary>
    /// LEGACY CODE!! USE <see cref="Devices"/> INSTEAD
    /// </summary>
    public Device Device
    {
      // Gives the first device, or null when no sequence is stored or it is empty.
      get { return Devices?.FirstOrDefault(); }
      // Replaces the whole sequence with a one-element list, so IsSingleSelection becomes true.
      set{ Devices = new List<Device>() { value };}
    }

    public IEnumerable<Device> Devices
    {
      get { return KeyValues.GetKeyValue("Devices") as IEnumerable<Device>; }
      set { KeyValues.SetKeyValue("Devices", value); }
    }

    public override object GetValue(object key)
    {
      string stringKey = key as string;
      if (stringKey == null)
      {
        return null;
      }
      // Handle obsolete Device-key
      if (nameof(Device) == stringKey)
      {
        return Device;
      }
      return KeyValues.GetKeyValue(stringKey);
    }

    public override IEnumerable<IIdentifiable<string>> SelectedObjects
    {
      get
      {
        return Devices;
      }
    }
  }
}
