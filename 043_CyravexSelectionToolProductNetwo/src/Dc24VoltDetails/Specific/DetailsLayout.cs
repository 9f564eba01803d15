/*
 * Base for the per-device 24 V DC details tables. For picks a concrete layout from the device type
 * id, the constructor resolves the calculation, product and locale services, and GetNetworks
 * groups the module columns into network blocks for the 1L or 2L circuit. For 2L, the flat module
 * list is cut into segments that start at a module with infeed selected. Each segment's power
 * supply is looked up through its Dc24Volt 2L interfaces, and an Ok, Warning or Error state is
 * derived from the segment's first module. Subclasses only supply the rows (GetCircuits) and the
 * cell values (GetCellData).
 */
using System;
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Product.NetworkConfigurator.Dc24VoltDetails.Controls;
using Cyravex.SelectionTool.Product.NetworkConfigurator.Dc24VoltDetails.ViewModels;
using Cyravex.Base.Locale;
using Cyravex.ServiceLocation;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections;
using Cyravex.Business.SelectionTool.Model.Helper;
using System.Collections.Generic;
using NetworkHelper = Cyravex.Business.SelectionTool.Model.Network.NetworkHelper;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Dc24VoltDetails.Specific
{
    internal abstract class DetailsLayout
    {
        private const string TextIdOver40Volt = "NetworkConfigurator.Dc24VoltPopup.Over40Volt";
        private const string TextIdPowerSupplyInsufficient = "NetworkConfigurator.Dc24VoltPopup.PowerSupplyInsufficient";

        /// <summary>
        /// Any device type id not listed, including null, falls back to DefaultLayout.
        /// </summary>
        public static DetailsLayout For(Cyravex.Business.SelectionTool.Model.ISolutionGraph graph, Device device, IEnumerable<ModuleColumn> moduleColumns)
        {
            switch (device.DeviceTypeId)
            {
                case "S7_1200":
                    return new LayoutS71200(graph, device, moduleColumns);
                case "ET200_AL":
                    return new LayoutEt200Al(graph, device, moduleColumns);
                case "ET200_SP":
                    return new LayoutEt200Sp(graph, device, moduleColumns);
                case "ET200_S":
                    return new LayoutEt200S(graph, device, moduleColumns);
                default:
                    return new DefaultLayout(graph, device, moduleColumns);
            }
        }

        /// <summary>
        /// First throws InvalidOperationException when the module has no Dc24Volt 2L interface.
        /// Without a network, the module's own sum is used, taking the modified value if one was
        /// entered. Without a power supply, the network consumption is used. In both of those cases
        /// the result only warns above 40. Only when a power supply exists is its capacity checked,
        /// giving Ok or Error.
        /// </summary>
        private ErrorStateViewModel GetErrorStatus2L(ModuleColumn module)
        {
            NetworkInterface networkInterface = NetworkHelper.GetNetworkInterfaces(this.Graph, (Article)module.Module)
                             .Where(ni => HasDc24VoltType(ni, "Dc24Volt2L")).First();
            Network network = NetworkHelper.GetNetwork(this.Graph, networkInterface);

            if (null == network)
                return WarnOver40Volt(module.ModifiedLoadCurrentSum.HasModified 
                    ? module.ModifiedLoadCurrentSum.ModifiedValue 
                    : module.ModifiedLoadCurrentSum.Value);

            double newCurrentConsumption = this.GetNewTotalConsumption(network);

            Device psu = Dc24VoltNetworkHelper.GetPowerSupply(network);
            if (null == psu)
                return WarnOver40Volt(newCurrentConsumption);

            // The same consumption value fills both figures of the info object, each with its flag
            // set to true.
            CurrentConsumptionInfo info = new CurrentConsumptionInfo(newCurrentConsumption, true, newCurrentConsumption, true);
            if (Dc24VoltNetworkHelper.IsPowerSupplySufficient(this.Graph, psu, info))
                return new ErrorStateViewModel("Ok", null);
            return new ErrorStateViewModel("Error", TextIdPowerSupplyInsufficient);
        }

        /// <summary>
        /// ToList snapshots the module sequence so later enumerations see a fixed set.
        /// ProductService must be resolved before CalculationService because the Dc24Volt
        /// calculation service is created from it. ServiceLocator.Current has to provide every
        /// service asked for here.
        /// </summary>
        protected DetailsLayout(Cyravex.Business.SelectionTool.Model.ISolutionGraph graph, Device device, IEnumerable<ModuleColumn> modules)
        {
            this.Modules = modules.ToList();
            this.Graph = graph;
            this.Device = device;
            var locator = ServiceLocator.Current.GetInstance<ICalculationServiceLocator>();
            this.ProductService = ServiceLocator.Current.GetInstance<IProductService>();
            this.CalculationService = locator.GetDc24VoltCalculationService(this.ProductService);
            this.Culture = ServiceLocator.Current.GetInstance<ILocaleAppComponent>().CurrentCulture;
        }

        /// <summary>
        /// Circuits other than 1L and 2L yield nothing.
        /// </summary>
        public virtual IEnumerable<IDetailsNetwork> GetNetworks(CircuitViewModel circuitViewModel)
        {
            if (circuitViewModel.Circuit == Circuits.Circuit1L)
            {
                List<ModuleColumn> modulesConsumptionsFrom1L = new List<ModuleColumn>();
                foreach (ModuleColumn module in Modules)
                {
                    bool isSuppliedBy1L = CalculationService.IsSuppliedBy1L(this.Graph, (Article)module.Module);
                    bool isSupply1L = CalculationService.IsSupplyFor1L(this.Graph, (Article)module.Module);

                    if (isSupply1L || isSuppliedBy1L)
                    {
                        modulesConsumptionsFrom1L.Add(module);
                    }
                }

                // No network block is shown for 1L when no module either supplies it or draws from
                // it.
                if (!modulesConsumptionsFrom1L.Any())
                    yield break;

                // The flag is true when at least one module supplies 1L. The power supply article
                // comes from the device's own connected 1L interfaces, not from the modules, and
                // is null when none is found.
                bool hasPsuPowerSupply = Modules.Any(m => CalculationService.IsSupplyFor1L(this.Graph, (Article)m.Module));
                var connectedNetworkInterfaces = NetworkHelper.GetConnectedNetworkInterfaces(this.Graph, this.Device)
                                                              .Where(ni => HasDc24VoltType(ni, "Dc24Volt1L"));
                string psuArticleMlfb = this.GetPowerSupply(connectedNetworkInterfaces)?.Mlfb;
                yield return new DetailsNetwork(modulesConsumptionsFrom1L, psuArticleMlfb, hasPsuPowerSupply);
            }
            else if (circuitViewModel.Circuit == Circuits.Circuit2L)
            {
                // Sub-module columns are flattened in with their parents and only ModuleColumn
                // items are kept, so a 2L segment can include sub-modules.
                foreach (IDetailsNetwork detailsNetwork in GetNetworks2L(this.Modules.SelectMany(m => m.Yield().Concat(m.SubModules)).OfType<ModuleColumn>()))
                    yield return detailsNetwork;
            }
        }

        protected IDc24VoltCalculationService CalculationService { get; }
        protected CultureInfo Culture { get; }
        protected Device Device { get; }
        protected ISolutionGraph Graph { get; }
        protected IEnumerable<ModuleColumn> Modules { get; }
        protected IProductService ProductService { get; }

        /// <summary>
        /// Yields one DetailsNetwork per segment. The power-supply flag is always false for 2L, and
        /// the status and text id come from the segment's first module.
        /// </summary>
        protected IEnumerable<IDetailsNetwork> GetNetworks2L(IEnumerable<ModuleColumn> modules)
        {
            foreach (IList<ModuleColumn> segment in GetSegments2L(modules))
            {
                IEnumerable<NetworkInterface> networkInterfaces = segment
                    .SelectMany(m => GetNetworkInterfaces(m))
                    .Where(ni => HasDc24VoltType(ni, "Dc24Volt2L"));

                string psuArticleMlfb = GetPowerSupply(networkInterfaces)?.Mlfb;
                var errorState = GetErrorStatus2L(segment.First());

                yield return new DetailsNetwork(segment, psuArticleMlfb, false, errorState?.Status, errorState?.TextId);
            }
        }

        public abstract object GetCellData(CircuitRowViewModel row, ModuleColumn module);

        public abstract IEnumerable<ICircuit> GetCircuits();

        /// <summary>
        /// Example: a current of 12.5 and a maximum of 18.0 give 18.0, which is then compared with
        /// the 40 limit or with the power supply's capacity.
        /// </summary>
        private double GetNewTotalConsumption(Network network)
        {
            double consumption = this.CalculationService.GetCurrentConsumption(this.Graph, network);
            double consumptionMax = this.CalculationService.GetCurrentConsumptionMax(this.Graph, network);

            // Take the maximum of both
            return Math.Max(consumption, consumptionMax);
        }

        /// <summary>
        /// Only the first interface's network is consulted. An empty sequence, or a first interface
        /// without a network, returns null even if later interfaces have one.
        /// </summary>
        private Article GetPowerSupply(IEnumerable<NetworkInterface> networkInterfaces)
        {
            Network network = networkInterfaces.Select(ni => NetworkHelper.GetNetwork(this.Graph, ni)).FirstOrDefault();
            if (null == network)
                return null;

            Device psu = Dc24VoltNetworkHelper.GetPowerSupply(network);
            return null == psu ? null : Dc24VoltNetworkHelper.GetPowerSupplyArticle(psu, this.Graph);
        }

        /// <summary>
        /// Example with the order A (infeed on), B, C (infeed on), D: modules before the first head
        /// are skipped. A's segment is A,B, stopping before the next head C, and C's segment is
        /// C,D. Each segment is then cut with Until at its last module with ShowInfeed2L and
        /// filtered to modules with ShowInfeed2L. A segment with no such module, or with an empty
        /// result, yields nothing.
        /// </summary>
        private static IEnumerable<IList<ModuleColumn>> GetSegments2L(IEnumerable<ModuleColumn> modules)
        {
            List<ModuleColumn> moduleList = modules.ToList();
            
            List<ModuleColumn> heads = moduleList.Where(m => m.InfeedSelection.Value).ToList();
            foreach (ModuleColumn head in heads)
            {
                List<ModuleColumn> segment = moduleList.SkipWhile(m => m != head)
                                                       .TakeWhile(m => m == head || !heads.Contains(m))
                                                       .ToList();

                ModuleColumn end = segment.LastOrDefault(m => m.ShowInfeed2L);
                if (null != end)
                {
                    List<ModuleColumn> result = segment.Until(m => m == end).Where(m => m.ShowInfeed2L).ToList();
                    if (result.Any())
                        yield return result;
                }
            }
        }

        private IEnumerable<NetworkInterface> GetNetworkInterfaces(ModuleColumn module)
        {
            return NetworkHelper.GetNetworkInterfaces(this.Graph, (Article)module.Module);
        }

        /// <summary>
        /// True only for interfaces of network type Dc24Volt whose Dc24VoltInterfaceType property
        /// equals the given string. A missing or non-string property becomes null through the as
        /// cast and fails against the non-null types passed here.
        /// </summary>
        private static bool HasDc24VoltType(NetworkInterface networkInterface, string dc24VoltType)
        {
            if (networkInterface.NetworkType != "Dc24Volt")
                return false;
            return networkInterface.GetProperty("Dc24VoltInterfaceType") as string == dc24VoltType;
        }

        /// <summary>
        /// The limit is strict: 40.0 gives Ok, 40.1 gives Warning.
        /// </summary>
        private static ErrorStateViewModel WarnOver40Volt(double current)
        {
            if (current > 40.0)
                return new ErrorStateViewModel("Warning", TextIdOver40Volt);
            return new ErrorStateViewModel("Ok", null);
        }
    }
}
