/*
 * Dc24Volt calculator that reads article roles from ProductService article groups, looked up by
 * Mlfb, and hands consumption to the base's GetCurrentConsumptionInRack. Articles in
 * PowerSupply230V count as supply for 1L. CPUs that are also in PowerModule24V count as supplied
 * by 1L. A CPU needs its own 1L interface only when no PowerSupply member is plugged in its
 * device's racks. The nominal and max entry points differ only in the per-article base function
 * they pass along.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.SelectionTool.Business.Calculation.Dc24Volt
{
    internal class Dc24VoltCalculatorS71200 : Dc24VoltCalculatorBase
    {
        public Dc24VoltCalculatorS71200(IProductService productService) : base(productService)
        {
        }

        public override bool AreCurrentsDefinedByUser => false;

        public override bool SupportsDetailedCalculation => true;

        /// <summary>
        /// This is an iterator property, so each read yields a fresh sequence of the four group
        /// names, in the order of the yield statements.
        /// </summary>
        protected override IEnumerable<string> InfeedInclusion
        {
            get
            {
                yield return "Cpu";
                yield return "Signalboard";
                yield return "DigitalOutput";
                yield return "DigitalInputOutput";
            }
        }

        public override double GetCurrentConsumption(ISolutionGraph solutionGraph, NetworkInterface networkInterface)
        {
            return GetCurrentConsumptionInRack(solutionGraph, networkInterface, GetCurrentConsumption1L);
        }

        public override double GetCurrentConsumptionMax(ISolutionGraph solutionGraph, NetworkInterface networkInterface)
        {
            return GetCurrentConsumptionInRack(solutionGraph, networkInterface, GetCurrentConsumptionMax1L);
        }

        private bool IsPowerModule24V(Article article)
        {
            return ProductService.IsMemberOfArticleGroup(article.Mlfb, "PowerModule24V");
        }

        private bool IsPowerSupply230Volt(Article article)
        {
            return ProductService.IsMemberOfArticleGroup(article.Mlfb, "PowerSupply230V");
        }

        public override bool IsSuppliedBy1L(ISolutionGraph solutionGraph, Article article)
        {
            // Both tests must hold: a CPU outside PowerModule24V, or a PowerModule24V member that
            // is not a CPU, gets false.
            return IsCpu(article) && IsPowerModule24V(article);
        }

        public override bool IsSupplyFor1L(ISolutionGraph solutionGraph, Article article)
        {
            return IsPowerSupply230Volt(article);
        }

        public override bool NeedsNetworkInterface1L(ISolutionGraph solutionGraph, Article article)
        {
            // A non-CPU needs the interface only if it is a 24V power module. For a CPU, All is
            // true on an empty sequence, so a CPU with nothing plugged in its racks also needs it.
            if (!IsCpu(article))
            {
                return IsPowerModule24V(article);
            }

            var device = solutionGraph.GetDevice(article);
            return DeviceHelper.GetModulesPluggedInRacks(solutionGraph, device).All(module => !IsPowerSupply(module));
        }

        private bool IsPowerSupply(Article article)
        {
            return ProductService.IsMemberOfArticleGroup(article.Mlfb, "PowerSupply");
        }
    }
}
