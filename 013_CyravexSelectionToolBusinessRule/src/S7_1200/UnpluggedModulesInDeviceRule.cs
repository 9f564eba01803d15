namespace Cyravex.SelectionTool.Business.Rules.S7_1200
{
  using Cyravex.Business.SelectionTool.Model;
  using Cyravex.Rule;
  using Cyravex.SelectionTool.Business.Rules.Base;

  /// <summary>
  /// Checks if the device device contains a rack but no electronic modules are added to the rack
  /// </summary>
  public class UnpluggedModulesInDeviceRule : BaseUnpluggedModulesInDeviceRule
  {
	  #region Constructors and Destructors

    /// <summary>
    /// Initializes a new instance of the <see cref="UnpluggedModulesInDeviceRule"/> class.
    /// </summary>
	  public UnpluggedModulesInDeviceRule()
    {
      // An empty rack is only a warning. The actual check is in the shared base rule.
      this.RuleType = RuleTypes.Warning;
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

      // Applies the shared check only to S7-1200 devices.
      return this.IterateDevices(d => DeviceTypes.Controller.S1200 == d.DeviceTypeId);
    }
    #endregion
  }
}
