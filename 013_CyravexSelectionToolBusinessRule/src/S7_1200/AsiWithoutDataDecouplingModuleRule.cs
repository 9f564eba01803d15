namespace Cyravex.SelectionTool.Business.Rules.S7_1200
{
  using System;
  using System.Collections.Generic;
  using System.Linq;

  using Cyravex.Business.Rules;
  using Cyravex.Business.SelectionTool.Helper;
  using Cyravex.Business.SelectionTool.Model;
  using Cyravex.Rule;

  /// <summary>
  /// Checks each ASI master module of a device if it has a data decoupling module for every slave module. (err is a negative value)
  /// </summary>
  public class AsiWithoutDataDecouplingModuleRule : BaseDeviceRuleS71200, IAcknowledgebalRule
  {
    #region Constructors and Destructors

    /// <summary>
    /// Initializes a new instance of the <see cref="AsiWithoutDataDecouplingModuleRule"/> class.
    /// </summary>
    public AsiWithoutDataDecouplingModuleRule()
    {
      // Reported as info only, and the rule can be acknowledged by the user.
      this.RuleType = RuleTypes.Info;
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

      if (device == null)
      {
        // No device found in graph??
        return;
      }

      IEnumerable<Module> modules = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device);
      if (!modules.Any())
      {
        return;
      }

      IEnumerable<Module> masters = modules.Where(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "AsiMaster"));
      if (!masters.Any())
      {
        return;
      }

      IEnumerable<Module> mastersWithAccessories = masters.Where(asiModule => ModuleHelper.GetAccessories(deviceGraph, asiModule).Any());
      if (!mastersWithAccessories.Any())
      {
        return;
      }

      // Counts data decoupling modules attached as direct articles of masters that already have
      // accessories. Masters with no accessories add nothing here.
      int foundAsiAccessoryCount = mastersWithAccessories.SelectMany(master => ArticleHelper.GetDirectArticles(deviceGraph, master)).Count(accessory => ProductService.IsMemberOfArticleGroup(accessory.Mlfb, ArticleProperties.Values.ArticleGroup.DataDecouplingModule));
      // Decoupling modules plugged as modules in a rack also count toward the total, alongside
      // those hanging off masters.
      int moduleCount = modules.Count(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, ArticleProperties.Values.ArticleGroup.DataDecouplingModule));

      // Build up the absolute counter value, we're interested only by the distance (evaluating the absolute value).
      int trueAsiAccessoryCount = foundAsiAccessoryCount + moduleCount - mastersWithAccessories.Count();
      // The sum minus one per master with accessories. For example, 1 attached plus 0 plugged
      // minus 2 masters gives -1, so one module is missing. Zero or more passes.
      if (trueAsiAccessoryCount >= 0)
      {
        // OK
        return;
      }

      // Reports how many decoupling modules are missing as a positive number. The device stays
      // asserted, so later rules still see it.
      this.ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this, InvolvedObjects = new object[] { Math.Abs(trueAsiAccessoryCount) } });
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
