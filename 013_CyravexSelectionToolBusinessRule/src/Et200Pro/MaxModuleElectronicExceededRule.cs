namespace Cyravex.SelectionTool.Business.Rules.Et200Pro
{
  using System.Linq;

  using Cyravex.Business.SelectionTool.Helper;
  using Cyravex.Business.SelectionTool.Model;
  using Cyravex.Rule;

  /// <summary>
  /// Class MaxModuleElektronicExceededRule.
  /// </summary>
  public class MaxModuleElectronicExceededRule : BaseDeviceRuleEt200Pro
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="MaxModuleElectronicExceededRule" /> class.
    /// </summary>
    public MaxModuleElectronicExceededRule()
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

      if (null == device)
      {
        return;
      }

      int maxCounting = 16;
      // Counts every plugged module in the "ElectronicModule" group; the limit is 16 inclusive, so
      // 17 fails.
      int counting = deviceGraph.GetModulesPluggedInRacks(device).Count(m => ProductService.IsMemberOfArticleGroup(m.Mlfb, "ElectronicModule"));
    
      if (counting > maxCounting)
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
