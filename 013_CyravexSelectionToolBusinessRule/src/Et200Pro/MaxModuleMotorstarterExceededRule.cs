namespace Cyravex.SelectionTool.Business.Rules.Et200Pro
{
  using System.Collections.Generic;
  using System.Linq;

  using Cyravex.Business.SelectionTool.Helper;
  using Cyravex.Business.SelectionTool.Model;
  using Cyravex.Rule;

  /// <summary>
  /// Class MaxModuleMotorstarterExceededRule.
  /// </summary>
  public class MaxModuleMotorstarterExceededRule : BaseDeviceRuleEt200Pro
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="MaxModuleMotorstarterExceededRule" /> class.
    /// </summary>
    public MaxModuleMotorstarterExceededRule()
    {
      RuleType = "Error";
    }

    /// <summary>
    /// Called when [device selected].
    /// </summary>
    /// <param name="deviceGraph">The device graph.</param>
    protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
    {
        // All four article groups count toward one shared limit.
        var moduleGroups = new List<string>() { "MotorStarter", "RepairSwitch", "RepairSwitchSaftyLocal", "DisconnectionModule" };
        var device = GetDevice(deviceGraph);

        if (null == device)
        {
            return;
        }

        // Counts plugged modules whose order number matches any module in those groups, so several
        // modules sharing an order number are each counted; the group query is re-run for every
        // module.
        int countOfModules = deviceGraph.GetModulesPluggedInRacks(device).Count(m => SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(device, moduleGroups, deviceGraph, ProductService, false).Select(mo => mo.Mlfb).Contains(m.Mlfb));

        // More than 8 is an error; exactly 8 is allowed.
        if (countOfModules > 8)
        {
            ConstraintViolations.Add(new RuleConstraintViolation(device, this));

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
