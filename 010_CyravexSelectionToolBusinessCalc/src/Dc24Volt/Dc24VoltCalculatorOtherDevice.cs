/*
 * Handles devices outside the solution by reading currents from the device's own property
 * container instead of product data. The nominal current comes from "OtherDeviceNominalCurrent"
 * and the maximum from "OtherDevicePeakCurrent". The same peak value also decides whether an
 * article needs a 1L interface.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.SelectionTool.Business.Calculation.Dc24Volt
{
  /// <summary>
  /// Calculates DC24V network for devices that are not part of solution.
  /// Eg.: Device containing only non-selectable article won't be part of solution at all.
  /// </summary>
  internal class Dc24VoltCalculatorOtherDevice : Dc24VoltDefaultCalculator
  {
    public Dc24VoltCalculatorOtherDevice(IProductService productService) : base(productService)
    {
    }

    public override bool AreCurrentsDefinedByUser
    {
      get { return false; }
    }

    public override double GetCurrentConsumption(ISolutionGraph solutionGraph, NetworkInterface networkInterface)
    {
      // The interface is resolved to its device, so every interface on the same device reports the
      // same current.
      var device = solutionGraph.GetDevice(networkInterface);
      return GetNominalCurrent(device);
    }

    public override double GetCurrentConsumptionMax(ISolutionGraph solutionGraph, NetworkInterface networkInterface)
    {
      var device = solutionGraph.GetDevice(networkInterface);
      return GetPeakCurrent(device);
    }

    private static double GetNominalCurrent(Device device)
    {
      return GetDoubleFromPropertiesContainer(device, "OtherDeviceNominalCurrent");
    }

    private static double GetPeakCurrent(Device device)
    {
      return GetDoubleFromPropertiesContainer(device, "OtherDevicePeakCurrent");
    }

    public override bool NeedsNetworkInterface1L(ISolutionGraph solutionGraph, Article article)
    {
      var device = solutionGraph.GetDevice(article);
      var peakCurrent = GetPeakCurrent(device);
      // Only a peak current strictly above 0 creates the interface; a peak of 0 means no 1L
      // interface even when a nominal current is set.
      return peakCurrent > 0;
    }
  }
}
