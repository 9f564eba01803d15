using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Networks.Ethernet
{
    /// <summary>
    /// Reports an error when an I/O controller drives more I/O devices on an Ethernet network than
    /// its interface supports ("Slaves" of the interface properties). Controllers without that
    /// value pass.
    /// </summary>
    public class MaxIoDeviceCountExceededRule : BaseNetworkCheckRule
    {
        public MaxIoDeviceCountExceededRule()
        {
            RuleType = RuleTypes.Error;
        }

        protected override string NetworkType
        {
            get { return NetworkTypes.Ethernet; }
        }

        protected override IEnumerable<object[]> Check(Network network)
        {
            // An I/O device link points from the device's interface to its controller's interface.
            foreach (var group in IoControllerHelper.GetConnections(SolutionGraph, network).GroupBy(connection => connection.Target).ToList())
            {
                var controllerInterface = group.Key as NetworkInterface;
                if (null == controllerInterface)
                {
                    continue;
                }

                var controller = NetworkHelper.GetDeviceForNetworkInterface(SolutionGraph, controllerInterface);
                var article = ArticleHelper.GetArticle(SolutionGraph, controllerInterface);
                if (null == controller || null == article)
                {
                    continue;
                }

                var properties = ProductService.GetNetworkInterfaceProperties(article.Mlfb, controllerInterface, controller.DeviceTypeId);
                var ioDeviceCount = group.Count();
                if (null == properties || !properties.Slaves.HasValue || ioDeviceCount <= properties.Slaves.Value)
                {
                    continue;
                }

                yield return new object[] { controller.Name, ioDeviceCount, properties.Slaves.Value };
            }
        }
    }
}
