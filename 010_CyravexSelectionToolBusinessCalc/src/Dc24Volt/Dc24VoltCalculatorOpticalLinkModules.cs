/*
 * Decides from product data which optical link modules need a 24 V DC 1L network interface; all
 * other behaviour comes from the default calculator.
 */
using Cyravex.Business.SelectionTool.Model;
using static System.Math;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Calculation.Dc24Volt
{
    /// <summary>
    ///     Calculates Solution considers Infeed for 24V DC infeed for optical link modules like SCALANCE XMP-100.
    /// </summary>
    internal class Dc24VoltCalculatorOpticalLinkModules : Dc24VoltDefaultCalculator
    {
        public Dc24VoltCalculatorOpticalLinkModules(IProductService productService) : base(productService)
        {
        }

        public override bool AreCurrentsDefinedByUser => false;

        public override bool NeedsNetworkInterface1L(ISolutionGraph solutionGraph, Article article)
        {
            var voltageType = GetStringFromProductData(article, "VoltageType");
            var voltage = GetDoubleFromProductData(article, "Voltage");
            // Holds only for VoltageType "DC" and a Voltage within double.Epsilon of 24, which
            // amounts to exact equality: 24 DC passes, while 24 AC and 23.9 DC fail.
            return voltageType.AsString(null) == "DC" && Abs(voltage - 24) < double.Epsilon;
        }
    }
}
