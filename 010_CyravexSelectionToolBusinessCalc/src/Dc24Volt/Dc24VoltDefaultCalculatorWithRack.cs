/*
 * Uses currents entered by the user on the device instead of product data: "ModifiedRatedCurrent"
 * gives the nominal consumption and "ModifiedPeakCurrent" the max. Device data is valid only when
 * both properties are present. A single 1L interface goes to the first CPU or IM found in
 * recursive plug order.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.SelectionTool.Business.Calculation.Dc24Volt
{
  /// <summary>
  /// DC24V network calculator that can be used for articles with installed base unit.
  /// </summary>
  internal class Dc24VoltDefaultCalculatorWithRack : Dc24VoltDefaultCalculator
  {
    public Dc24VoltDefaultCalculatorWithRack(IProductService productService) : base(productService)
    {
    }

    public override bool AreCurrentsDefinedByUser
    {
      get { return true; }
    }

    public override bool SupportsDetailedCalculation
    {
      get { return false; }
    }

    public override double GetCurrentConsumption(ISolutionGraph solutionGraph, NetworkInterface networkInterface)
    {
      return GetDoubleFromPropertiesContainer(solutionGraph.GetDevice(networkInterface), "ModifiedRatedCurrent");
    }

    public override double GetCurrentConsumptionMax(ISolutionGraph solutionGraph, NetworkInterface networkInterface)
    {
      return GetDoubleFromPropertiesContainer(solutionGraph.GetDevice(networkInterface), "ModifiedPeakCurrent");
    }

    public override bool IsDataValid(Device device)
    {
      return device.GetProperty("ModifiedRatedCurrent") != null && device.GetProperty("ModifiedPeakCurrent") != null;
    }

    public override bool NeedsNetworkInterface1L(ISolutionGraph solutionGraph, Article article)
    {
      var device = solutionGraph.GetDevice(article);
      // Every other article gets false; with no CPU or IM, FirstOrDefault yields null and no
      // non-null article matches.
      return (DeviceHelper.GetPluggedModulesRecursively(solutionGraph, device).FirstOrDefault(m => IsCpu(m) || IsIm(m)) == article);
    }
  }
}
