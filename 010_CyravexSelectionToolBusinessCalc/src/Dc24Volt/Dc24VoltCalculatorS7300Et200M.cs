/*
 * Computes DC24V 1L currents for S7-300 and ET 200M racks through the base rack calculation; no
 * article is fed by 2L. A module in the "PowerSupply" group acts as the 1L source, and when any
 * such module is plugged in the racks, no article needs its own 1L interface. Otherwise only the
 * first CPU or IM in the racks' module order gets one. Articles are fed by 1L when they are CPUs
 * or IMs, or when their product data has a "CurrentConsumptionMax" above 0.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.SelectionTool.Business.Calculation.Dc24Volt
{
  /// <summary>
  /// Calculates DC24V network for S7300 and ET 200M devices.
  /// </summary>
  internal class Dc24VoltCalculatorS7300Et200M : Dc24VoltCalculatorBase
  {
    public Dc24VoltCalculatorS7300Et200M(IProductService productService) : base(productService)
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
        yield return "CpuCompact";
        yield return "DigitalOutput";
        yield return "DigitalInputOutput";
      }
    }

    public override bool SupportsDetailedCalculation
    {
      get { return true; }
    }

    private bool CanHaveInterface1L(Article article)
    {
      return IsCpu(article) || IsIm(article);
    }

    private static IEnumerable<Module> GetAllPluggedModules(ISolutionGraph solutionGraph, Article article)
    {
      var device = solutionGraph.GetDevice(article);
      return DeviceHelper.GetModulesPluggedInRacks(solutionGraph, device);
    }

    public override double GetCurrentConsumption(ISolutionGraph solutionGraph, NetworkInterface networkInterface)
    {
      return GetCurrentConsumptionInRack(solutionGraph, networkInterface, GetCurrentConsumption1L);
    }

    public override double GetCurrentConsumptionMax(ISolutionGraph solutionGraph, NetworkInterface networkInterface)
    {
      return GetCurrentConsumptionInRack(solutionGraph, networkInterface, GetCurrentConsumptionMax1L);
    }

    private bool IsPowerSupply(Article article)
    {
      return ProductService.IsMemberOfArticleGroup(article.Mlfb, "PowerSupply");
    }

    public override bool IsSuppliedBy1L(ISolutionGraph solutionGraph, Article article)
    {
      if (CanHaveInterface1L(article))
      {
        return true;
      }

      // Other modules count as 1L consumers only when their max current is above 0; a value of 0.0
      // leaves them out.
      return GetDoubleFromProductData(article, "CurrentConsumptionMax") > 0.0;
    }

    public override bool IsSuppliedBy2L(ISolutionGraph solutionGraph, Article article)
    {
      return false;
    }

    public override bool IsSupplyFor1L(ISolutionGraph solutionGraph, Article article)
    {
      return IsPowerSupply(article);
    }

    public override bool NeedsNetworkInterface1L(ISolutionGraph solutionGraph, Article article)
    {
      // The module list is built once, so the power-supply check and the first CPU or IM search
      // scan the same list.
      var plugged = GetAllPluggedModules(solutionGraph, article).ToList();
      if (plugged.Any(IsPowerSupply))
      {
        return false;
      }
      // For example, with racks holding an IM and then a CPU, only the IM gets true. With no CPU
      // or IM, FirstOrDefault yields null and no non-null article matches.
      return (article == plugged.FirstOrDefault(CanHaveInterface1L));
    }
  }
}
