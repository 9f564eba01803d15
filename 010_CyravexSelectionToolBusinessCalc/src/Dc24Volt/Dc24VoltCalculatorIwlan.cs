/*
 * Narrows the default Dc24Volt calculator: it keeps the default's consumption and supply rules,
 * but reports currents as not user-defined and requests a 1L interface by voltage type.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.SelectionTool.Business.Calculation.Dc24Volt
{
    internal class Dc24VoltCalculatorIwlan : Dc24VoltDefaultCalculator
    {
        public Dc24VoltCalculatorIwlan(IProductService productService) : base(productService)
        {
        }

        public override bool AreCurrentsDefinedByUser
        {
            get { return false; }
        }

        public override bool NeedsNetworkInterface1L(ISolutionGraph solutionGraph, Article article)
        {
            // The match uses == on strings, so it is exact and case-sensitive; "dc" or "DC "
            // yields false.
            return GetStringFromProductData(article, "VoltageType").AsString() == "DC";
        }
    }
}
