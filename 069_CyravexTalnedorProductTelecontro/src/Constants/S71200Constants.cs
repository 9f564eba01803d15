/*
 * Defines protocols, network types, network components and communication processors offered for
 * this device family. The tables follow the same pattern as Et200SpConstants but add St7 as a
 * fourth protocol. A second protocol-to-network-type table, ProtocolToRedundantNetworkType,
 * differs from the first only for St7, where it swaps in a shorter, different list.
 */
using System.Collections.Generic;

namespace Cyravex.Talnedor.Product.TelecontrolConfigurator.Constants
{
    public static class S71200Constants
    {
        // ReSharper disable once MemberHidesStaticFromOuterClass
        private static IEnumerable<string> NetworkTypes
        {
            // Same iterator pattern and eight keys as in Et200SpConstants: each read yields a
            // fresh sequence.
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

        /// <summary>
        /// Three keys that only St7 uses in the redundant table. TelephoneNetwork and
        /// SerialWirelessCommunication are not keys of this class's network-component table.
        /// </summary>
        private static IEnumerable<string> RedundantSt7NetworkTypes
        {
            get
            {
                yield return "TelecontrolConfigurator.NetworkType.IpWirelessCommunication";
                yield return "TelecontrolConfigurator.NetworkType.TelephoneNetwork";
                yield return "TelecontrolConfigurator.NetworkType.SerialWirelessCommunication";
            }
        }

        public static readonly IEnumerable<string> Protocolls = new List<string>
        {
            "TelecontrolConfigurator.Protocol.Dnp3",
            "TelecontrolConfigurator.Protocol.Iec60870",
            "TelecontrolConfigurator.Protocol.TelecontrolBasic",
            "TelecontrolConfigurator.Protocol.St7"
        };

        public static readonly Dictionary<string, IEnumerable<string>> ProtocolToNetworkType = new Dictionary<string, IEnumerable<string>>
        {
            { "TelecontrolConfigurator.Protocol.Dnp3",  NetworkTypes},
            { "TelecontrolConfigurator.Protocol.Iec60870", NetworkTypes },
            { "TelecontrolConfigurator.Protocol.TelecontrolBasic", NetworkTypes },
            { "TelecontrolConfigurator.Protocol.St7", NetworkTypes }
        };

        /// <summary>
        /// Identical to ProtocolToNetworkType except for St7, which gets RedundantSt7NetworkTypes
        /// instead of the eight-key list.
        /// </summary>
        public static readonly Dictionary<string, IEnumerable<string>> ProtocolToRedundantNetworkType = new Dictionary<string, IEnumerable<string>>
        {
            { "TelecontrolConfigurator.Protocol.Dnp3",  NetworkTypes},
            { "TelecontrolConfigurator.Protocol.Iec60870", NetworkTypes },
            { "TelecontrolConfigurator.Protocol.TelecontrolBasic", NetworkTypes },
            { "TelecontrolConfigurator.Protocol.St7", RedundantSt7NetworkTypes }
        };

        /// <summary>
        /// Keys cover only the eight types in NetworkTypes, with empty arrays for the last five. It
        /// is declared before the dictionary that references it, so it is not null when captured.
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
            { "TelecontrolConfigurator.Protocol.TelecontrolBasic", NetworkTypeToNetworkComponents },
            { "TelecontrolConfigurator.Protocol.St7", NetworkTypeToNetworkComponents }
        };

        /// <summary>
        /// Processor article numbers offered here. 6GK7243-1BX30-0XE0 is the one
        /// S71200DeviceCreator picks for TelecontrolBasic over TelephoneNetwork. It is also the
        /// only entry without a key in Constants.CommunicationProcessorsToAntenna.
        /// </summary>
        public static readonly List<string> CommunicationProcessors = new List<string>
        {
            "6GK7242-7KX31-0XE0",
            "6GK7243-7KX30-0XE0",
            "6GK7243-1BX30-0XE0",
            "6GK7243-7SX30-0XE0"
        };
    }
}
