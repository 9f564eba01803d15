/*
 * Default IPv4 settings for Ethernet: a subnet mask, a highest subnet address, and default
 * addresses for an IO controller and an IO device.
 */
using System.Net;
using Cyravex.Net;

namespace Cyravex.Business.SelectionTool.Specific.Ethernet
{
    public struct DefaultValues
    {
        public static readonly IPAddress MaxSubnet = IPAddress.Parse("192.168.0.255");
        public static readonly IPAddress SubnetMask = IpAddressHelper.SubnetMasks.ClassC;

        public struct IoController
        {
            public static readonly IPAddress IpAddress = IPAddress.Parse("192.168.0.1");
        }

        public struct IoDevice
        {
            public static readonly IPAddress IpAddress = IPAddress.Parse("192.168.0.2");
        }
    }
}
