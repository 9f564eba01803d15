/*
 * Computes 24 V DC current consumption for ET 200S network interfaces. Typical and maximum figures
 * share one rack routine and differ only in the per-article 1L selector passed to it. A 1L
 * interface draws the value of its own article, while a 2L interface draws a sum over a segment of
 * plugged modules. Only CPUs and interface modules are supplied by 1L. Nothing is supplied by 2L,
 * and nothing acts as a 1L supply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Calculation.Dc24Volt
{
    /// <summary>
    ///     Calculates Solution considers Infeed for 24V DC infeed for module et200s.
    /// </summary>
    internal class Dc24VoltCalculatorEt200S : Dc24VoltCalculatorBase
    {
        public Dc24VoltCalculatorEt200S(IProductService productService) : base(productService)
        {
        }

        /// <summary>
        /// Currents come from this calculation, not from user input.
        /// </summary>
        public override bool AreCurrentsDefinedByUser => false;

        /// <summary>
        /// Article group names given to the base calculator as its infeed exclusion and inclusion
        /// lists; how they are applied is decided by the base class.
        /// </summary>
        protected override IEnumerable<string> InfeedExclusion
        {
            get { yield return "WithoutSumCurrent"; }
        }

        protected override IEnumerable<string> InfeedInclusion
        {
            get
            {
                yield return "DigitalOutput";
                yield return "DigitalInputOutput";
                yield return "FunctionModule";
            }
        }

        public override bool SupportsDetailedCalculation { get; } = true;

        public override double GetCurrentConsumption(ISolutionGraph solutionGraph,
            NetworkInterface networkInterface)
        {
            // Typical consumption runs the rack routine with GetCurrentConsumption1L as the
            // per-article selector.
            return GetCurrentConsumptionInRack(solutionGraph, networkInterface, GetCurrentConsumption1L);
        }

        /// <summary>
        /// Dispatches on the kind of interface; an interface that is neither 1L nor 2L yields 0.
        /// </summary>
        protected override double GetCurrentConsumptionInRack(ISolutionGraph solutionGraph,
            NetworkInterface networkInterface,
            Func<Article, double> consumption1LSelector)
        {
            var articleForNetworkInterface = NetworkHelper.GetArticleForNetworkInterface(solutionGraph,
                networkInterface);
            if (IsNetworkInterface1L(networkInterface))
            {
                return consumption1LSelector.Invoke(articleForNetworkInterface);
            }
            if (IsNetworkInterface2L(networkInterface))
            {
                // For 2L, the segment is taken from the interface's article using a predicate that
                // is true for modules without their own 2L infeed. Each module in it adds its 2L
                // load current plus its selector value, e.g. two modules with 0.5 and 0.01 each
                // give 1.02.
                return GetSegmentOfPluggedModules(solutionGraph, articleForNetworkInterface,
                        m => !HasInfeed2L(m))
                    .Sum(m => GetLoadCurrent2L(solutionGraph, m) + consumption1LSelector(m));
            }
            return 0;
        }

        public override double GetCurrentConsumptionMax(ISolutionGraph solutionGraph,
            NetworkInterface networkInterface)
        {
            // Maximum consumption takes the same path with GetCurrentConsumptionMax1L, so typical
            // and maximum stay structurally in step.
            return GetCurrentConsumptionInRack(solutionGraph, networkInterface, GetCurrentConsumptionMax1L);
        }

        public override bool IsSuppliedBy1L(ISolutionGraph solutionGraph, Article article)
        {
            return IsCpu(article) || IsIm(article);
        }

        public override bool IsSuppliedBy2L(ISolutionGraph solutionGraph, Article article)
        {
            return false;
        }

        public override bool IsSupplyFor1L(ISolutionGraph solutionGraph, Article article)
        {
            return false; // This device does not supply modules
        }

        public override bool NeedsNetworkInterface1L(ISolutionGraph solutionGraph, Article article)
        {
            // An article needs a 1L interface exactly when IsSuppliedBy1L holds, that is for CPUs
            // and interface modules.
            return IsSuppliedBy1L(solutionGraph, article);
        }
    }
}
