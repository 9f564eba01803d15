/*
 * Defines the protocols offered for this device family and, per protocol, the allowed network
 * types, network components and Tim article numbers. Dnp3 and St7 allow the shared set of network
 * types and reuse the full component table from Constants. St7Msc is narrowed at every level to
 * serial wireless communication alone. The Tim tables are lists of KeyValuesObject rather than
 * dictionaries, so duplicate network types are not rejected, and finding one means scanning the
 * list.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Talnedor.Product.TelecontrolConfigurator.ValueObjects;

namespace Cyravex.Talnedor.Product.TelecontrolConfigurator.Constants
{
    internal static class S7300Constants
    {
        public static readonly IEnumerable<string> Protocolls = new List<string>
        {
            "TelecontrolConfigurator.Protocol.Dnp3",
            "TelecontrolConfigurator.Protocol.St7",
            "TelecontrolConfigurator.Protocol.St7Msc"
        };

        /// <summary>
        /// Dnp3 and St7 take the shared TelecontrolConstants.NetworkType.All sequence; St7Msc gets
        /// a one-element sequence built with Enumerable.Repeat.
        /// </summary>
        public static readonly Dictionary<string, IEnumerable<string>> ProtocolToNetworkType = new Dictionary<string, IEnumerable<string>>
        {
            { "TelecontrolConfigurator.Protocol.Dnp3", TelecontrolConstants.NetworkType.All },
            { "TelecontrolConfigurator.Protocol.St7", TelecontrolConstants.NetworkType.All },
            { "TelecontrolConfigurator.Protocol.St7Msc",  Enumerable.Repeat("TelecontrolConfigurator.NetworkType.SerialWirelessCommunication", 1) }
        };

        /// <summary>
        /// A separate list object holding the same three protocol keys in the same order as
        /// Protocolls, so editing one does not change the other.
        /// </summary>
        public static readonly IEnumerable<string> TimProtocols = new List<string>
        {
            "TelecontrolConfigurator.Protocol.Dnp3",
            "TelecontrolConfigurator.Protocol.St7",
            "TelecontrolConfigurator.Protocol.St7Msc"
        };

        /// <summary>
        /// One pair for each of the twelve network types that are keys of
        /// Constants.NetworkTypeToNetworkComponents. Every pair shares the same Constants.Dnp3Tims
        /// array.
        /// </summary>
        private static readonly IEnumerable<KeyValuesObject> Dnp3NetworkTypeToTims = new List<KeyValuesObject>
        {
            new KeyValuesObject("TelecontrolConfigurator.NetworkType.IpWirelessCommunication", Constants.Dnp3Tims),
            new KeyValuesObject("TelecontrolConfigurator.NetworkType.IpDsl", Constants.Dnp3Tims),
            new KeyValuesObject("TelecontrolConfigurator.NetworkType.Shdsl", Constants.Dnp3Tims),
            new KeyValuesObject("TelecontrolConfigurator.NetworkType.IndustrialEthernet", Constants.Dnp3Tims),
            new KeyValuesObject("TelecontrolConfigurator.NetworkType.EthernetWireless", Constants.Dnp3Tims),
            new KeyValuesObject("TelecontrolConfigurator.NetworkType.Wlan", Constants.Dnp3Tims),
            new KeyValuesObject("TelecontrolConfigurator.NetworkType.Tetra", Constants.Dnp3Tims),
            new KeyValuesObject("TelecontrolConfigurator.NetworkType.SatelliteRadio", Constants.Dnp3Tims),
            new KeyValuesObject("TelecontrolConfigurator.NetworkType.DedicatedLine", Constants.Dnp3Tims),
            new KeyValuesObject("TelecontrolConfigurator.NetworkType.Wireless", Constants.Dnp3Tims),
            new KeyValuesObject("TelecontrolConfigurator.NetworkType.TelephoneNetwork", Constants.Dnp3Tims),
            new KeyValuesObject("TelecontrolConfigurator.NetworkType.SerialWirelessCommunication", Constants.Dnp3Tims)
        };

        /// <summary>
        /// The same twelve network types as the Dnp3 list, each paired with the shared
        /// Constants.St7Tims array.
        /// </summary>
        private static readonly IEnumerable<KeyValuesObject> St7NetworkTypeToTims = new List<KeyValuesObject>
        {
            new KeyValuesObject("TelecontrolConfigurator.NetworkType.IpWirelessCommunication", Constants.St7Tims),
            new KeyValuesObject("TelecontrolConfigurator.NetworkType.IpDsl", Constants.St7Tims),
            new KeyValuesObject("TelecontrolConfigurator.NetworkType.Shdsl", Constants.St7Tims),
            new KeyValuesObject("TelecontrolConfigurator.NetworkType.IndustrialEthernet", Constants.St7Tims),
            new KeyValuesObject("TelecontrolConfigurator.NetworkType.EthernetWireless", Constants.St7Tims),
            new KeyValuesObject("TelecontrolConfigurator.NetworkType.Wlan", Constants.St7Tims),
            new KeyValuesObject("TelecontrolConfigurator.NetworkType.Tetra", Constants.St7Tims),
            new KeyValuesObject("TelecontrolConfigurator.NetworkType.SatelliteRadio", Constants.St7Tims),
            new KeyValuesObject("TelecontrolConfigurator.NetworkType.DedicatedLine", Constants.St7Tims),
            new KeyValuesObject("TelecontrolConfigurator.NetworkType.Wireless", Constants.St7Tims),
            new KeyValuesObject("TelecontrolConfigurator.NetworkType.TelephoneNetwork", Constants.St7Tims),
            new KeyValuesObject("TelecontrolConfigurator.NetworkType.SerialWirelessCommunication", Constants.St7Tims)
        };
        /// <summary>
        /// St7Msc keeps only the serial wireless pair, matching its single network type in
        /// ProtocolToNetworkType, and reuses the St7 Tim articles.
        /// </summary>
        private static readonly IEnumerable<KeyValuesObject> St7MscNetworkTypeToTims = new List<KeyValuesObject>
        {
            new KeyValuesObject("TelecontrolConfigurator.NetworkType.SerialWirelessCommunication", Constants.St7Tims)
        };

        /// <summary>
        /// St7Msc points at Constants.St7MscNetworkTypeToNetworkComponents, so only serial wireless
        /// communication resolves to components for it. Dnp3 and St7 share the full twelve-type
        /// table.
        /// </summary>
        public static readonly Dictionary<string, Dictionary<string, IEnumerable<string>>> ProtocolToNetworkTypeToNetworkComponents = new Dictionary<string, Dictionary<string, IEnumerable<string>>>
        {
            { "TelecontrolConfigurator.Protocol.Dnp3", Constants.NetworkTypeToNetworkComponents },
            { "TelecontrolConfigurator.Protocol.St7", Constants.NetworkTypeToNetworkComponents },
            { "TelecontrolConfigurator.Protocol.St7Msc", Constants.St7MscNetworkTypeToNetworkComponents }
        };

        /// <summary>
        /// Declared after the three lists it references, because static readonly fields initialize
        /// in the order they are written; placed above them, it would store null values.
        /// </summary>
        public static readonly Dictionary<string, IEnumerable<KeyValuesObject>> ProtocolToNetworkTypeToTims = new Dictionary<string, IEnumerable<KeyValuesObject>>
        {
            { "TelecontrolConfigurator.Protocol.Dnp3", Dnp3NetworkTypeToTims },
            { "TelecontrolConfigurator.Protocol.St7", St7NetworkTypeToTims },
            { "TelecontrolConfigurator.Protocol.St7Msc", St7MscNetworkTypeToTims }
        };
    }
}
