namespace Cyravex.SelectionTool.Business.Rules.S7_1200
{
  using System.Collections.Generic;
  using System.Linq;

  using Cyravex.Business.SelectionTool.Helper;
  using Cyravex.Business.SelectionTool.Model;
  using Cyravex.Rule;

  /// <summary>
  /// A device that is not in "StandardAndFailsafe" mode has plugged-in failsafe electronic modules
  /// </summary>
  public class StandardDeviceWithFailsafeModuleRule : BaseDeviceRuleS71200
  {
    #region Constructors and Destructors

    /// <summary>
    /// Initializes a new instance of the <see cref="StandardDeviceWithFailsafeModuleRule"/> class.
    /// </summary>
    public StandardDeviceWithFailsafeModuleRule()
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

      if (null == device)
      {
        // No device found in graph??
        return;
      }

      // Only "StandardAndFailsafe" permits failsafe modules. Any other value, including a missing
      // property, is checked.
      if (device.GetProperty(DeviceProperties.Keys.Failsafe) as string == "StandardAndFailsafe")
      {
        return;
      }
      
      IEnumerable<Module> failsafeModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, ArticleProperties.Values.ArticleGroup.Failsafe, deviceGraph, this.ProductService).ToList();
      if (!failsafeModules.Any())
      {
        return;
      }

      // Failsafe articles that are not electronic modules, such as a failsafe CPU, do not trigger
      // this rule.
      if (!failsafeModules.Any(module => this.ProductService.IsMemberOfArticleGroup(module.Mlfb, ArticleProperties.Values.ArticleGroup.ElectronicModule)))
      {
        return;
      }

      // One violation per device, however many failsafe electronic modules are plugged.
      this.ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this, InvolvedObjects = new object[] { device.Name, device.DeviceTypeId } });
      this.FactLocator.Retract(device);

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
