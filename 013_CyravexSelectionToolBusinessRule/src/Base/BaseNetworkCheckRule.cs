using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.Base
{
    /// <summary>
    /// Base for the check rules of one network type: When visits every network fact of that type
    /// and keeps each finding of <see cref="Check"/>; Then reports one violation per finding on its
    /// network.
    /// </summary>
    public abstract class BaseNetworkCheckRule : BaseNetworkRule
    {
        protected abstract string NetworkType { get; }

        /// <summary>
        /// Returns the involved objects of each finding on the network; none when it is in order.
        /// </summary>
        protected abstract IEnumerable<object[]> Check(Network network);

        /// <summary>
        /// The name of the device that holds the interface, for the messages.
        /// </summary>
        protected string GetDeviceName(NetworkInterface networkInterface)
        {
            var device = NetworkHelper.GetDeviceForNetworkInterface(SolutionGraph, networkInterface);
            return null == device ? networkInterface.Name : device.Name;
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            foreach (var network in FactLocator.Resolve<Network>(this).Where(n => NetworkType == n.NetworkType).Distinct().ToList())
            {
                foreach (var involvedObjects in Check(network))
                {
                    WhenResults.Add(new RuleConstraint(network, this) { InvolvedObjects = involvedObjects });
                }
            }

            return WhenResults.Any();
        }

        public override void Then()
        {
            base.Then();

            foreach (var result in WhenResults.ToList())
            {
                ConstraintViolations.Add(new RuleConstraintViolation(result.Object, this) { InvolvedObjects = result.InvolvedObjects });
            }
        }
    }
}
