/*
 * Supplies the fixed S7_400 selection data as static lookup tables keyed by the protocol constants
 * of TelecontrolConstants.Protocol. The tables give the protocols offered, the network types each
 * protocol allows, which network-type-to-components map applies, and one module string per
 * protocol. TelecontrolConstants reads Protocolls into ControllerToProtocol and
 * ProtocolToNetworkTypeToNetworkComponents into its controller-level map under the key "S7_400",
 * so a lookup there for that controller lands in these tables. Every key is a const string, so
 * building these fields does not depend on TelecontrolConstants' own static fields having been
 * initialized first.
 */
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.Talnedor.Product.TelecontrolConfigurator.Constants
{
   /// <summary>
   /// Field initializers run in declaration order when the class is first used; none of them reads
   /// another field of this class, so reordering them stays harmless as long as that holds.
   /// </summary>
   internal static class S7400Constants
   {
      /// <summary>
      /// Protocols offered for S7_400, in the order Dnp3, St7, St7Msc. The same three keys appear
      /// in each map below, so any value taken from this list can index them without a
      /// KeyNotFoundException. Iec60870 and TelecontrolBasic are not offered here.
      /// </summary>
      public static readonly IEnumerable<string> Protocolls = new List<string>
                                                              {
                                                                 TelecontrolConstants.Protocol.Dnp3,
                                                                 TelecontrolConstants.Protocol.St7,
                                                                 TelecontrolConstants.Protocol.St7Msc
                                                               };

      /// <summary>
      /// Dnp3 and St7 allow every network type: the stored value is the NetworkType.All iterator,
      /// which yields the twelve constants again on each enumeration rather than holding a copy.
      /// St7Msc allows exactly one network type, because Enumerable.Repeat with a count of 1 yields
      /// SerialWirelessCommunication once.
      /// </summary>
      public static readonly Dictionary<string, IEnumerable<string>> ProtocolToNetworkType = new Dictionary<string, IEnumerable<string>>
                                                                                             {
                                                                                                {
                                                                                                   TelecontrolConstants.Protocol.Dnp3,
                                                                                                   TelecontrolConstants.NetworkType.All
                                                                                                },

                                                                                                {
                                                                                                   TelecontrolConstants.Protocol.St7,
                                                                                                   TelecontrolConstants.NetworkType.All
                                                                                                 },

                                                                                                {
                                                                                                   TelecontrolConstants.Protocol.St7Msc,
                                                                                                   Enumerable.Repeat(TelecontrolConstants.NetworkType.SerialWirelessCommunication, 1)
                                                                                                },
                                                                                              };

      /// <summary>
      /// Second level of the controller lookup:
      /// ControllerToProtocolToNetworkTypeToNetworkComponents["S7_400"][Protocol.St7Msc] yields
      /// Constants.St7MscNetworkTypeToNetworkComponents, which is then indexed by network type.
      /// Dnp3 and St7 hold the same dictionary reference, so a change made through one entry is
      /// seen through the other.
      /// </summary>
      public static readonly Dictionary<string, Dictionary<string, IEnumerable<string>>> ProtocolToNetworkTypeToNetworkComponents = new Dictionary<string, Dictionary<string, IEnumerable<string>>> {
                                                                                                               {
                                                                                                                  TelecontrolConstants.Protocol.Dnp3,
                                                                                                                  Constants.NetworkTypeToNetworkComponents
                                                                                                               },

                                                                                                               {
                                                                                                                  TelecontrolConstants.Protocol.St7,
                                                                                                                  Constants.NetworkTypeToNetworkComponents
                                                                                                                },

                                                                                                               {
                                                                                                                  TelecontrolConstants.Protocol.St7Msc,
                                                                                                                  Constants.St7MscNetworkTypeToNetworkComponents
                                                                                                                },
                                                                                                             };

      /// <summary>
      /// Although the name says network type, this map is keyed by protocol, and St7 and St7Msc map
      /// to the same string. The indexer throws KeyNotFoundException for any other key, including
      /// the Iec60870 and TelecontrolBasic constants.
      /// </summary>
      public static readonly Dictionary<string, string> NetworkTypeTimModules = new Dictionary<string, string> {
                                                                                                            {
                                                                                                               TelecontrolConstants.Protocol.Dnp3,

                                                                                                               "6NH7803-4BA00-0AA0"
                                                                                                            },

                                                                                                            {
                                                                                                               TelecontrolConstants.Protocol.St7,

                                                                                                               "6NH7800-4BA00"
                                                                                                             },

                                                                                                            {
                                                                                                               TelecontrolConstants.Protocol.St7Msc,

                                                                                                               "6NH7800-4BA00"
                                                                                                             },
                                                                                                          };


   }
}
