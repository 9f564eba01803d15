/*
 * Dc24Volt calculator in which no article is a 1L supply or supplied by 1L. Consumption is a plain
 * sum of the base's per-article 1L values over the articles behind a network interface. An article
 * needs a 1L interface only when its device has no power module among what GetChildren returns
 * with false, and SwitchHelper reports 24 V DC for the article.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Business.Calculation.Switch;

namespace Cyravex.SelectionTool.Business.Calculation.Dc24Volt
{
    internal class Dc24VoltCalculatorSwitch : Dc24VoltCalculatorBase
    {
        public Dc24VoltCalculatorSwitch(IProductService productService) : base(productService)
        {
        }

        public override bool AreCurrentsDefinedByUser => false;

        public override bool SupportsDetailedCalculation => false;

        private static IEnumerable<Article> GetArticlesForCalculation(ISolutionGraph solutionGraph, NetworkInterface networkInterface)
        {
            var article = NetworkHelper.GetArticleForNetworkInterface(solutionGraph, networkInterface);
            // A non-rack article is counted on its own. A rack expands to all racks of its device
            // plus the modules found recursively. Distinct stops an article reached both ways from
            // being counted twice.
            if (!(article is Rack))
            {
                return Enumerable.Repeat(article, 1);
            }

            var device = solutionGraph.GetDevice(article);
            var racks = solutionGraph.GetRacks(device);
            var modules = DeviceHelper.GetPluggedModulesRecursively(solutionGraph, device);
            return racks.OfType<Article>().Concat(modules).Distinct();
        }

        public override double GetCurrentConsumption(ISolutionGraph solutionGraph, NetworkInterface networkInterface)
        {
            return GetArticlesForCalculation(solutionGraph, networkInterface).Sum(a => GetCurrentConsumption1L(a));
        }

        public override double GetCurrentConsumptionMax(ISolutionGraph solutionGraph, NetworkInterface networkInterface)
        {
            // Unlike GetCurrentConsumption, the max variant also passes the graph to
            // GetCurrentConsumptionMax1L.
            return GetArticlesForCalculation(solutionGraph, networkInterface).Sum(a => GetCurrentConsumptionMax1L(a, solutionGraph));
        }

        private bool HasPowerModule(ISolutionGraph solutionGraph, Device device)
        {
            return solutionGraph.GetChildren<Article>(device, false).Any(IsPowerModule);
        }

        public override bool IsSuppliedBy1L(ISolutionGraph solutionGraph, Article article)
        {
            return false;
        }

        public override bool IsSupplyFor1L(ISolutionGraph solutionGraph, Article article)
        {
           return false;
        }

        public override bool NeedsNetworkInterface1L(ISolutionGraph solutionGraph, Article article)
        {
            var device = solutionGraph.GetDevice(article);
            return HasPowerModule(solutionGraph, device) ? false : SwitchHelper.HasVoltageDc24Volt(ProductService, article);
        }
    }
}
