/*
 * Computes DC24V 1L and 2L currents for a standalone ET 200SP station. An article can take a 2L
 * infeed only when the base allows it. On top of that it must be a 24 V DC module on a base unit
 * whose order number ends in "B1", a member of device type "ET200_AL", or a module whose base unit
 * has "Einspeisung" set to "Mit". At a 1L interface the current is the article's own 1L draw; at a
 * 2L interface it is summed over a segment of plugged modules. Plug order decides supply: CPUs and
 * IMs are fed by 1L, and modules from the first 2L infeed onward are fed by 2L.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Calculation.Dc24Volt
{
  /// <summary>
  /// Calculates DC24V network for an ET 200SP (alone, without distributor part).
  /// </summary>
  internal class Dc24VoltCalculatorEt200Sp : Dc24VoltCalculatorBase
  {
    public Dc24VoltCalculatorEt200Sp(IProductService productService) : base(productService)
    {
    }

    public override bool AreCurrentsDefinedByUser
    {
      get { return false; }
    }

    protected override IEnumerable<string> InfeedInclusion
    {
      get
      {
        yield return "ElectronicModule";
        yield return "CommunicationModule";
        yield return "MotorStarter";
      }
    }

    public override bool SupportsDetailedCalculation
    {
      get { return true; }
    }

    public override bool CanHaveInfeed2L(ISolutionGraph solutionGraph, Article article)
    {
      // The base check runs first, so a false from the base rules out every ET 200SP-specific rule
      // below.
      if (!base.CanHaveInfeed2L(solutionGraph, article))
      {
        return false;
      }
      // This check runs before the AL and base-unit tests, so a 24 V DC module on a B1 base unit
      // qualifies whatever its base unit's infeed property says.
      if (IsBaseUnitTypeB1WithDc24VModule(solutionGraph, article))
      {
        return true;
      }

      return IsAlArticle(article) || HasBaseUnitWithInfeed(solutionGraph, article);
    }

    public override IEnumerable<Article> GetArticlesWithMandatorySeparateInfeed(ISolutionGraph solutionGraph, Device device)
    {
      // ToList enumerates the base sequence once, so the Contains check below does not run the
      // base query again.
      var fromBase = base.GetArticlesWithMandatorySeparateInfeed(solutionGraph, device).ToList();
      foreach (var article in fromBase)
      {
        yield return article;
      }
      // Only the first AL module in recursive plug order is added, and only if the base did not
      // already return it, so it never appears twice.
      var alModule = DeviceHelper.GetPluggedModulesRecursively(solutionGraph, device).FirstOrDefault(IsAlArticle);
      if (alModule != null && !fromBase.Contains(alModule))
      {
        yield return alModule;
      }
    }

    /// <summary>
    /// Returns null for an article that is not a Module, or for a module with no accessory in the
    /// "BaseUnit" article group; every caller in this class treats null as false.
    /// </summary>
    private Accessory GetBaseUnit(ISolutionGraph solutionGraph, Article article)
    {
      var module = article as Module;
      if (module == null)
      {
        return null;
      }
      return solutionGraph.GetAccessories(module).FirstOrDefault(IsBaseUnit);
    }

    public override double GetCurrentConsumption(ISolutionGraph solutionGraph, NetworkInterface networkInterface)
    {
      // The nominal and max methods share GetCurrentConsumptionInRack and differ only in the
      // per-article 1L selector passed in.
      return GetCurrentConsumptionInRack(solutionGraph, networkInterface, GetCurrentConsumption1L);
    }

    protected override double GetCurrentConsumptionInRack(ISolutionGraph solutionGraph, NetworkInterface networkInterface, System.Func<Article, double> consumption1LSelector)
    {
      var article = NetworkHelper.GetArticleForNetworkInterface(solutionGraph, networkInterface);

      // A 1L interface carries only its own article's 1L draw; an interface that is neither 1L nor
      // 2L contributes 0.
      if (IsNetworkInterface1L(networkInterface))
      {
        return consumption1LSelector(article);
      }
      if (IsNetworkInterface2L(networkInterface))
      {
        // The predicate marks modules without a 2L infeed of their own. Each returned module adds
        // its 2L load current plus its 1L draw; for example, loads of 0.1 and 0.2 with a 1L draw
        // of 0.01 each give 0.32.
        return GetSegmentOfPluggedModules(solutionGraph, article, m => !HasInfeed2L(m)).Sum(m => GetLoadCurrent2L(solutionGraph, m) + consumption1LSelector(m));
      }

      return 0;
    }

    public override double GetCurrentConsumptionMax(ISolutionGraph solutionGraph, NetworkInterface networkInterface)
    {
      return GetCurrentConsumptionInRack(solutionGraph, networkInterface, GetCurrentConsumptionMax1L);
    }

    private bool HasBaseUnitWithInfeed(ISolutionGraph solutionGraph, Article article)
    {
      var baseUnit = GetBaseUnit(solutionGraph, article);
      if (baseUnit == null)
      {
        return false;
      }
      // The base unit's "Einspeisung" property must equal the exact string "Mit"; any other value,
      // or having no base unit, means false.
      return HasInfeedType(baseUnit, "Mit");
    }

    private bool HasInfeedType(Accessory baseUnit, string infeedType)
    {
      return (ProductService.GetArticlePropertyValue(baseUnit.Mlfb, "Einspeisung").AsString() == infeedType);
    }

    private bool IsAlArticle(Article article)
    {
      return ProductService.IsMemberOfDeviceType(article.Mlfb, "ET200_AL");
    }

    private bool IsBaseUnit(Accessory accessory)
    {
      return
        ProductService.IsMemberOfArticleGroup(
          accessory.Mlfb, "BaseUnit");
    }

    private bool IsBaseUnitTypeB1WithDc24VModule(ISolutionGraph solutionGraph, Article article)
    {
      // The voltage must be 24 V and the voltage type "DC" before the base unit's "B1"
      // order-number suffix is examined.
      if (ProductService.GetArticlePropertyValue(article.Mlfb, "Voltage") != ValueWithUnit.Create(24.0, Unit.Volt))
      {
        return false;
      }
      if (ProductService.GetArticlePropertyValue(article.Mlfb, "VoltageType") != ValueWithUnit.Create("DC", Unit.String))
      {
        return false;
      }
      var baseUnit = GetBaseUnit(solutionGraph, article);
      if (baseUnit == null)
      {
        return false;
      }
      return baseUnit.Mlfb.EndsWith("B1");
    }

    /// <summary>
    /// Walks the device's modules in recursive plug order. Meeting a module with a 2L infeed first
    /// returns false, and reaching the article first returns true. Because the infeed check comes
    /// before the identity check, the article's own infeed counts against it. If the article is
    /// never found, the result is true.
    /// </summary>
    private static bool IsBeforeFirstInfeed(ISolutionGraph solutionGraph, Article article)
    {
      var device = solutionGraph.GetDevice(article);
      foreach (var plugged in DeviceHelper.GetPluggedModulesRecursively(solutionGraph, device))
      {
        if (HasInfeed2L(plugged))
        {
          return false;
        }
        if (plugged == article)
        {
          return true;
        }
      }
      return true;
    }

    public override bool IsSuppliedBy1L(ISolutionGraph solutionGraph, Article article)
    {
      // NeedsNetworkInterface1L reuses this, so every CPU and IM gets its own 1L interface.
      return IsCpu(article) || IsIm(article);
    }

    public override bool IsSuppliedBy2L(ISolutionGraph solutionGraph, Article article)
    {
      // For example, with plug order IM, DI, infeed module, DO (assuming only the infeed module
      // has a 2L infeed), the IM and DI are not 2L-supplied, while the infeed module and the DO
      // are.
      return !IsBeforeFirstInfeed(solutionGraph, article);
    }

    public override bool IsSupplyFor1L(ISolutionGraph solutionGraph, Article article)
    {
      // No ET 200SP article acts as a 1L supply in this calculator.
      return false;
    }

    public override bool NeedsNetworkInterface1L(ISolutionGraph solutionGraph, Article article)
    {
      return IsSuppliedBy1L(solutionGraph, article);
    }
  }
}
