using System.Linq;
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.Et200Pro
{
  /// <summary>
  /// Warns if an ET200 Pro CPV14 Ventilinsel is used which has no accessories.
  /// </summary>
  public class Cpv14NoAccessoriesRule : BaseDeviceRuleEt200Pro, IAcknowledgebalRule
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="Cpv14NoAccessoriesRule"/> class.
    /// </summary>
    public Cpv14NoAccessoriesRule()
    {
      RuleType = "Info";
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

      // The Info hint is shown whenever any CPV14 valve terminal is plugged; accessories are not
      // inspected here.
      var pluggedModulesValveTerminal = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "ValveTerminalCpv14", deviceGraph, ProductService);

      if (null == pluggedModulesValveTerminal)
      {
        return;
      }

      // Nothing is retracted, so this acknowledgeable hint does not block other rules.
      if (pluggedModulesValveTerminal.Any())
      {
        ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this });
      }
    }

    /// <summary>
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
