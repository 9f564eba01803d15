namespace Cyravex.SelectionTool.Business.Rules.S7_1200
{
  using System.Linq;

  using Cyravex.Business.SelectionTool.Model;
  using Cyravex.Business.SelectionTool.Services;
  using Cyravex.Rule;
  using Cyravex.Rule.Fact;
  using Cyravex.SelectionTool.Business.Rules.Base;
  using Cyravex.SelectionTool.Business.Rules.S7_1200.Auto;

  /// <summary>
  /// A base rule which will be used for all devices rules of specific device type "S7-1200".
  /// </summary>
  /// <remarks>
  /// This base rule also contains code to retrieve the <see cref="ICalculationService"/> for this specific device type.
  /// </remarks>
  public abstract class BaseDeviceRuleS71200 : BaseDeviceRule
  {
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

      // Device rules wait until the auto rule stage has completed. Until then, all S7-1200 device
      // rules are held back.
      if (!this.FactLocator.Resolve<IRulePassedFact<AllAutoRulesCompletedRule>>(this).Any())
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Gets an instance of the <see cref="ICalculationService" /> used to execute calculation rules.
    /// </summary>
    /// <value>The <see cref="ICalculationService" />.</value>
    /// <exception cref="RuleException"><see cref="IProductService" /> could not be found.</exception>
    protected ICalculationService CalculationService
    {
      get
      {
        // Resolved on every access, so each read builds a calculation service for S7-1200 again.
        IProductService productService = this.FactLocator.ResolveGlobal<IProductService>();

        if (null == productService)
        {
          // Without a product service, neither the device family nor the calculation service can
          // be found. The rule fails with an exception rather than silently passing.
          throw new RuleException(this, "No IProductService");
        }

        return CalculationServiceLocator.GetCalculationService(new DeviceType(DeviceTypes.Controller.S1200, productService.GetDeviceFamily(DeviceTypes.Controller.S1200)), productService);
      }
    }
  }
}
