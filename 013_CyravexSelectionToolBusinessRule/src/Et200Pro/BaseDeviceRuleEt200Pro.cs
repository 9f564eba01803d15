namespace Cyravex.SelectionTool.Business.Rules.Et200Pro
{
  using System.Linq;

  using Cyravex.Business.SelectionTool.Helper;
  using Cyravex.Business.SelectionTool.Model;
  using Cyravex.Business.SelectionTool.Services;
  using Cyravex.Rule;
  using Cyravex.Rule.Fact;
  using Cyravex.SelectionTool.Business.Rules.Base;
  using Cyravex.SelectionTool.Business.Rules.Et200Pro.Auto;

  /// <summary>
  /// Regelbasis für EINEN Device
  /// Regeln implementieren dieses Interface und werde für eine selektierte CPU ausgeführt
  /// </summary>
  public abstract class BaseDeviceRuleEt200Pro : BaseDeviceRule
  {
    /// <summary>
    /// Gets the calculation service.
    /// </summary>
    /// <value>The calculation service.</value>
    /// <exception cref="RuleException">No IProductService</exception>
    protected ICalculationService CalculationService
    {
      // A new calculation service is resolved on every access, always for the ET200_PRO device
      // type regardless of the selected device.
      get
      {
        var productService = FactLocator.ResolveGlobal<IProductService>();

        if (productService == null)
        {
          throw new RuleException(this, "No IProductService");
        }

        // The device family is looked up from the product service each time this property is read.
        return CalculationServiceLocator.GetCalculationService(new DeviceType("ET200_PRO", productService.GetDeviceFamily("ET200_PRO")), productService);
      }
    }

    /// <summary>
    /// Determines whether [is cpu or im] [the specified module].
    /// </summary>
    /// <param name="module">The module.</param>
    /// <returns><c>true</c> if [is cpu or im] [the specified module]; otherwise, <c>false</c>.</returns>
    protected bool IsCpuOrIm(Article module)
    {
      // An article is treated as CPU or interface module if it belongs to either group.
      return ProductService.IsMemberOfArticleGroup(module.Mlfb, "Interfacemodule") ||
        ProductService.IsMemberOfArticleGroup(module.Mlfb, "Cpu");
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

      // Every ET 200 PRO rule waits until the automatic rules have all reported completion; until
      // that fact exists, the rule is not applied.
      var allAutoRulesFinished = FactLocator.Resolve<IRulePassedFact<AllAutoRulesCompletedRule>>(this).Any();

      if (!allAutoRulesFinished)
      {
        return false;
      }

      return true;
    }

  }
}
