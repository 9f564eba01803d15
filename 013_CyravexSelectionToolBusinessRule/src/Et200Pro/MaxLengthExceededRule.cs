namespace Cyravex.SelectionTool.Business.Rules.Et200Pro
{
  using System;

  using Cyravex.Business.SelectionTool.Model;
  using Cyravex.Collections.Generic;
  using Cyravex.Rule;
  using Cyravex.Units;

  /// <summary>
  /// Class MaxLengthExceededRule.
  /// </summary>
  public class MaxLengthExceededRule : BaseDeviceRuleEt200Pro
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="MaxLengthExceededRule" /> class.
    /// </summary>
    public MaxLengthExceededRule()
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

      // Devices without a MaxDeviceWidth property are not checked.
      var propertyObject = device.Properties.GetKeyValue("MaxDeviceWidth");
      if (null == propertyObject)
      {
        return;
      }

      // The property is taken as whole millimetres; Convert.ToInt32 throws on values it cannot
      // convert.
      var maxWidthValue = Convert.ToInt32(propertyObject).As(Unit.MilliMeter);

      if (maxWidthValue.IsNull)
      {
        return;
      }

      // calculate current width
      var dimension = CalculationService.CalculateValueWithUnit("Limits.DeviceDimensionModules.Width", device, deviceGraph);

      // if the dimension is greater than the maximum device width
      if (dimension > (maxWidthValue / 1.0))
      {
        var constraintViolation = new RuleConstraintViolation
                                  {
                                      Object = device,
                                      Rule = this,
                                      InvolvedObjects = new object[] { (dimension - maxWidthValue).AsUnit(Unit.MilliMeter), maxWidthValue.AsUnit(Unit.Meter) }
                                  };

        ConstraintViolations.Add(constraintViolation);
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
