using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.SelectionTool.Business.Calculation.Dc24Volt
{
    /// <summary>
    ///     Calculates Solution considers Infeed for 24V DC infeed for network transitions like SCALANCE XM-400.
    /// </summary>
    internal class Dc24VoltCalculatorNetworkTransitions : Dc24VoltDefaultCalculator
    {
        public Dc24VoltCalculatorNetworkTransitions(IProductService productService) : base(productService)
        {
        }

        /// <summary>
        /// Currents for network transitions are entered by the user, not taken from product data.
        /// </summary>
        public override bool AreCurrentsDefinedByUser => true;

        /// <summary>
        /// Every article except the rack itself needs a 1L interface.
        /// </summary>
        public override bool NeedsNetworkInterface1L(ISolutionGraph solutionGraph, Article article)
        {
            return !(article is Rack);
        }
    }
}
