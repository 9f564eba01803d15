/*
 * Provides PROFIBUS choices for a network interface: the running modes it offers and the station
 * addresses still free on a network. Running modes come from the product service's interface
 * properties for the article that owns the interface. Other devices are answered by
 * OtherDeviceHelper instead. Free addresses are the fixed range minus addresses already used on
 * the network.
 */
namespace Cyravex.Business.SelectionTool.Specific.Network
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    using Cyravex.Business.SelectionTool.Helper;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Business.SelectionTool.Model.Network;
    using Cyravex.Business.SelectionTool.Services;

    public static class ProfibusHelper
    {
        /// <summary>
        /// Enumerable.Range(0, 126) gives 126 addresses, "0" through "125".
        /// </summary>
        private const int MaxAddressCount = 126;

        public static IEnumerable<string> GetRunningModes(ISolutionGraph solutionGraph, IProductService productService, NetworkInterface networkInterface, string deviceTypeId)
        {
            if (deviceTypeId == KeyValueCollection.OtherDevice)
            {
                return OtherDeviceHelper.GetRunningModes(networkInterface);
            }

            var article = ArticleHelper.GetArticle(solutionGraph, networkInterface);
            if (null == article)
            {
                // Null here, when the article or its properties are missing, is different from the
                // empty list returned when neither mode flag is set.
                return null;
            }

            var networkInterfaceProperties = productService.GetNetworkInterfaceProperties(article.Mlfb, networkInterface, deviceTypeId);
            if (null == networkInterfaceProperties)
            {
                return null;
            }

            var runningModes = new List<string>();
            if (networkInterfaceProperties.RunningModeMaster.HasValue
                && networkInterfaceProperties.RunningModeMaster.Value)
            {
                // When both flags are true, the list is always ordered Master, then Slave.
                runningModes.Add("Master");
            }

            if (networkInterfaceProperties.RunningModeSlave.HasValue
                && networkInterfaceProperties.RunningModeSlave.Value)
            {
                runningModes.Add("Slave");
            }

            return runningModes;
        }

        public static List<string> GetAddressSpace(ISolutionGraph solutionGraph, Network network, string currentAddress)
        {
            var allAddresses = Enumerable.Range(0, MaxAddressCount).Select(address => address.ToString(CultureInfo.InvariantCulture)).ToList();
            if (null == network)
            {
                return allAddresses;
            }

            // Addresses are compared as strings, so "05" and "5" count as different addresses.
            var alreadyUsedAddresses = NetworkHelper.GetConnectedNetworkInterfaces(solutionGraph, network).ToList().Select(port => port.Address).ToList();
            if (!string.IsNullOrEmpty(currentAddress))
            {
                // List.Remove drops only the first match. If two connected ports both use "5" and
                // currentAddress is "5", one "5" stays and is still excluded. If they are unique,
                // the current address stays selectable.
                alreadyUsedAddresses.Remove(currentAddress);
            }

            // Except also removes duplicates, but the range holds none, so the order stays
            // numeric.
            allAddresses = allAddresses.Except(alreadyUsedAddresses).ToList();
            return allAddresses;
        }
    }
}
