using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Networks.Ethernet
{
    /// <summary>
    /// Reports an error for each interface of an Ethernet network whose address is not an IPv4
    /// address of four dotted numbers.
    /// </summary>
    public class InvalidAddressRule : BaseNetworkCheckRule
    {
        public InvalidAddressRule()
        {
            RuleType = RuleTypes.Error;
        }

        protected override string NetworkType
        {
            get { return NetworkTypes.Ethernet; }
        }

        protected override IEnumerable<object[]> Check(Network network)
        {
            return NetworkHelper.GetConnectedNetworkInterfaces(SolutionGraph, network)
                .Where(ni => !string.IsNullOrEmpty(ni.Address) && !IsValidAddress(ni.Address))
                .Select(ni => new object[] { ni.Address, GetDeviceName(ni) })
                .ToList();
        }

        /// <summary>
        /// IPAddress.Parse alone also takes short forms such as "10.1", so the four parts are
        /// checked as well.
        /// </summary>
        private static bool IsValidAddress(string address)
        {
            IPAddress ipAddress;
            return IPAddress.TryParse(address, out ipAddress)
                   && AddressFamily.InterNetwork == ipAddress.AddressFamily
                   && 4 == address.Split('.').Length;
        }
    }
}
