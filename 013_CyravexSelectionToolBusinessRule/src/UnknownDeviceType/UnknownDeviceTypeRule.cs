/*
 * Info-level rule that reports every device whose type id is "UnknownDeviceType". Each violation
 * carries the type name the device should be shown with.
 */
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.UnknownDeviceType
{
  public class UnknownDeviceTypeRule : BaseDeviceRule
  {
    public UnknownDeviceTypeRule()
    {
      RuleType = "Info";
    }

    protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
    {
      Device device = GetDevice(deviceGraph);

      if (null == device)
      {
        return;
      }

      string originalDeviceType = device.GetProperty("OriginalDeviceType") as string;
      // OriginalDeviceType is used when it has text. Otherwise the current DeviceTypeId is used,
      // which for devices chosen by When is "UnknownDeviceType".
      string deviceTypeId = string.IsNullOrEmpty(originalDeviceType) ? device.DeviceTypeId : originalDeviceType;

      ConstraintViolations.Add(new RuleConstraintViolation(device, this) { InvolvedObjects = new object[] { deviceTypeId } });
    }

    public override bool When()
    {
      if (!base.When())
      {
        return false;
      }

      return IterateDevices(d => "UnknownDeviceType" == d.DeviceTypeId);
    }
  }
}
