/*
 * Raises an error on the network when interface modules of a redundant ET200_ISP device have
 * differing bus addresses. When() starts from the resolved network interfaces and climbs to their
 * parent devices. It keeps the qualifying devices, collects their "Interfacemodule" modules, and
 * gathers those modules' interfaces that carry a non-empty address. On a match the network is
 * stored as a when-result. Then() turns it into a violation and retracts the network. Unlike its
 * siblings it derives from BaseRule, so it does not wait for the auto-rules-completed fact.
 */
namespace Cyravex.SelectionTool.Business.Rules.ET200_ISP
{
    using System.Collections.Generic;
    using System.Linq;

    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Business.SelectionTool.Model.Network;
    using Cyravex.Rule;
    using Cyravex.SelectionTool.Business.Rules.Base;

    /// <summary>
    /// The bus addresses of redundant interface modules must be identical.
    /// </summary>
    public class DifferentAddressRedundantImRule : BaseRule
    {
        #region Constructors

        public DifferentAddressRedundantImRule()
        {
            this.RuleType = "Error";
        }

        #endregion

        #region Methods

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            var graph = this.FactLocator.ResolveGlobal<ISolutionGraph>();

            // A missing global graph is treated as a setup error, whereas a missing network or
            // missing interfaces simply means the rule does not match.
            if (graph == null)
            {
                throw new RuleException(this, "missing solution graph");
            }

            var network = this.FactLocator.Resolve<Network>(this).FirstOrDefault();

            if (network == null)
            {
                return false;
            }

            var networkInterfaces = this.FactLocator.Resolve<NetworkInterface>(this).ToList();

            if (!networkInterfaces.Any())
            {
                return false;
            }

            // Distinct is needed because several interfaces can belong to the same device, and
            // each such device would otherwise contribute its modules repeatedly.
            var devices = this.GetDevices(graph, networkInterfaces).Distinct().ToList();

            if (!devices.Any())
            {
                return false;
            }

            List<Module> interfaceModules = this.GetInterfaceModules(graph, devices).ToList();

            // Counted across all qualifying devices together, so one interface module on each of
            // two devices still passes this check; the per-device comparison comes below.
            if (interfaceModules.Count <= 1)
            {
                return false;
            }

            List<NetworkInterface> busPorts = interfaceModules.SelectMany(
                im => NetworkHelper.GetNetworkInterfaces(graph, im).Where(np => !string.IsNullOrEmpty(np.Address)))
                .ToList();

            // Interfaces without an address are already excluded, so at least two addressed ports
            // are needed before any difference is possible.
            if (busPorts.Count < 2)
            {
                return false;
            }

            // The addresses are compared per device: the rule matches when the interface modules
            // of one device have at least two differing addresses.
            if (!busPorts.GroupBy(port => graph.GetParent<Device>(port)).Any(g => g.Select(port => port.Address).Distinct().Count() > 1))
            {
                return false;
            }

            this.WhenResults.Add(new RuleConstraint(network, this));

            return true;
        }

        public override void Then()
        {
            base.Then();

            // Relies on When() having added exactly one network; First() throws if no network
            // result exists.
            var network = this.GetWhenResultObjects<Network>().First();
            this.ConstraintViolations.Add(new RuleConstraintViolation(network, this));
            this.FactLocator.Retract(network);
        }

        private IEnumerable<Device> GetDevices(ISolutionGraph graph, IEnumerable<NetworkInterface> networkInterfaces)
        {
            foreach (var networkInterface in networkInterfaces)
            {
                var device = graph.GetParent<Device>(networkInterface);

                // Keeps a device only if the "RedundantInterfacemodule" property is a string equal
                // to bool.TrueString ("True"). The comparison is ordinal and case-sensitive, so
                // "true" or a non-string value excludes the device.
                if (null == device || "ET200_ISP" != device.DeviceTypeId || bool.TrueString != device.Properties.GetKeyValue("RedundantInterfacemodule") as string)
                {
                    continue;
                }

                yield return device;
            }
        }

        /// <summary>
        /// Lazily yields, device by device, the modules in the "Interfacemodule" article group. The
        /// product service is queried once per module as the caller enumerates.
        /// </summary>
        private IEnumerable<Module> GetInterfaceModules(ISolutionGraph graph, IEnumerable<Device> devices)
        {
            foreach (var device in devices)
            {
                var interfaceModules = DeviceHelper.GetModules(graph, device).ToList().Where(
                    module => this.ProductService.IsMemberOfArticleGroup(module.Mlfb, "Interfacemodule"));
                foreach (var interfaceModule in interfaceModules)
                {
                    yield return interfaceModule;
                }
            }
        }

        #endregion
    }
}
