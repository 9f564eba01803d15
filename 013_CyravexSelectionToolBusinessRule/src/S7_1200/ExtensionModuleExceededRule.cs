namespace Cyravex.SelectionTool.Business.Rules.S7_1200
{
  using Cyravex.Business.SelectionTool.Model;
  using Cyravex.Rule;

  /// <summary>
  /// The amount of extension modules (PM, PS, AO, SM) exceed the limit of the device
  /// </summary>
  public partial class ExtensionModuleExceededRule : BaseDeviceRuleS71200
  {
    #region Constructors and Destructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ExtensionModuleExceededRule"/> class.
    /// </summary>
    public ExtensionModuleExceededRule()
    {
      this.RuleType = Cyravex.Business.Rules.RuleTypes.Error;
    }
    #endregion

    #region Methods
    private void AddRuleViolation(ISolutionGraph deviceGraph, Device device, Module module, int maxModuleCount)
    {
      this.ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this, InvolvedObjects = new object[] { module, maxModuleCount } });
      this.FactLocator.Retract(device);
      this.FactLocator.Retract(deviceGraph);
    }

    private int CalculateInt(ISolutionGraph deviceGraph, Device device, string calculationType)
    {
      return this.CalculationService.CalculateValueWithUnit(calculationType, device, deviceGraph).AsInt();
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
      // Without a CPU there is no module to report against, so the counts are not checked.
      Module cpu = this.TryGetCpu(deviceGraph, device);

      if (null == cpu)
      {
        return;
      }

      // Both counts come from the calculation service, which applies the S7-1200 calculation
      // rules. The CPU is reported as the module at fault.
      int maxModuleCount = this.CalculateInt(deviceGraph, device, "Limits.ModuleCount.Max");
      int currentModuleCount = this.CalculateInt(deviceGraph, device, "Limits.ModuleCount.Current");

      // Reaching the maximum exactly is allowed.
      if (currentModuleCount > maxModuleCount)
      {
        this.AddRuleViolation(deviceGraph, device, cpu, maxModuleCount);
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
