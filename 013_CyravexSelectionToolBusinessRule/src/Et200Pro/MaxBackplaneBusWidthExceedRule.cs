using System;
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.Et200Pro
{
  /// <summary>
  /// checks if current plugged modules use more room than width allows
  /// </summary>
  public class MaxBackplaneBusWidthExceedRule : BaseDeviceRuleEt200Pro
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="MaxBackplaneBusWidthExceedRule"/> class.
    /// </summary>
    public MaxBackplaneBusWidthExceedRule()
    {
      RuleType = "Error";
    }

    /// <summary>
    /// Called when [device selected].
    /// </summary>
    /// <param name="deviceGraph">The device graph.</param>
    protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
    {
      var device = GetDevice(deviceGraph);

      int currentBackplaneBusWidth;
      // A non-integer current bus usage skips the check.
      if (!int.TryParse(CalculationService.CalculateValueWithUnit("Limits.BackplaneBusWidth.Current", device, deviceGraph).ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out currentBackplaneBusWidth))
      {
        return;
      }

      int maxBackplaneBusWidth;
      if (!int.TryParse(CalculationService.CalculateValueWithUnit("Limits.BackplaneBusWidth.Max", device, deviceGraph).ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out maxBackplaneBusWidth))
      {
        return;
      }

      // Strictly greater: usage equal to the maximum is allowed.
      if (currentBackplaneBusWidth > maxBackplaneBusWidth)
      {
        ConstraintViolations.Add(new RuleConstraintViolation
                                 {
                                   Object = device,
                                   Rule = this,
                                   InvolvedObjects = new object[] { currentBackplaneBusWidth - maxBackplaneBusWidth, maxBackplaneBusWidth }
                                 });

        FactLocator.Retract(device);
        FactLocator.Retract(deviceGraph);
      }
    }

    // <summary>
    /// Called before the rule should be applied and can check for any preconditions.
    /// </summary>
    /// <returns>
    /// The return value determines whether the rule should be checked against the facts or not.
    /// </returns>
    public override bool When()
    {
      if (!base.When())
      {
        return false;
      }

      // skip if not ET 200 PRO
      return IterateDevices(d => "ET200_PRO" == d.DeviceTypeId);
    }
  }
}
