using System;
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.Et200Pro
{
  /// <summary>
  /// checks if current plugged modules use more L1 current than the interface module supplies
  /// </summary>
  public class MaxL1CurrentExceededRule : BaseDeviceRuleEt200Pro
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="MaxL1CurrentExceededRule"/> class.
    /// </summary>
    public MaxL1CurrentExceededRule()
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

      int lineDeliveredResult;
      // Both values are read via their string form and parsed as invariant integers; if either is
      // not a whole number, the rule silently passes rather than reporting.
      if (!int.TryParse(CalculationService.CalculateValueWithUnit("Limits.CurrentL1.Current", device, deviceGraph).ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out lineDeliveredResult))
      {
        return;
      }
      
      int maxCurrentL1;
      if (!int.TryParse(CalculationService.CalculateValueWithUnit("Limits.CurrentL1.Max", device, deviceGraph).ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out maxCurrentL1))
      {
        return;
      }

      // The L1 current total is compared against the interface module's L1 limit; the maximum is
      // the only value passed on for the message.
      if (lineDeliveredResult > maxCurrentL1)
      {
        ConstraintViolations.Add(new RuleConstraintViolation
                                 {
                                   Object = device,
                                   Rule = this,
                                   InvolvedObjects = new object[] { maxCurrentL1 }
                                 });

        // Retracting removes the device and graph from the fact base so no further rules fire on
        // this configuration.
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
