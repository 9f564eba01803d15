namespace Cyravex.SelectionTool.Business.Rules.Et200Pro
{
  using System.Collections.Generic;
  using System.Linq;
  using Cyravex.Business.SelectionTool.Helper;
  using Cyravex.Business.SelectionTool.Model;
  using Cyravex.Rule;
  using Cyravex.SelectionTool.Business.Calculation;
  using Cyravex.SelectionTool.Business.Calculation.IoSystems;
  using Cyravex.SelectionTool.Business.Rules.Base;

  /// <summary>
  /// prüft, ob ein FU rechts von einem Schaltgerätebaustein in einer Überlastgruppe gesteckt ist
  /// </summary>
  public class FrequencyConRightFromDisconModRule : BaseDeviceRuleEt200Pro
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="FrequencyConRightFromDisconModRule"/> class.
    /// </summary>
    public FrequencyConRightFromDisconModRule()
    {
      RuleType = "Error";
    }

    /// <summary>
    /// Gets the disconnecting group by module.
    /// </summary>
    /// <param name="disconnectingGroups">The disconnecting groups.</param>
    /// <param name="module">The module.</param>
    /// <returns>the module group</returns>
    private static DisconnectingGroupModule GetDisconnectingGroupByModule(IEnumerable<DisconnectingGroupModule> disconnectingGroups, Module module)
    {
      // Only groups whose module list is non-null and non-empty are considered; the first group
      // containing the module wins, and null is returned when none holds it.
      return disconnectingGroups.Select(disconnectingGroup => new
                                                                {
                                                                  disconnectingGroup,
                                                                  modules = disconnectingGroup.Modules
                                                                }).Where(a => a.modules != null && a.modules.Any() && a.modules.Contains(module))
        .Select(a => a.disconnectingGroup).FirstOrDefault();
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

      // The list includes modules from the "Failsafe" article group as well as frequency
      // converters, so both are checked against the disconnect module; the final argument is
      // passed as true here.
      var modulesWithFrequencyConverters = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(device, new List<string> { "FrequencyConverter", "Failsafe" }, deviceGraph, ProductService, true).ToList();

      if (!modulesWithFrequencyConverters.Any())
      {
        return;
      }

      // Groups are fetched once, after the early exit, and materialised so each converter's lookup
      // reuses the same list.
      var disconnectinGroups = CalculationServiceEt200Pro.GetDisconnectionGroups(device, deviceGraph, ProductService).ToList();

      foreach (var frequencyConverter in modulesWithFrequencyConverters)
      {
        var disconnectingGroupByModule = GetDisconnectingGroupByModule(disconnectinGroups, frequencyConverter);

        if (null != disconnectingGroupByModule)
        {
          // Sorting by slot makes the first matching disconnect module the leftmost one in the
          // group, so the comparison below is against the lowest disconnect slot.
          var disconnectingSortedGroup = SortDisconnectingGroupBySlot(deviceGraph, disconnectingGroupByModule).ToList();

          if (!disconnectingSortedGroup.Any())
          {
            continue;
          }

          var disconnectModule = disconnectingSortedGroup.FirstOrDefault(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "DisconnectionModule"));

          if (null == disconnectModule)
          {
            // kein Schaltgerät auf Spleißgruppe vorhanden
            continue;
          }

          var slotDisconModule = ArticleHelper.GetSlot(deviceGraph, disconnectModule);

          if (null == slotDisconModule)
          {
            throw new RuleException(this, "a plugged module has no slot.");
          }

          var slotModuleFreqCon = ArticleHelper.GetSlot(deviceGraph, frequencyConverter);

          if (null == slotModuleFreqCon)
          {
            throw new RuleException(this, "a plugged module has no slot.");
          }

          // Strictly greater: a converter left of the disconnect module passes, and one in the
          // same slot position never triggers. For example, converter in position 5 and disconnect
          // in position 3 is flagged.
          if (slotModuleFreqCon.SlotPositionInRack > slotDisconModule.SlotPositionInRack)
          {
            ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this });
            // Retracting the device and graph after the violation stops further matching on them;
            // later converters in the loop may still add violations.
            FactLocator.Retract(device);
            FactLocator.Retract(deviceGraph);
          }
        }
      }
    }

    /// <summary>
    /// Sorts the disconnecting group by slot.
    /// </summary>
    /// <param name="solutionGraph">The solution graph.</param>
    /// <param name="disconnectingGroup">The disconnecting group.</param>
    /// <returns>
    /// the sorted module list
    /// </returns>
    private IEnumerable<Module> SortDisconnectingGroupBySlot(ISolutionGraph solutionGraph, DisconnectingGroupModule disconnectingGroup)
    {
      var slotModuleDic = new Dictionary<Slot, Module>();

      foreach (var module in disconnectingGroup.Modules)
      {
        var slot = ArticleHelper.GetSlot(solutionGraph, module);

        if (null == slot)
        {
          throw new RuleException(this, "a plugged module has no slot.");
        }

        // Dictionary.Add throws if two modules resolve to the same Slot key.
        slotModuleDic.Add(slot, module);
      }

      // Ordering is by rack position only; the sequence is lazy and is materialised by the
      // caller's ToList.
      return slotModuleDic.OrderBy(item => item.Key.SlotPositionInRack).Select(item => item.Value);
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
