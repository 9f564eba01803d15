/*
 * Declares current-consumption calculations and network-interface upkeep for devices in an
 * ISolutionGraph. Consumption is offered per network, device and network interface, each in a
 * plain and a Max form, plus per-article 1L variants. Predicates tell whether an article supplies
 * or is supplied by 1L or 2L and whether it needs an interface. The create and remove methods then
 * change the graph to match.
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Units;

// ReSharper disable once CheckNamespace

namespace Cyravex.Business.SelectionTool.Services
{
    public interface IDc24VoltCalculationService
    {
        bool AreCurrentsDefinedByUser(Device device);

        /// <summary>
        /// maxConsumption is a ValueWithUnit, so it carries its unit, while the Get methods below
        /// return bare doubles.
        /// </summary>
        void CreateNetworkInterfaces(ISolutionGraph graph, Device device, ValueWithUnit maxConsumption);

        /// <summary>
        /// Unlike CreateNetworkInterfaces, this creates one interface for a single article and
        /// interface type string and hands it back.
        /// </summary>
        NetworkInterface CreateAndGetNetworkInterface(ISolutionGraph solutionGraph, Article article, string interfaceType);

        IEnumerable<Article> GetArticlesWithMandatorySeparateInfeed(
            ISolutionGraph solutionGraph,
            Device device);

        IEnumerable<Article> GetArticlesWithOptionalSeparateInfeed(
            ISolutionGraph solutionGraph,
            Device device);

        /// <summary>
        /// The overloads differ only in the entity passed, and every one returns a double with no
        /// unit attached.
        /// </summary>
        double GetCurrentConsumption(ISolutionGraph solutionGraph, Network network);

        double GetCurrentConsumption(ISolutionGraph solutionGraph, Device device);

        double GetCurrentConsumption(ISolutionGraph solutionGraph, NetworkInterface networkInterface);

        double GetCurrentConsumption1L(ISolutionGraph solutionGraph, Article article);

        double GetCurrentConsumptionMax(ISolutionGraph solutionGraph, NetworkInterface networkInterface);

        double GetCurrentConsumptionMax(ISolutionGraph solutionGraph, Network network);

        double GetCurrentConsumptionMax(ISolutionGraph solutionGraph, Device device);

        double GetCurrentConsumptionMax1L(ISolutionGraph solutionGraph, Article article);

        /// <summary>
        /// GetLoadCurrent2L pairs with SetLoadCurrent2L below, both working on a per-article double
        /// in the given graph.
        /// </summary>
        double GetLoadCurrent2L(ISolutionGraph solutionGraph, Article article);

        bool IsDataValid(Device device);

        bool IsSuppliedBy1L(ISolutionGraph solutionGraph, Article article);

        bool IsSuppliedBy2L(ISolutionGraph solutionGraph, Article article);

        bool IsSupplyFor1L(ISolutionGraph solutionGraph, Article article);

        bool NeedsNetworkInterface1L(ISolutionGraph solutionGraph, Article article);

        bool NeedsNetworkInterface2L(ISolutionGraph solutionGraph, Article article);

        /// <summary>
        /// Takes a sequence, so several interfaces can be removed in one call.
        /// </summary>
        void RemoveNetworkInterfaces(ISolutionGraph solutionGraph, IEnumerable<NetworkInterface> networkInterfaces);

        void SetLoadCurrent2L(ISolutionGraph solutionGraph, Article article, double value);

        bool SupportsDetailedCalculation(Device device);
    }
}
