namespace Cyravex.SelectionTool.Business.Rules.S7_1200
{
  using Cyravex.Business.SelectionTool.Model;
  using Cyravex.Rule;
  using Cyravex.SelectionTool.Business.Rules.Base;

  /// <summary>
  /// Checks if valid 3rd party products (e.g. Hirschmann switches) are present in the device.
  /// </summary>
  public class ForeignProductPluggedInDeviceRule : BaseForeignProductPluggedInDeviceRule
  {
	  #region Constructors and Destructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ForeignProductPluggedInDeviceRule"/> class.
    /// </summary>
	  public ForeignProductPluggedInDeviceRule()
    {
      // Foreign products only produce an info message. The check itself is in the shared base
      // rule.
      this.RuleType = RuleTypes.Info;
    }
    #endregion

    #region Methods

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

      // Restricts the shared check to S7-1200 devices.
      return this.IterateDevices(d => DeviceTypes.Controller.S1200 == d.DeviceTypeId);
    }
    #endregion
  }
}
