namespace Cyravex.SelectionTool.Business.Rules.S7_1200
{
  using System.Collections.Generic;
  using System.Linq;

  using Cyravex.Business.SelectionTool.Model;
  using Cyravex.Rule;

  /// <summary>
  /// The amount of Extension Cables in this device exceed the limit of exactly one
  /// </summary>
  public class ExtensionCableCountExceededRule : BaseDeviceRuleS71200
  {
    #region Constructors and Destructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ExtensionCableCountExceededRule"/> class.
    /// </summary>
    public ExtensionCableCountExceededRule()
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

      // Only accessories count; the same order number used as another article type is ignored.
      IEnumerable<Article> accessories = deviceGraph.GetArticles(device).Where(item => item is Accessory);

      int extCableCount = 0;
      foreach (var accessory in accessories)
      {
        // Only this one order number is counted as an extension cable.
        if (accessory.Mlfb != "6ES7290-6AA30-0XA0")
        {
          continue;
        }

        ++extCableCount;

        // A single cable is allowed. The second one triggers the violation.
        if (extCableCount <= 1)
        {
          continue;
        }

        this.ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this });
        this.FactLocator.Retract(device);
        this.FactLocator.Retract(deviceGraph);
        // Returns after the first violation, so there is at most one report per device, however
        // many extra cables there are.
        return;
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

      // Compares against a string literal, while the other rules use
      // SpecificDeviceType.S7_1200.Entry.
      return this.IterateDevices(d => "S7_1200" == d.DeviceTypeId);
    }
    #endregion
  }
}
