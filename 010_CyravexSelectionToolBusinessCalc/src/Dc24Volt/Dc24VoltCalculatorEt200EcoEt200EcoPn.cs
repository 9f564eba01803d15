/*
 * Specializes the default DC24V calculator for ET 200eco: currents are never entered by the user,
 * and any article that is not a Rack gets a 1L network interface.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.SelectionTool.Business.Calculation.Dc24Volt
{
  /// <summary>
  /// Calculates DC24V network for ET 200eco. 
  /// </summary>
  internal class Dc24VoltCalculatorEt200EcoEt200EcoPn : Dc24VoltDefaultCalculator
  {
    public Dc24VoltCalculatorEt200EcoEt200EcoPn(IProductService productService) : base(productService)
    {
    }

    public override bool AreCurrentsDefinedByUser
    {
      get { return false; }
    }

    public override bool NeedsNetworkInterface1L(ISolutionGraph solutionGraph, Article article)
    {
      return !(article is Rack);
    }
  }
}
