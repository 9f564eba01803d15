/*
 * Nested structs hold the running-mode constants for each network type, with a GetAll list each.
 * GetMaster, GetSlave and IsValidRunningMode switch on a NetworkTypes constant to pick the
 * matching set. The Dc24Volt types and Wireless have no set, so for them the lookups return null
 * and validation returns false. AsInterface and Profibus share the strings "Master"/"Slave", and
 * Ethernet and Profinet share "IoController"/"IoDevice", so a running-mode string alone does not
 * identify its network type.
 */
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.Business.SelectionTool.Model.Network
{
    public struct RunningModes
    {
        public struct AsInterface
        {
            public const string Master = "Master";
            public const string Slave = "Slave";

            public static IEnumerable<string> GetAll()
            {
                yield return Master;
                yield return Slave;
            }
        }

        public struct Ethernet
        {
            public const string IoController = "IoController";
            public const string IoDevice = "IoDevice";

            public static IEnumerable<string> GetAll()
            {
                yield return IoController;
                yield return IoDevice;
            }
        }
		/// <summary>
		/// Unlike the other sets, these mode strings carry their own prefix, so they cannot be
		/// confused with the Master/Slave values.
		/// </summary>
		public struct IoLink
		{
			public const string IoLinkMaster = "IoLinkMaster";
			public const string IoLinkDevice = "IoLinkDevice";

			public static IEnumerable<string> GetAll()
			{
				yield return IoLinkMaster;
				yield return IoLinkDevice;
			}
		}

        public struct Profibus
        {
            public const string Master = "Master";
            public const string Slave = "Slave";

            public static IEnumerable<string> GetAll()
            {
                yield return Master;
                yield return Slave;
            }
        }

        public struct Profinet
        {
            public const string IoController = "IoController";
            public const string IoDevice = "IoDevice";

            public static IEnumerable<string> GetAll()
            {
                yield return IoController;
                yield return IoDevice;
            }
        }

        /// <summary>
        /// Returns the controlling-role mode for a network type. For example, "Profinet" gives
        /// "IoController" and "AsInterface" gives "Master". Any other string, including null, gives
        /// null.
        /// </summary>
        public static string GetMaster(string networkType)
        {
            switch (networkType)
            {
                case NetworkTypes.AsInterface:
                    return AsInterface.Master;
                case NetworkTypes.Ethernet:
                    return Ethernet.IoController;
                case NetworkTypes.Profibus:
                    return Profibus.Master;
                case NetworkTypes.Profinet:
                    return Profinet.IoController;
                case NetworkTypes.IoLink:
					return IoLink.IoLinkMaster;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Mirror of GetMaster for the device role. For example, "Ethernet" gives "IoDevice" and
        /// "IoLink" gives "IoLinkDevice". Unlisted types give null.
        /// </summary>
        public static string GetSlave(string networkType)
        {
            switch (networkType)
            {
                case NetworkTypes.AsInterface:
                    return AsInterface.Slave;
                case NetworkTypes.Ethernet:
                    return Ethernet.IoDevice;
                case NetworkTypes.Profibus:
                    return Profibus.Slave;
                case NetworkTypes.Profinet:
                    return Profinet.IoDevice;
				case NetworkTypes.IoLink:
					return IoLink.IoLinkDevice;
				default:
                    return null;
            }
        }

        /// <summary>
        /// Checks the mode only against the set of the given type. ("Profibus", "Master") is true,
        /// ("Profibus", "IoDevice") is false, and any mode with "Wireless" is false.
        /// </summary>
        public static bool IsValidRunningMode(string networkType, string runningMode)
        {
            switch (networkType)
            {
                case NetworkTypes.AsInterface:
                    return AsInterface.GetAll().Contains(runningMode);
                case NetworkTypes.Ethernet:
                    return Ethernet.GetAll().Contains(runningMode);
                case NetworkTypes.Profibus:
                    return Profibus.GetAll().Contains(runningMode);
                case NetworkTypes.Profinet:
                    return Profinet.GetAll().Contains(runningMode);
				case NetworkTypes.IoLink:
					return IoLink.GetAll().Contains(runningMode);
				default:
                    return false;
            }
        }
    }
}
