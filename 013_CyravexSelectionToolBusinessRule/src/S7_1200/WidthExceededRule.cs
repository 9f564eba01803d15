namespace Cyravex.SelectionTool.Business.Rules.S7_1200
{
  using System;
  using System.Globalization;
  using Cyravex.Business.SelectionTool.Model;
  using Cyravex.Collections.Generic;
  using Cyravex.Rule;
  using Cyravex.Business.SelectionTool.Services;

  /// <summary>
  /// The device devices global dimensions (width) exceed its limits
  /// </summary>
  public class WidthExceededRule : BaseDeviceRuleS71200
  {
    #region Constructors and Destructors

    /// <summary>
    /// Initializes a new instance of the <see cref="WidthExceededRule"/> class.
    /// </summary>
    public WidthExceededRule()
    {
      this.RuleType = Cyravex.Business.Rules.RuleTypes.Error;
    }
    #endregion

    #region Methods

    /// <summary>
    /// This method is called by the rule engine when a device is 'indicated' for this rule
    /// </summary>
    /// <param name="deviceGraph">The <see cref="ISolutionGraph"/> of the device containing the hardware configuration</param>
    protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
    {
      Device device = GetDevice(deviceGraph);

      // The width is calculated before the limit is read, even when the device turns out to have
      // no limit.
      double width = this.CalculationService.CalculateValueWithUnit("Limits.DeviceDimensionModules.Width", device, deviceGraph).AsDouble();
      var maxDeviceWidth = device.Properties.GetKeyValue(DeviceProperties.Keys.MaxDeviceWidth) as string;
      // A device without a maximum width property is never checked.
      if (string.IsNullOrEmpty(maxDeviceWidth))
      {
        return;
      }
      
      // The limit is stored as a string and parsed with the invariant culture, so "120.5" uses a
      // dot in any locale. A non-numeric value throws here.
      var validWidth = Convert.ToDouble(maxDeviceWidth, CultureInfo.InvariantCulture);

      // A limit of zero or below means no limit.
      if (validWidth > 0 && width > validWidth)
      {
        this.ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this, InvolvedObjects = new object[] { validWidth, width } });
        this.FactLocator.Retract(device);
        this.FactLocator.Retract(deviceGraph);
      }
    }
    /// <summary>
    /// Determines if the rule can be executed.
    /// </summary>
    /// <returns><code>true</code> if the rule can be executed</returns>
    public override bool When()
    {
      if (!base.When())
      {
        return false;
      }

      return this.IterateDevices(d => DeviceTypes.Controller.S1200 == d.DeviceTypeId);
    }
    #endregion
  }
}
