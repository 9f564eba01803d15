/*
 * Uses the default 24 V DC calculation for MS M200D but replaces a base result that is not above
 * zero with a fixed substitute. It requires a 1L interface for every Module.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Calculation.Dc24Volt
{
    /// <summary>
    ///     Calculates Solution considers Infeed for 24V DC infeed for MS M200D.
    /// </summary>
    internal class Dc24VoltCalculatorMsM200D : Dc24VoltDefaultCalculator
    {
        public Dc24VoltCalculatorMsM200D(IProductService productService) : base(productService)
        {
        }

        public override bool AreCurrentsDefinedByUser => false;

        public override double GetCurrentConsumption(ISolutionGraph solutionGraph, NetworkInterface networkInterface)
        {
            var result = base.GetCurrentConsumption(solutionGraph, networkInterface);
            // A base result of zero or less becomes 0.1 A, e.g. an interface with no loads reports
            // 0.1 rather than 0.
            return result > 0.0.As(Unit.Ampere).AsDouble()
                ? result
                : 0.1.As(Unit.Ampere).AsDouble();
        }

        public override double GetCurrentConsumptionMax(ISolutionGraph solutionGraph, NetworkInterface networkInterface)
        {
            var result = base.GetCurrentConsumptionMax(solutionGraph, networkInterface);
            // The same rule applies to the maximum, with 0.3 A as the substitute.
            return result > 0.0.As(Unit.Ampere).AsDouble()
                ? result
                : 0.3.As(Unit.Ampere).AsDouble();
        }

        public override bool NeedsNetworkInterface1L(ISolutionGraph solutionGraph, Article article)
        {
            return article is Module;
        }
    }
}
