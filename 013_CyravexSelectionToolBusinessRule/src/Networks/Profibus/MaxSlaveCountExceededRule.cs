/*
 * Compares each PROFIBUS master on a network with that network's slave count. The slave interfaces
 * are counted once per network. Every master is then checked against the "Slaves" limit that the
 * product data gives for its article and device type, and one error entry with the device name,
 * count and limit is yielded per master over its limit.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Networks.Profibus
{
    /// <summary>
    /// Reports an error when a PROFIBUS master has more slaves on its network than its interface
    /// supports ("Slaves" of the interface properties). Masters without that value pass.
    /// </summary>
    public class MaxSlaveCountExceededRule : BaseNetworkCheckRule
    {
        public MaxSlaveCountExceededRule()
        {
            RuleType = RuleTypes.Error;
        }

        protected override string NetworkType
        {
            get { return NetworkTypes.Profibus; }
        }

        protected override IEnumerable<object[]> Check(Network network)
        {
            var slaveCount = NetworkHelper.GetSlaveNetworkInterfaces(SolutionGraph, network).Count();
            foreach (var master in NetworkHelper.GetMasterNetworkInterfaces(SolutionGraph, network).ToList())
            {
                var device = NetworkHelper.GetDeviceForNetworkInterface(SolutionGraph, master);
                var article = ArticleHelper.GetArticle(SolutionGraph, master);
                // A master without a device or an article can't be looked up in the product data,
                // so it is skipped.
                if (null == device || null == article)
                {
                    continue;
                }

                var properties = ProductService.GetNetworkInterfaceProperties(article.Mlfb, master, device.DeviceTypeId);
                // Example: 5 slaves against a limit of 4 yields (name, 5, 4), while a limit of 5
                // passes. With two masters, both are checked against the same count.
                if (null == properties || !properties.Slaves.HasValue || slaveCount <= properties.Slaves.Value)
                {
                    continue;
                }

                yield return new object[] { device.Name, slaveCount, properties.Slaves.Value };
            }
        }
    }
}
