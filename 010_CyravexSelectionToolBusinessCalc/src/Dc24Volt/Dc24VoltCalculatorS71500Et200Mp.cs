/*
 * Decides 1L and 2L supply roles for articles in a device's racks and passes consumption to the
 * base's GetCurrentConsumptionInRack. Roles come from ProductService article groups and
 * properties. Power modules are supply for 1L. Members of InternalAndExternalCurrentCombined are
 * supplied by 2L and never by 1L. A 2L infeed also requires a 24 V DC digital output. At most one
 * article per device gets a 1L interface: the first plugged module that can take one. None gets it
 * once any power module is plugged.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.SelectionTool.Business.Calculation.Dc24Volt
{
    internal class Dc24VoltCalculatorS71500Et200Mp : Dc24VoltCalculatorBase
    {
        public Dc24VoltCalculatorS71500Et200Mp(IProductService productService) : base(productService)
        {
        }

        public override bool AreCurrentsDefinedByUser => false;

        protected override IEnumerable<string> InfeedInclusion
        {
            get
            {
                yield return "DigitalOutput";
                yield return "DigitalInputOutput";
                yield return "InternalAndExternalCurrentCombined";
            }
        }

        public override bool CanHaveInfeed2L(ISolutionGraph solutionGraph, Article article)
        {
            // The base check runs first, so the two property lookups happen only for articles the
            // base already allows. NumberValueIsEqual(24) and the exact, case-sensitive "DC"
            // string must both match.
            if (!base.CanHaveInfeed2L(solutionGraph, article))
            {
                return false;
            }
            var outputVoltage = ProductService.GetArticlePropertyValue(article.Mlfb, "DigitalOutputVoltage");
            var outputVoltageType = ProductService.GetArticlePropertyValue(article.Mlfb, "DigitalOutputVoltageType");
            return outputVoltage.NumberValueIsEqual(24) && outputVoltageType.AsString() == "DC";
        }

        protected override bool CanHaveLoadCurrent2L(ISolutionGraph graph, Article article)
        {
            // Load current on 2L follows the infeed rule exactly, so a change to CanHaveInfeed2L
            // changes both.
            return CanHaveInfeed2L(graph, article);
        }

        public override bool SupportsDetailedCalculation => true;

        private bool CanHaveInterface1L(Article article)
        {
            // CPUs and IMs qualify by their SupplyVoltageConnected property alone. Any other
            // article must be in PowerSupply and must not count as a 230V supply.
            if (IsCpu(article) || IsIm(article))
            {
                return GetBoolFromArticleProperties(article, "SupplyVoltageConnected");
            }
            return !IsPowerSupply230Volt(article) && IsPowerSupply(article);
        }

        private static IEnumerable<Module> GetAllPluggedModules(ISolutionGraph solutionGraph, Article article)
        {
            return DeviceHelper.GetModulesPluggedInRacks(solutionGraph, solutionGraph.GetDevice(article));
        }

        public override double GetCurrentConsumption(ISolutionGraph solutionGraph, NetworkInterface networkInterface)
        {
            return GetCurrentConsumptionInRack(solutionGraph, networkInterface, GetCurrentConsumption1L);
        }

        public override double GetCurrentConsumptionMax(ISolutionGraph solutionGraph, NetworkInterface networkInterface)
        {
            return GetCurrentConsumptionInRack(solutionGraph, networkInterface, GetCurrentConsumptionMax1L);
        }

        private bool IsInternalIntegratedInLoad(Article article)
        {
            return ProductService.IsMemberOfArticleGroup(article.Mlfb, "InternalAndExternalCurrentCombined");
        }

        private bool IsPowerSupply(Article article)
        {
            return ProductService.IsMemberOfArticleGroup(article.Mlfb, "PowerSupply");
        }

        private bool IsPowerSupply230Volt(Article article)
        {
            // Members of Powermodule are never treated as 230V supplies, even when they are also
            // listed in PowerSupply230V.
            if (ProductService.IsMemberOfArticleGroup(article.Mlfb, "Powermodule"))
            {
                return false;
            }
            return ProductService.IsMemberOfArticleGroup(article.Mlfb, "PowerSupply230V");
        }

        public override bool IsSuppliedBy1L(ISolutionGraph solutionGraph, Article article)
        {
            // The order of checks decides the result. The 2L group exits first, then power modules
            // and 230V supplies. PowerSupply members follow, then the CPU/IM property, and last
            // any article whose CurrentConsumptionMax is above 0. For example, a plain module with
            // CurrentConsumptionMax 0 returns false.
            if (IsInternalIntegratedInLoad(article))
            {
                return false;
            }
            if (IsPowerModule(article) || IsPowerSupply230Volt(article))
            {
                return false;
            }
            if (IsPowerSupply(article))
            {
                return true;
            }
            if (IsCpu(article) || IsIm(article))
            {
                return GetBoolFromArticleProperties(article, "SupplyVoltageConnected");
            }
            return GetDoubleFromProductData(article, "CurrentConsumptionMax") > 0d;
        }

        public override bool IsSuppliedBy2L(ISolutionGraph solutionGraph, Article article)
        {
            return IsInternalIntegratedInLoad(article);
        }

        public override bool IsSupplyFor1L(ISolutionGraph solutionGraph, Article article)
        {
            return IsPowerModule(article);
        }

        public override bool NeedsNetworkInterface1L(ISolutionGraph solutionGraph, Article article)
        {
            // ToList enumerates the modules once, because the list is scanned twice.
            // FirstOrDefault returns null when no module qualifies, so then no plugged article
            // matches.
            var allPluggedModules = GetAllPluggedModules(solutionGraph, article).ToList();
            if (allPluggedModules.Any(IsPowerModule))
            {
                return false;
            }
            return article == allPluggedModules.FirstOrDefault(CanHaveInterface1L);
        }
    }
}
