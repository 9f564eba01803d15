/*
 * Gives a network-security article a 1L network interface only when its product data reports
 * voltage type "DC" and a voltage of 24; currents are never entered by the user.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.SelectionTool.Business.Calculation.Dc24Volt
{
  /// <summary>
  /// Calculates DC24V network for Network security.
  /// </summary>
  internal class Dc24VoltCalculatorNetworkSecurity : Dc24VoltDefaultCalculator
  {
    public Dc24VoltCalculatorNetworkSecurity(IProductService productService) : base(productService)
    {
    }

    public override bool AreCurrentsDefinedByUser
    {
      get { return false; }
    }

    public override bool NeedsNetworkInterface1L(ISolutionGraph solutionGraph, Article article)
    {
      var voltageType = GetStringFromProductData(article, "VoltageType");
      var voltage = GetDoubleFromProductData(article, "Voltage");
      // Testing the absolute difference against double.Epsilon amounts to an exact match on 24.0,
      // so a value such as 24.0000001 fails.
      return (voltageType.AsString() == "DC") && (System.Math.Abs(voltage - 24.0) < double.Epsilon);
    }
  }
}
