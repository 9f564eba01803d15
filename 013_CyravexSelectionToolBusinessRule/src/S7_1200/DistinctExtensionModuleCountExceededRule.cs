namespace Cyravex.SelectionTool.Business.Rules.S7_1200
{
  using System;

  using Cyravex.Business.SelectionTool.Model;
  using Cyravex.Rule;

  /// <summary>
  /// The amount of distinct (not counting multiple instances) extension modules (PM, PS, AO) exceed the limit of the device
  /// </summary>
  public partial class DistinctExtensionModuleCountExceededRule : BaseDeviceRuleS71200
  {
    #region Constructors and Destructors

    /// <summary>
    /// Initializes a new instance of the <see cref="DistinctExtensionModuleCountExceededRule"/> class.
    /// </summary>
    public DistinctExtensionModuleCountExceededRule()
    {
      this.RuleType = Cyravex.Business.Rules.RuleTypes.Error;
    }
    #endregion

    #region Methods

    private void AddRuleViolation(ISolutionGraph deviceGraph, Device device, Module module, int maxModuleCount)
    {
      // Retracting the device and its graph stops later rules from evaluating a configuration that
      // is already invalid. Several modules can each add a violation before this takes effect.
      this.ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this, InvolvedObjects = new object[] { module, maxModuleCount } });
      this.FactLocator.Retract(device);
      this.FactLocator.Retract(deviceGraph);
    }
    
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

      // Each pair is a module and how many times it occurs in the device. The limit is checked per
      // distinct article.
      foreach (var kv in this.GetModulesCount(deviceGraph, device))
      {
        var maxModuleCount = ProductService.GetArticlePropertyValue(kv.Key.Mlfb, ArticleProperties.Keys.MaxModuleCountPerCpu);
        // Articles without a per-CPU limit are not restricted by this rule.
        if (maxModuleCount.IsNull)
        {
          continue;
        }

        var max = maxModuleCount.AsInt();
        // Equal to the limit is allowed; only a count above it is a violation.
        if (max < kv.Value)
        {
          this.AddRuleViolation(deviceGraph, device, kv.Key, max);
        }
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
