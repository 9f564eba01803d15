/*
 * Holds the shared lookup tables and error-message keys that the device-specific constant classes
 * reuse. The tables map network-type keys to network-component article numbers, network components
 * and communication processors to antennas, and antennas to cables. Static readonly fields
 * initialize in the order they are written, so every array a dictionary refers to is declared
 * above that dictionary. The dictionaries fill through collection initializers that call Add, so a
 * repeated key makes the type's static initialization throw.
 */
using System.Collections.Generic;
using System.Linq;
using static Cyravex.Business.SelectionTool.Model.Mlfbs.Telecontrol;

namespace Cyravex.Talnedor.Product.TelecontrolConfigurator.Constants
{
    public static class Constants
    {
        /// <summary>
        /// Shared start of every resource key in this product; the keys below spell it out
        /// literally rather than building on this constant.
        /// </summary>
        public const string TelecontrolConfiguratorPrefix = "TelecontrolConfigurator";

        public const string RootProjectNameId = "TelecontrolConfigurator.RootProjectNameId";

        /// <summary>
        /// Read from the selection-tool model when this type initializes; it must stay above
        /// NetworkTypeToNetworkComponents, or that dictionary would capture null.
        /// </summary>
        public static readonly IEnumerable<string> IpWirelessNetworkComponents = Cyravex.Business.SelectionTool.Model.Mlfbs.Telecontrol.IpWirelessNetworkComponents.GetAll;
        public static readonly IEnumerable<string> IpDslNetworkComponents = Cyravex.Business.SelectionTool.Model.Mlfbs.Telecontrol.IpDslNetworkComponents.GetAll;
        public static readonly string[] ShdslNetworkComponents = { "6GK5826-2AB00-2AB2" };
        private static readonly string[] DedicatedLineNetworkComponents = { "6NH7810-0AA20" };
        private static readonly string[] TelephoneNetworkNetworkComponents = { "6NH7810-0AA30" };
        private static readonly string[] SerialWirelessCommunicationNetworkComponents = { "6NH9720-3AA01-0XX0" };
        /// <summary>
        /// S7300Constants pairs every Dnp3 network type with this array; St7Tims plays the same
        /// role for St7 and St7Msc.
        /// </summary>
        public static readonly string[] Dnp3Tims = { "6NH7803-3BA00-0AA0", "6NH7803-4BA00-0AA0" };
        public static readonly string[] St7Tims = { "6NH7800-3BA00", "6NH7800-3CA00", "6NH7800-4BA00" };

        /// <summary>
        /// Covers twelve network types. Five map to an empty sequence rather than being left out,
        /// so looking up those keys finds an entry with no components instead of throwing
        /// KeyNotFoundException. S7300Constants uses this same instance for Dnp3 and St7.
        /// </summary>
        public static readonly Dictionary<string, IEnumerable<string>> NetworkTypeToNetworkComponents = new Dictionary<string, IEnumerable<string>>
        {
            { "TelecontrolConfigurator.NetworkType.IpWirelessCommunication", IpWirelessNetworkComponents },
            { "TelecontrolConfigurator.NetworkType.IpDsl", IpDslNetworkComponents },
            { "TelecontrolConfigurator.NetworkType.Shdsl", ShdslNetworkComponents },
            { "TelecontrolConfigurator.NetworkType.IndustrialEthernet", Enumerable.Empty<string>() },
            { "TelecontrolConfigurator.NetworkType.EthernetWireless", Enumerable.Empty<string>() },
            { "TelecontrolConfigurator.NetworkType.Wlan", Enumerable.Empty<string>() },
            { "TelecontrolConfigurator.NetworkType.Tetra", Enumerable.Empty<string>() },
            { "TelecontrolConfigurator.NetworkType.SatelliteRadio", Enumerable.Empty<string>() },
            { "TelecontrolConfigurator.NetworkType.DedicatedLine", DedicatedLineNetworkComponents },
            { "TelecontrolConfigurator.NetworkType.Wireless", Enumerable.Empty<string>() },
            { "TelecontrolConfigurator.NetworkType.TelephoneNetwork", TelephoneNetworkNetworkComponents },
            { "TelecontrolConfigurator.NetworkType.SerialWirelessCommunication", SerialWirelessCommunicationNetworkComponents }
        };

        /// <summary>
        /// Narrowed table for St7Msc: only serial wireless communication, with the same single
        /// component as in the full table.
        /// </summary>
        public static readonly Dictionary<string, IEnumerable<string>> St7MscNetworkTypeToNetworkComponents = new Dictionary<string, IEnumerable<string>>
        {
            { "TelecontrolConfigurator.NetworkType.SerialWirelessCommunication", SerialWirelessCommunicationNetworkComponents }
        };

        private static readonly IEnumerable<string> Cables = TelecontrolCables.GetAll;

        /// <summary>
        /// Full antenna set for network components; the filtered array below is the same list
        /// without 6NH9870-1AA00.
        /// </summary>
        private static readonly string[] NetworkComponentAllAntennas = new[] { "6GK5896-4MA00-0AA3", "6GK5896-4ME00-0AA0", "6GK5896-6MH00-0AA0", "6GK5896-6MM00-0AA0", "6NH9860-1AA00", "6NH9870-1AA00" };
        public static readonly string[] NetworkComponentFilteredAntennas = new[] { "6GK5896-4MA00-0AA3", "6GK5896-4ME00-0AA0", "6GK5896-6MH00-0AA0", "6GK5896-6MM00-0AA0", "6NH9860-1AA00" };

        /// <summary>
        /// The same split for communication processors: the filtered list drops 6NH9870-1AA00. Both
        /// lists lack the two 6GK5896-6M antennas found in the network-component list.
        /// </summary>
        private static readonly string[] ProcessorAllAntennas = new[] { "6GK5896-4MA00-0AA3", "6GK5896-4ME00-0AA0", "6NH9860-1AA00", "6NH9870-1AA00" };
        private static readonly string[] ProcessorFilteredAntennas = new[] { "6GK5896-4MA00-0AA3", "6GK5896-4ME00-0AA0", "6NH9860-1AA00" };

        private static readonly string[] ModemAntennas = new[] { "6NH9860-1AA00", "6NH9870-1AA00" };

        /// <summary>
        /// Only the four 6GK5896 antennas have cables, all sharing one sequence. The 6NH9860 and
        /// 6NH9870 antennas have no key, so indexing with them throws KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<string, IEnumerable<string>> AntennaToCable = new Dictionary<string, IEnumerable<string>>
        {
            {"6GK5896-4MA00-0AA3", Cables},
            {"6GK5896-4ME00-0AA0", Cables},
            {"6GK5896-6MH00-0AA0", Cables},
            {"6GK5896-6MM00-0AA0", Cables}
        };

        /// <summary>
        /// Only 6GK5874-2AA00-2AA2 gets the full antenna list. The serial wireless component
        /// 6NH9720-3AA01-0XX0 is limited to the two 6NH98 antennas.
        /// </summary>
        public static readonly Dictionary<string, IEnumerable<string>> NetworkComponentToAntenna = new Dictionary<string, IEnumerable<string>>
        {
            {"6GK5874-2AA00-2AA2", NetworkComponentAllAntennas},
            {"6GK5876-3AA02-2EA2", NetworkComponentFilteredAntennas},
            {"6GK5874-3AA00-2AA2", NetworkComponentFilteredAntennas},
            {"6GK5876-3AA02-2BA2", NetworkComponentFilteredAntennas},
            {"6GK5876-4AA00-2BA2", NetworkComponentFilteredAntennas},
            {"6NH9720-3AA01-0XX0", ModemAntennas}
        };

        public static readonly Dictionary<string, IEnumerable<string>> CommunicationProcessorsToAntenna = new Dictionary<string, IEnumerable<string>>
        {
            {"6GK7243-8RX30-0XE0", ProcessorFilteredAntennas},
            {"6GK7243-7KX30-0XE0", ProcessorFilteredAntennas},
            {"6GK7243-7SX30-0XE0", ProcessorFilteredAntennas},
            {"6GK7242-7KX31-0XE0", ProcessorAllAntennas}
        };

        /// <summary>
        /// Message keys, not display text, that device creators add to
        /// ResultCalculator.ErrorMessages; the prefix is joined at compile time, so each value is a
        /// constant.
        /// </summary>
        public struct ErrorMessages
        {
            private const string ErrorMessagePrefix = "TelecontrolConfigurator.ErrorMessage.";

            public const string CalculationError = ErrorMessagePrefix + "CalculationError";

            public const string NoControllerAvailable = ErrorMessagePrefix + "NoControllerAvailable";

            public const string NoProtocolAvailable = ErrorMessagePrefix + "NoProtocolAvailable";

            public const string NoNetworkTypeAvailable = ErrorMessagePrefix + "NoNetworkTypeAvailable";

            public const string NoNetworkComponentForCp = ErrorMessagePrefix + "NoNetworkComponentForCp";
        }
    }
}
