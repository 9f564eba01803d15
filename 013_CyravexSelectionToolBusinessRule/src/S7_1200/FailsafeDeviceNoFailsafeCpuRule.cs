namespace Cyravex.SelectionTool.Business.Rules.S7_1200
{
  using System.Linq;

  using Cyravex.Business.SelectionTool.Helper;
  using Cyravex.Business.SelectionTool.Model;
  using Cyravex.Rule;

  /// <summary>
  /// The device is a "Failsafe" device, but no failsafe CPU is plugged-in
  /// </summary>
  public class FailsafeDeviceNoFailsafeCpuRule : BaseDeviceRuleS71200
  {
    #region Constructors and Destructors

    /// <summary>
    /// Initializes a new instance of the <see cref="FailsafeDeviceNoFailsafeCpuRule"/> class.
    /// </summary>
    public FailsafeDeviceNoFailsafeCpuRule()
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

      // Devices flagged "Standard" need no failsafe CPU. Any other value, including a missing
      // property, is treated as failsafe.
      if (device.GetProperty(DeviceProperties.Keys.Failsafe) as string == "Standard")
      {
        return;
      }

      var cpus = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, ArticleProperties.Values.ArticleGroup.CPU, deviceGraph, this.ProductService).ToList();
      // With no CPU plugged there is nothing to compare against. That case is left to other rules.
      if (!cpus.Any())
      {
        return;
      }

      // Only the first CPU found is checked. Any further CPUs are ignored.
      var cpu = cpus.First();

      if (this.ProductService.IsMemberOfArticleGroup(cpu.Mlfb, ArticleProperties.Values.ArticleGroup.Failsafe))
      {
        // All fine
        return;
      }

      this.ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this, InvolvedObjects = new object[] { device.Name, device.DeviceTypeId } });
      // The graph is not retracted here, only the device.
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
