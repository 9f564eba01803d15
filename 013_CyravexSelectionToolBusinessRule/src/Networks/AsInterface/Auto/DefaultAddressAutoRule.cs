using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Networks.AsInterface.Auto
{
    /// <summary>
    /// Auto rule that gives every AS-Interface network interface without an address a free address
    /// from 1A..31A, falling back to 1B..31B for some interfaces.
    /// </summary>
    public class DefaultAddressAutoRule : BaseRule
    {
        public DefaultAddressAutoRule()
        {
            RuleType = RuleTypes.Auto;
        }

        public override bool When()
        {
            if (!base.When())
                return false;

            var asiNetworkInterfaces = FactLocator.Resolve<NetworkInterface>(this).ToList();
            asiNetworkInterfaces = asiNetworkInterfaces.Where(np => NetworkTypes.AsInterface == np.NetworkType && string.IsNullOrEmpty(np.Address)).ToList();

            // With nothing left to address, the condition is marked completed and Then is skipped.
            if (!asiNetworkInterfaces.Any())
            {
                FactLocator.Insert(new RuleConditionCompletedFact<DefaultAddressAutoRule>(), this);
                return false;
            }

            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            if (null == solutionGraph)
                throw new RuleException(this, "missing solution graph");

            var networks = asiNetworkInterfaces
                .Select(networkInterface => NetworkHelper.GetNetwork(solutionGraph, networkInterface))
                .Where(network => null != network).Distinct().ToList();

            // Interfaces that resolve to no network are left unaddressed, and no completion fact
            // is inserted in that case.
            if (!networks.Any())
                return false;

            FactLocator.Insert(new RuleConditionCompletedFact<DefaultAddressAutoRule>(), this);

            // All networks are passed on together with all unaddressed interfaces; Then checks the
            // taken addresses of each network against its own interfaces.
            WhenResults.Add(new RuleConstraint(networks, this));
            WhenResults.Add(new RuleConstraint(asiNetworkInterfaces, this));

            return true;
        }

        public override void Then()
        {
            base.Then();
            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            if (null == solutionGraph)
                throw new RuleException(this, "missing solution graph");

            var allAsiNetworkInterfaces = GetWhenResultObjects<IEnumerable<NetworkInterface>>().First().ToList();
            var networks = GetWhenResultObjects<IEnumerable<Network>>().First().ToList();
            foreach (var network in networks)
            {
                // Interfaces without a network are addressed together with the first network.
                var asiNetworkInterfaces = allAsiNetworkInterfaces
                    .Where(networkInterface => Equals(network, NetworkHelper.GetNetwork(solutionGraph, networkInterface) ?? networks.First())).ToList();
                SetDefaultAddresses(solutionGraph, network, asiNetworkInterfaces);
            }

            FactLocator.Insert(new RulePassedFact<DefaultAddressAutoRule>(), this);
        }

        private void SetDefaultAddresses(ISolutionGraph solutionGraph, Network network, List<NetworkInterface> asiNetworkInterfaces)
        {
            var connectedIpNetworkInterfaces =
                NetworkHelper.GetConnectedNetworkInterfaces(solutionGraph, network).Where(np => !string.IsNullOrEmpty(np.Address)).ToList();

            // Only addresses already set on interfaces of the network are collected, so taken
            // values are never handed out again.
            var existingAdresses = new Stack<string>();

            //// evtl. bereits vergebene IP-Adressen auslesen
            foreach (var networkInterface in connectedIpNetworkInterfaces)
            {
                if (!String.IsNullOrEmpty(networkInterface.Address))
                    existingAdresses.Push(networkInterface.Address);
            }

            var availableADresses = new Queue<string>();
            var availableBDresses = new Queue<string>();

            // The A range 1A..31A is filled in ascending order, so interfaces get the lowest free
            // A address first.
            for (var i = 1; i <= 31; i++)
            {
                var anAdress = i + "A";
                if (!existingAdresses.Contains(anAdress))
                    availableADresses.Enqueue(anAdress);
            }

            for (var i = 1; i <= 31; i++)
            {
                var aBAddress = i + "B";
                if (!existingAdresses.Contains(aBAddress))
                    availableBDresses.Enqueue(aBAddress);
            }

            //// alle ASI Interfaces im Netzwerk ermitteln
            foreach (var networkInterface in asiNetworkInterfaces)
            {
                // ..und neue nach vordefiniertem Schema einsetzen, wenn die vorhandene leer ist
                string newAdress = null;
                // The A range is always used first; B is only considered once all A addresses are
                // gone.
                if (availableADresses.Any())
                    newAdress = availableADresses.Dequeue();

                var article = ArticleHelper.GetArticle(solutionGraph, networkInterface);
                // Without an article, an interface with no A address left gets no B fallback and
                // stays empty.
                if (null != article && String.IsNullOrEmpty(newAdress))
                {
                    var hasMaxSlaves = false;
                    if (ProductService.GetNetworkInterfacesWithNetworkPorts(article.Mlfb).Any(art => art.Key.Name == networkInterface.Name))
                    {
                        var totalSlaves = ProductService.GetNetworkInterfaceProperties(article.Mlfb, networkInterface, "AsInterface").Slaves;
                        // ReSharper disable once PossibleInvalidOperationException
                        // ReSharper disable once CompareOfFloatsByEqualityOperator
                        hasMaxSlaves = (totalSlaves.HasValue && totalSlaves.Value == HighestAsiSlaveCount);
                    }

                    // B addresses are allowed either when the interface supports 62 slaves or when
                    // the article property permits B addresses.
                    var slaveModuleBAddressPermitted =  ProductService.GetPropertyValueById(article.Mlfb, ArticleProperties.Keys.CanAsInterfaceBAdress).AsBool();

                    // this network interface has the highest possible amount of slaves and therefore has to use the b address range
                    // another possibility is that some kind of device, like an interface module, is permitted to use b addresses in general since there might be
                    // additional blocks that have to configured which only appear if one of the b addresses is used
                    if ((hasMaxSlaves || slaveModuleBAddressPermitted) && availableBDresses.Any())
                    {
                        newAdress = availableBDresses.Dequeue();
                    }
                }
                
                // An interface with no address from either range records a violation on the
                // network but is still assigned null.
                if (String.IsNullOrEmpty(newAdress))
                    ConstraintViolations.Add(new RuleConstraintViolation(network, this));

                networkInterface.Address = newAdress;
            }
        }

        /// <summary>
        /// 62 slaves equals 31 A plus 31 B addresses, the full address space.
        /// </summary>
        private const int HighestAsiSlaveCount = 62;
    }
}
