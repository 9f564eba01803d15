/*
 * Warning-level rule for software device types that reports each device whose configuration is not
 * confirmed complete. Runtime-option devices are excluded. The violation carries only the device
 * and the rule.
 */
using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.Software
{
  public class ConfigurationIncompleteRule : PureBaseDeviceRule
  {
    public ConfigurationIncompleteRule()
    {
      RuleType = "Warning";
    }

    protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
    {
      Device device = GetDevice(deviceGraph);

      // Devices of these two runtime-option types are never reported, whatever their flag says.
      if(device.DeviceTypeId == "RuntimeOptions" || device.DeviceTypeId == "RuntimeOptionsCPU")
      {
        return;
      }

      // A missing or unreadable incomplete flag is treated as incomplete and is reported.
      var configIncomplete = device.Properties.GetKeyValueAsBoolean("ConfigurationIncomplete");
      if (configIncomplete.HasValue && !configIncomplete.Value)
      {
        return;
      }


      // The initializer form is used here, so no involved objects are attached to the violation.
      ConstraintViolations.Add(new RuleConstraintViolation
      {
        Object = device,
        Rule = this
      });
    }

    public override bool When()
    {
      if (!base.When())
      {
        return false;
      }

      return IterateDevices(d => DeviceTypes.Software.GetAll().Contains(d.DeviceTypeId));
    }
  }
}
