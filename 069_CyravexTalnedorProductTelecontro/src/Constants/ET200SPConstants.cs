/*
 * Defines which protocols this device family offers and, for each protocol, which network types
 * and network components may be chosen. All three protocols share one network-type sequence and
 * one component table. A change to either therefore affects every protocol alike.
 */
using System.Collections.Generic;

namespace Cyravex.Talnedor.Product.TelecontrolConfigurator.Constants
{
    public static class Et200SpConstants
    {
        // ReSharper disable once MemberHidesStaticFromOuterClass
        private static IEnumerable<string> NetworkTypes
        {
            // An iterator: each read of NetworkTypes returns a new sequence that yields the same
            // eight keys in this order. Every dictionary entry below therefore gets its own
            // enumerable with identical contents.
            get
            {
                yield return "TelecontrolConfigurator.NetworkType.IpWirelessCommunication";
                yield return "TelecontrolConfigurator.NetworkType.IpDsl";
                yield return "TelecontrolConfigurator.NetworkType.Shdsl";
                yield return "TelecontrolConfigurator.NetworkType.IndustrialEthernet";
                yield return "TelecontrolConfigurator.NetworkType.EthernetWireless";
                yield return "TelecontrolConfigurator.NetworkType.Wlan";
                yield return "TelecontrolConfigurator.NetworkType.Tetra";
                yield return "TelecontrolConfigurator.NetworkType.SatelliteRadio";
            }
        }

        public static readonly IEnumerable<string> Protocolls = new List<string>
        {
            "TelecontrolConfigurator.Protocol.Dnp3",
            "TelecontrolConfigurator.Protocol.Iec60870",
            "TelecontrolConfigurator.Protocol.TelecontrolBasic"
        };

        /// <summary>
        /// Every protocol maps to the same eight network types. None of the wired-line types from
        /// Constants, such as DedicatedLine or TelephoneNetwork, are offered here.
        /// </summary>
        public static readonly Dictionary<string, IEnumerable<string>> ProtocolToNetworkType = new Dictionary<string, IEnumerable<string>>
        {
            { "TelecontrolConfigurator.Protocol.Dnp3",  NetworkTypes},
            { "TelecontrolConfigurator.Protocol.Iec60870", NetworkTypes },
            { "TelecontrolConfigurator.Protocol.TelecontrolBasic", NetworkTypes }
        };

        /// <summary>
        /// Private table with keys for only the eight types in NetworkTypes. The last five map to
        /// empty arrays, and the first three reuse the arrays from Constants by reference. It must
        /// stay above ProtocolToNetworkTypeToNetworkComponents, which captures it during static
        /// initialization.
        /// </summary>
        private static readonly Dictionary<string, IEnumerable<string>> NetworkTypeToNetworkComponents = new Dictionary<string, IEnumerable<string>>
        {
            { "TelecontrolConfigurator.NetworkType.IpWirelessCommunication", Constants.IpWirelessNetworkComponents },
            { "TelecontrolConfigurator.NetworkType.IpDsl", Constants.IpDslNetworkComponents },
            { "TelecontrolConfigurator.NetworkType.Shdsl", Constants.ShdslNetworkComponents },
            { "TelecontrolConfigurator.NetworkType.IndustrialEthernet", new string[0] },
            { "TelecontrolConfigurator.NetworkType.EthernetWireless", new string[0] },
            { "TelecontrolConfigurator.NetworkType.Wlan", new string[0] },
            { "TelecontrolConfigurator.NetworkType.Tetra", new string[0] },
            { "TelecontrolConfigurator.NetworkType.SatelliteRadio", new string[0] }
        };

        public static readonly Dictionary<string, Dictionary<string, IEnumerable<string>>> ProtocolToNetworkTypeToNetworkComponents = new Dictionary<string, Dictionary<string, IEnumerable<string>>>
        {
            { "TelecontrolConfigurator.Protocol.Dnp3", NetworkTypeToNetworkComponents },
            { "TelecontrolConfigurator.Protocol.Iec60870", NetworkTypeToNetworkComponents },
            { "TelecontrolConfigurator.Protocol.TelecontrolBasic", NetworkTypeToNetworkComponents }
        };
    }
}
