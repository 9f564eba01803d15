/*
 * Keeps the automatically created 24 V DC network interfaces of a power-supply article in step
 * with whether its device carries the auto-redundancy property. For each interface type it
 * compares whether an interface is needed with whether a matching auto-created one already exists.
 * Only when the two differ does it ask the 24 V calculation service to remove or create one. The
 * public entry reports whether either type changed.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.ServiceLocation;
using Cyravex.SelectionTool.Business.Calculation;

namespace Cyravex.SelectionTool.Business.Rules
{
    internal static class Dc24VoltRuleHelper
    {
        private static bool CreateOrRemoveNetworkInterface(IProductService productService, ISolutionGraph solutionGraph, Article article, string interfaceType)
        {
            // Needed and present are worked out on their own, so the two booleans below fully
            // decide what happens.
            var needsItfo = NeedsNetworkInterface(productService, solutionGraph, article, interfaceType);
            var networkInterfaces =
                ArticleHelper.GetDirectNetworkInterfaces(solutionGraph, article)
                    .Where(ni => IsAutomaticInterface(ni, interfaceType))
                    .ToList();
            var hasItfo = networkInterfaces.Any();

            // When need and presence agree, nothing is touched and the calculation service is
            // never resolved.
            if (hasItfo == needsItfo)
                return false;

            var dc24VoltCalculationService = ServiceLocator.Current.GetInstance<CalculationServiceLocator>()
                .GetDc24VoltCalculationService(productService);
            if (hasItfo)
            {
                // Every matching auto-created interface in the list is removed, not just the
                // first.
                dc24VoltCalculationService.RemoveNetworkInterfaces(solutionGraph, networkInterfaces);
            }
            else
            {
                dc24VoltCalculationService.CreateAndGetNetworkInterface(solutionGraph, article, interfaceType);
            }

            return true;
        }

        public static bool CreateOrRemoveNetworkInterfacesForPowerSupply(IProductService productService, ISolutionGraph solutionGraph, Article article)
        {
            // Both results are stored before the || below, so the redundancy check still runs when
            // the first call already changed something.
            var changedItfo = CreateOrRemoveNetworkInterface(productService, solutionGraph, article, "Dc24VoltPowerSupply");
            var changedRedundancy = CreateOrRemoveNetworkInterface(productService, solutionGraph, article, "Dc24VoltRedundancy");
            
            return changedItfo || changedRedundancy;
        }
        
        private static bool IsAutomaticInterface(NetworkInterface networkInterface, string interfaceType)
        {
            // Only interfaces on one of these two network types can count as automatic.
            if (networkInterface.NetworkType != "Dc24Volt" && networkInterface.NetworkType != "Dc24VoltRedundancy")
                return false;

            if (networkInterface.GetProperty("Dc24VoltInterfaceType") as string != interfaceType)
                return false;

            // Interfaces without the CreatedByAutoRule flag are ignored, so they are never removed
            // here and do not satisfy a need.
            return GraphPropertiesHelper.GetBooleanPropery(networkInterface, "CreatedByAutoRule");
        }
        
        private static bool NeedsNetworkInterface(IProductService productService, ISolutionGraph solutionGraph, Article article, string interfaceType)
        {
            var device = solutionGraph.GetDevice(article);

            // Articles outside the PowerSupply group need neither type, so any auto-created ones
            // on them get removed.
            if (!productService.IsMemberOfArticleGroup(article.Mlfb, "PowerSupply"))
                return false;

            var hasRedundancyProperty = Dc24VoltNetworkHelper.GetHasAutoRedundancyProperty(device);

            // A power supply needs exactly one of the two types. Without the redundancy property
            // it needs the plain supply interface, and with it the redundancy one.
            if (interfaceType == "Dc24VoltPowerSupply")
                return !hasRedundancyProperty;
            if (interfaceType == "Dc24VoltRedundancy")
                return hasRedundancyProperty;

            // Any other type string is rejected rather than treated as not needed.
            throw new RuleHelperException("Unknown Type of NetworkInterface.");
        }
    }
}
