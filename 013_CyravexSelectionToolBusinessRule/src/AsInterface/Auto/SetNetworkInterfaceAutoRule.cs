/*
 * Gives each module plugged into an AS-Interface device's first rack an AS-Interface network
 * interface when it has none. When needs PlugArticleInRackAutoRule's passed fact and filters
 * devices by DeviceTypeId "AsInterface". OnDeviceSelected does the work on the global solution
 * graph. Interfaces come from the product service's definitions for the module's Mlfb when any are
 * of network type "AsInterface"; otherwise a slave network interface is created and flagged.
 * Unlike the sibling rules, this one inserts its passed fact from OnDeviceSelected, not from Then.
 */
namespace Cyravex.SelectionTool.Business.Rules.AsInterface.Auto
{
    #region Using Directives

    using Cyravex.Rule.Fact;
    using Cyravex.SelectionTool.Business.Rules.Base;
    using Cyravex.Business.SelectionTool.Model;
    using System.Linq;
    using Cyravex.Business.SelectionTool.Model.Network;
    using Cyravex.Business.SelectionTool.Specific.AsInterface;

    #endregion

    /// <summary>
    /// Rule that recognizes missing ports for AS-Interface slaves
    /// </summary>
    /// <seealso cref="Cyravex.SelectionTool.Business.Rules.Base.BaseDeviceAutoRule" />
    public class SetNetworkInterfaceAutoRule : BaseDeviceAutoRule
    {
        public SetNetworkInterfaceAutoRule()
            : base()
        {
            this.RuleType = RuleTypes.Auto;
        }

        #region Methods

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            // Tracks whether any module changed, so the device subgraph is replaced at most once,
            // after the loop.
            var somethingChanged = false;
            ISolutionGraph solutionGraph = this.FactLocator.ResolveGlobal<ISolutionGraph>();

            if(deviceGraph == null)
            {
                return;
            }

            // The device is taken as the first root node of the device graph. A graph whose first
            // root node is not a Device is skipped.
            var device = deviceGraph.RootNodes.FirstOrDefault() as Device;

            if(null == device)
            {
                return;
            }

            var rack = deviceGraph.GetRacks(device, false).FirstOrDefault();

            if(null == rack)
            {
                return;
            }

            foreach(var module in deviceGraph.GetPluggedModules(rack))
            {
                // check if one AS-i interface exists, if true: do nothing
                if(deviceGraph.GetNetworkInterfaces(module).Any(nI => nI.NetworkType == "AsInterface"))
                {
                    continue;
                }

                // Add netIfs from ng
                var networkInterfacesWithNetworkPorts = ProductService.GetNetworkInterfacesWithNetworkPorts(module.Mlfb).Where(nI => nI.Key.NetworkType == "AsInterface").ToList();

                // Example: if the product service yields two AsInterface interfaces for the
                // module, both are added with their ports, and the fallback creation below is
                // skipped.
                if(networkInterfacesWithNetworkPorts.Any())
                {
                    foreach(var networkInterfaceWithNetworkPorts in networkInterfacesWithNetworkPorts)
                    {
                        solutionGraph.AddNetworkInterfaceAndPorts(module, networkInterfaceWithNetworkPorts.Key, networkInterfaceWithNetworkPorts.Value);

                        somethingChanged = true;
                    }

                    continue;
                }

                // no netIfs in ng, so we add our own
                var networkInterface = solutionGraph.CreateSlaveNetworkInterface(module);

                // The CreatedByAutoRule property marks interfaces created here, as opposed to
                // those taken from product service data.
                networkInterface.SetProperty("CreatedByAutoRule", true, true);

                somethingChanged = true;
            }

            if(somethingChanged)
            {
                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, this.FactLocator);
            }

            //Pass rule
            this.FactLocator.Insert(new RulePassedFact<SetNetworkInterfaceAutoRule>(), this);
        }

        public override bool When()
        {
            if(base.When() == false)
            {
                return false;
            }

            var passedFactPlugArticleInRackAutoRule = this.FactLocator.Resolve<IRulePassedFact<PlugArticleInRackAutoRule>>(this);

            if(passedFactPlugArticleInRackAutoRule.Any() == false)
            {
                return false;
            }

            return this.IterateDevices((d) => "AsInterface" == d.DeviceTypeId);
        }

        #endregion
    }
}
