/*
 * Fallback Dc24Volt calculator. Currents are marked as user-defined, no detailed calculation is
 * offered, and no article takes part in 1L supply, either as supplier or as consumer. Consumption
 * for an interface comes from the one article that NetworkHelper maps it to, through the base's 1L
 * helpers.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.SelectionTool.Business.Calculation.Dc24Volt
{
    internal class Dc24VoltDefaultCalculator : Dc24VoltCalculatorBase
    {
        public Dc24VoltDefaultCalculator(IProductService productService) : base(productService)
        {
        }

        public override bool AreCurrentsDefinedByUser => true;

        public override bool SupportsDetailedCalculation => false;

        public override double GetCurrentConsumption(ISolutionGraph solutionGraph, NetworkInterface networkInterface)
        {
            // Only that single article counts, with no rack summing. Dc24VoltCalculatorIwlan
            // inherits this behaviour unchanged.
            var article = NetworkHelper.GetArticleForNetworkInterface(solutionGraph, networkInterface);
            return GetCurrentConsumption1L(article);
        }

        public override double GetCurrentConsumptionMax(ISolutionGraph solutionGraph, NetworkInterface networkInterface)
        {
            var article = NetworkHelper.GetArticleForNetworkInterface(solutionGraph, networkInterface);
            return GetCurrentConsumptionMax1L(article, solutionGraph);
        }

        public override bool IsSuppliedBy1L(ISolutionGraph solutionGraph, Article article)
        {
            return false;
        }

        public override bool IsSupplyFor1L(ISolutionGraph solutionGraph, Article article)
        {
            return false;
        }
    }
}
