/*
 * Adds catalog network interfaces and ports to articles of identification-system devices that lack
 * an Ethernet, Profinet or IoLink interface. All the work happens in OnDeviceSelected. Each
 * article of the selected device is checked, ProductService supplies the interfaces with their
 * ports for its MLFB, and the supported ones are added to the SolutionGraph. The device subgraph
 * is then replaced once. Each processed device also inserts a RulePassedFact, which
 * AllAutoRulesCompletedRule requires before it can pass.
 */
namespace Cyravex.SelectionTool.Business.Rules.IdentificationSystems.Auto
{
    using System.Linq;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Business.SelectionTool.Model.Network;
    using Cyravex.SelectionTool.Business.Rules.Base;

    /// <summary>
    /// Sets the network interfaces.
    /// </summary>
    public class SetNetworkInterfaceAutoRule : BaseDeviceAutoRule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SetNetworkInterfaceAutoRule" /> class.
        /// </summary>
        public SetNetworkInterfaceAutoRule()
        {
            RuleType = "Auto";
        }

        /// <summary>
        /// Called when [device selected].
        /// </summary>
        /// <param name="deviceGraph">The device graph.</param>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var change = false;
            var currentDevice = this.GetDevice(deviceGraph);
            // An article that already has any of the three network types is left alone, so a
            // second run adds nothing to it.
            foreach (var currentArticle in deviceGraph.GetArticles(currentDevice))
            {
                var hasSupportedInterface = deviceGraph.GetNetworkInterfaces(currentArticle)
                    .Any(
                        nI => nI.NetworkType == "Ethernet" ||
                              nI.NetworkType == "Profinet" ||
                              nI.NetworkType == "IoLink");

                if (hasSupportedInterface)
                {
                    continue;
                }

                // Keys are interfaces and values their ports, filtered to the same three network
                // types; for example, an article whose catalog lists a Profinet interface and an
                // interface of another type receives only the Profinet one.
                var supportedInterfacePorts = this.ProductService.GetNetworkInterfacesWithNetworkPorts(currentArticle.Mlfb)
                    .Where(nI => nI.Key.NetworkType == "Ethernet" ||
                                 nI.Key.NetworkType == "Profinet" ||
                                 nI.Key.NetworkType == "IoLink").ToList();

                if (!supportedInterfacePorts.Any())
                {
                    continue;
                }

                foreach (var networkInterfaceAndPorts in supportedInterfacePorts)
                {
                    change = true;
                    this.SolutionGraph.AddNetworkInterfaceAndPorts(currentArticle, networkInterfaceAndPorts.Key, networkInterfaceAndPorts.Value);
                }
            }

            // The flag makes the replacement happen once per device, and only if at least one
            // interface was added.
            if (change)
            {
                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, currentDevice, this, this.SolutionGraph, this.FactLocator);
            }

            // The fact is inserted for every processed device, whether or not anything changed.
            this.FactLocator.Insert(new Cyravex.Rule.Fact.RulePassedFact<SetNetworkInterfaceAutoRule>(), this);
        }

        /// <summary>
        /// Checks if the rule must be applied.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if the rule must be applied.
        /// </returns>
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            // This matches every IdentificationSystems device type except IdentPlantConfiguration
            // and IdentTransponder.
            return IterateDevices(d => DeviceTypes.IdentificationSystems.All.Except(new[] { "IdentPlantConfiguration", "IdentTransponder" }).Contains(d.DeviceTypeId));
        }
    }
}
