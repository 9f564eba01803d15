namespace Cyravex.SelectionTool.Business.Rules.Et200Pro
{
  using System.Linq;

  using Cyravex.Business.SelectionTool.Helper;
  using Cyravex.Business.SelectionTool.Model;
  using Cyravex.Rule;

  /// <summary>
  /// Classm ModuleInWrongSlotRule
  /// </summary>
  public class ModuleInWrongSlotRule : BaseDeviceRuleEt200Pro
  {
    /// <summary>
    /// Definiert den Namen des PowerSupply-Slots
    /// </summary>
    private const string PowerSupplySlotName = "PS";

    /// <summary>
    /// Definiert den Namen des InterfacemoduleSlot
    /// </summary>
    private const string InterfaceModuleSlotName = "00";

    /// <summary>
    /// Definiert den Namen des InterfacemoduleSlotWithCpu
    /// </summary>
    private const string InterfaceModuleWithCpuSlotName = "02";

    /// <summary>
    /// Definiert den Namen des CpuSlots
    /// </summary>
    private const string CpuSlotName = "01";

    /// <summary>
    /// Initializes a new instance of the <see cref="ModuleInWrongSlotRule"/> class.
    /// </summary>
    public ModuleInWrongSlotRule()
    {
      RuleType = "Error";
    }

    /// <summary>
    /// Determines whether [has module right slot position] [the specified wrong slot].
    /// </summary>
    /// <param name="module">The module.</param>
    /// <param name="wrongSlot">The wrong slot.</param>
    /// <param name="deviceGraph">The device graph.</param>
    /// <returns>
    ///   <c>true</c> if [has module right slot position] [the specified wrong slot]; otherwise, <c>false</c>.
    /// </returns>
    /// <exception cref="RuleException">
    /// module is null.
    /// or
    /// solution graph is null.
    /// </exception>
    private bool HasModuleRightSlotPosition(Module module, out Slot wrongSlot, ISolutionGraph deviceGraph)
    {
      if (null == module)
      {
        throw new RuleException(this, "module is null.");
      }

      if (null == deviceGraph)
      {
        throw new RuleException(this, "solution graph is null.");
      }

      // The checks below go in a fixed order, so a module in several groups is judged by the first
      // match: PowerSupply, then ImWithCpu, then Cpu, then Interfacemodule.
      var articleGroups = ProductService.GetArticleGroupNames(module.Mlfb).ToList();

      // The slot is dereferenced below without a null check, so a module without a slot throws a
      // NullReferenceException instead of a RuleException.
      wrongSlot = ArticleHelper.GetSlot(deviceGraph, module);

      if (articleGroups.Contains("PowerSupply"))
      {
          return wrongSlot.Name == PowerSupplySlotName;
      }

      // ImWithCpu is tested before Cpu and Interfacemodule, so such a module must sit in slot "02"
      // even if it also belongs to those groups.
      if (articleGroups.Contains("ImWithCpu"))
      {
          return wrongSlot.Name == InterfaceModuleWithCpuSlotName;
      }

      if (articleGroups.Contains("Cpu"))
      {
          return wrongSlot.Name == CpuSlotName;
      }

      if (articleGroups.Contains("Interfacemodule"))
      {
          return wrongSlot.Name == InterfaceModuleSlotName;
      }

      // Electronic modules may be in any slot except "PS" and "00"; modules in no listed group
      // always pass.
      return !articleGroups.Contains("ElectronicModule") || wrongSlot.Name != PowerSupplySlotName && wrongSlot.Name != InterfaceModuleSlotName;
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

      foreach (var module in deviceGraph.GetModulesPluggedInRacks(device))
      {
        Slot slot;

        if (!HasModuleRightSlotPosition(module, out slot, deviceGraph))
        {
          // Only the first misplaced module is reported, with its slot name, and the check then
          // stops.
          ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this, InvolvedObjects = new object[] { slot.Name } });
          
          FactLocator.Retract(device);
          FactLocator.Retract(deviceGraph);
          
          return;
        }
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
