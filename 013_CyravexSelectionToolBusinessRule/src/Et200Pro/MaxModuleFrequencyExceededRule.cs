namespace Cyravex.SelectionTool.Business.Rules.Et200Pro
{
  using System.Linq;

  using Cyravex.Business.SelectionTool.Helper;
  using Cyravex.Business.SelectionTool.Model;
  using Cyravex.Rule;

  /// <summary>
  /// Prüft bei ET200Pro, ob mehr als die erlaubte Anzahl Frequenzumrichter gesteckt ist
  /// </summary>
  public class MaxModuleFrequencyExceededRule : BaseDeviceRuleEt200Pro
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="MaxModuleFrequencyExceededRule" /> class.
    /// </summary>
    public MaxModuleFrequencyExceededRule()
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

      int maxCounting = 5;
      // Counts plugged modules in the "FrequencyConverter" group; up to 5 is allowed, 6 fails.
      int counting = deviceGraph.GetModulesPluggedInRacks(device).Count(m => ProductService.IsMemberOfArticleGroup(m.Mlfb, "FrequencyConverter"));
    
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
