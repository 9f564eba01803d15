/*
 * Warning-level rule for IWLAN_DistanceCalculator devices. A device is reported when its graph
 * holds no articles, or when its WlanConfigurationComplete property does not read as true.
 */
using System;
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.WlanDistanceCalculator
{
  public class DeviceStatusRule : BaseDeviceRule
  {
    public DeviceStatusRule()
    {
      RuleType = "Warning";
    }

    /// <summary>
    /// A null value becomes an empty string, and a bool becomes "True" or "False".
    /// </summary>
    public static string ObjectToString(object value)
    {
      return Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
    {
      Device device = GetDevice(deviceGraph);

      if (null == device)
      {
        return;
      }

      if (!DeviceHelper.GetArticles<Article>(deviceGraph, device).Any())
      {
        SendViolation(device);
        return;
      }

      string isConfigurationComplete = ObjectToString(device.GetProperty("WlanConfigurationComplete"));

      // bool.Parse ignores case and surrounding spaces. Missing or empty text is reported, while
      // text such as "yes" makes it throw a FormatException.
      if (string.IsNullOrEmpty(isConfigurationComplete) || !bool.Parse(isConfigurationComplete))
      {
        SendViolation(device);
      }
    }

    private void SendViolation(Device device)
    {
      ConstraintViolations.Add(new RuleConstraintViolation(device, this));
    }

    public override bool When()
    {
      if (!base.When())
      {
        return false;
      }

      return IterateDevices(d => "IWLAN_DistanceCalculator" == d.DeviceTypeId);
    }
  }
}
