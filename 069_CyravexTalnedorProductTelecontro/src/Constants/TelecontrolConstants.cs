/*
 * Defines the string identifiers for network types and protocols, together with the
 * controller-level lookup tables the configurator navigates. Each identifier is a const built from
 * a shared prefix, so a value such as "TelecontrolConfigurator.Protocol.St7" is fixed at compile
 * time. These values are the keys used across these maps and the per-controller constant classes.
 * A lookup starts from a controller string such as "S7_400" and goes through ControllerToProtocol
 * or ControllerToProtocolToNetworkTypeToNetworkComponents to a per-controller table, then down by
 * protocol and network type. The Mapping dictionaries turn a network type or protocol into a hint
 * key string, and the remaining consts name popup and info keys.
 */
using System.Collections.Generic;
using Cyravex.Talnedor.Product.TelecontrolConfigurator.ValueObjects;

namespace Cyravex.Talnedor.Product.TelecontrolConfigurator.Constants
{
   /// <summary>
   /// The maps hold references to per-controller tables, so initializing them reads those classes'
   /// static fields and triggers their initialization. For S7400Constants this works in either
   /// order, because it uses only consts and NetworkType.All from here.
   /// </summary>
   internal static class TelecontrolConstants
   {
      #region NetworkType

      /// <summary>
      /// Used only to group constants and the All property, which are reached through the type
      /// name; no instance state exists.
      /// </summary>
      public struct NetworkType
      {
         /// <summary>
         /// Changing this prefix changes all twelve identifiers at once, and with them the keys of
         /// every map built from them.
         /// </summary>
         const string Prefix = "TelecontrolConfigurator.NetworkType.";

         /// <summary>
         /// Each value is Prefix plus the member name, e.g.
         /// "TelecontrolConfigurator.NetworkType.IpWirelessCommunication". As dictionary keys these
         /// strings are compared with the default case-sensitive ordinal comparer.
         /// </summary>
         public const string IpWirelessCommunication = Prefix + "IpWirelessCommunication";
         public const string IpDsl = Prefix + "IpDsl";
         public const string Shdsl = Prefix + "Shdsl";
         public const string IndustrialEthernet = Prefix + "IndustrialEthernet";
         public const string EthernetWireless = Prefix + "EthernetWireless";
         public const string Wlan = Prefix + "Wlan";
         public const string Tetra = Prefix + "Tetra";
         public const string SatelliteRadio = Prefix + "SatelliteRadio";
         public const string DedicatedLine = Prefix + "DedicatedLine";
         public const string Wireless = Prefix + "Wireless";
         public const string TelephoneNetwork = Prefix + "TelephoneNetwork";
         public const string SerialWirelessCommunication = Prefix + "SerialWirelessCommunication";

         /// <summary>
         /// Yields all twelve constants in declaration order through an iterator, so each
         /// enumeration restarts from IpWirelessCommunication. A constant added above must also be
         /// added here to appear in sequences taken from All, such as the Dnp3 and St7 entries of
         /// S7400Constants.ProtocolToNetworkType.
         /// </summary>
         public static IEnumerable<string> All
         {
            get
            {
               yield return IpWirelessCommunication;
               yield return IpDsl;
               yield return Shdsl;
               yield return IndustrialEthernet;
               yield return EthernetWireless;
               yield return Wlan;
               yield return Tetra;
               yield return SatelliteRadio;
               yield return DedicatedLine;
               yield return Wireless;
               yield return TelephoneNetwork;
               yield return SerialWirelessCommunication;
            }
         }
      }

      /// <summary>
      /// Five protocol identifiers composed the same way as the network types, e.g. Dnp3 becomes
      /// "TelecontrolConfigurator.Protocol.Dnp3".
      /// </summary>
      public struct Protocol
      {
         const string Prefix = "TelecontrolConfigurator.Protocol.";

         public const string Dnp3 = Prefix + "Dnp3";
         public const string Iec60870 = Prefix + "Iec60870";
         public const string TelecontrolBasic = Prefix + "TelecontrolBasic";
         public const string St7 = Prefix + "St7";
         public const string St7Msc = Prefix + "St7Msc";
      }

      /// <summary>
      /// Redundancy is allowed for S7_300 with Dnp3, St7 and St7Msc; these arrays are reached only
      /// through ControllerToProtocolWithRedundancy.
      /// </summary>
      private static readonly string[] S7300RedundantProtocolls =
      {
         Protocol.Dnp3,
         Protocol.St7,
         Protocol.St7Msc
      };

      /// <summary>
      /// S7_1200 allows redundancy only with St7.
      /// </summary>
      private static readonly string[] S71200RedundantProtocolls =
      {
         Protocol.St7
      };

      /// <summary>
      /// Only "S7_300" and "S7_1200" have entries, so for "S7_400", "ET200_SP" or "CompactRtu" the
      /// indexer throws and TryGetValue returns false.
      /// </summary>
      public static readonly Dictionary<string, IEnumerable<string>> ControllerToProtocolWithRedundancy = new Dictionary<string, IEnumerable<string>> {
                                                                                                                       {
                                                                                                                          "S7_300",
                                                                                                                          S7300RedundantProtocolls
                                                                                                                       }, {
                                                                                                            "S7_1200",
                                                                                                           S71200RedundantProtocolls
                                                                                                        },
                                                                                                     };

      /// <summary>
      /// Maps each of the five controller keys to the protocols it offers; e.g. "S7_400" yields
      /// Dnp3, St7, St7Msc. The controller strings are literals repeated in each map of this class,
      /// so renaming one means changing every occurrence.
      /// </summary>
      public static readonly Dictionary<string, IEnumerable<string>> ControllerToProtocol = new Dictionary<string, IEnumerable<string>> {
                                                                                               {
                                                                                                  "S7_1200",
                                                                                                  S71200Constants.Protocolls
                                                                                               },

                                                                                               {
                                                                                                  "S7_300",
                                                                                                  S7300Constants.Protocolls
                                                                                               },

                                                                                               {
                                                                                                  "S7_400",
                                                                                                  S7400Constants.Protocolls
                                                                                               },

                                                                                               {
                                                                                                  "ET200_SP",
                                                                                                  Et200SpConstants.Protocolls
                                                                                               },

                                                                                               {
                                                                                                  "CompactRtu",
                                                                                                  CompactRtuConstants.Protocolls
                                                                                               },
                                                                                            };

      /// <summary>
      /// Three-level lookup from controller to protocol to network type to network components; e.g.
      /// ["S7_400"][Protocol.Dnp3] reaches Constants.NetworkTypeToNetworkComponents through
      /// S7400Constants. Only four controller keys are present, and "CompactRtu" from
      /// ControllerToProtocol has no entry here, so a controller taken from that map needs
      /// TryGetValue here.
      /// </summary>
      public static readonly Dictionary<string, Dictionary<string, Dictionary<string, IEnumerable<string>>>> ControllerToProtocolToNetworkTypeToNetworkComponents =
         new Dictionary<string, Dictionary<string, Dictionary<string, IEnumerable<string>>>>
         {
            {
               "S7_1200",
               S71200Constants.ProtocolToNetworkTypeToNetworkComponents
            },

            {
               "S7_300",
               S7300Constants.ProtocolToNetworkTypeToNetworkComponents
            },

            {
               "S7_400",
               S7400Constants.ProtocolToNetworkTypeToNetworkComponents
            },

            {
               "ET200_SP",
               Et200SpConstants.ProtocolToNetworkTypeToNetworkComponents
            },

         };

      #endregion

      #region Modules

      /// <summary>
      /// Only "S7_300" has an entry. Its value, built by S7300Constants, is a two-level map whose
      /// leaves are KeyValuesObject sequences.
      /// </summary>
      public static readonly Dictionary<string, Dictionary<string, IEnumerable<KeyValuesObject>>> ControllerToProtocolToNetworkTypeToTims = new Dictionary<string, Dictionary<string, IEnumerable<KeyValuesObject>>> {
                                                                                                                                                 {
                                                                                                                                                    "S7_300",
                                                                                                                                                    S7300Constants.ProtocolToNetworkTypeToTims
                                                                                                                                                 },
                                                                                                                                              };

      /// <summary>
      /// Also keyed only by "S7_300", matching the single controller of the map above.
      /// </summary>
      public static readonly Dictionary<string, IEnumerable<string>> ControllerToTimProtocols = new Dictionary<string, IEnumerable<string>> {
                                                                                                                  {
                                                                                                                     "S7_300",
                                                                                                                     S7300Constants.TimProtocols
                                                                                                                  },
                                                                                                               };

      /// <summary>
      /// Gives a hint key string for five of the twelve network types. IpWirelessCommunication,
      /// IpDsl, Shdsl, DedicatedLine, Wireless, TelephoneNetwork and SerialWirelessCommunication
      /// have no entry, so lookups for them need TryGetValue.
      /// </summary>
      public static readonly Dictionary<string, string> MappingNetworkTypeDescription = new Dictionary<string, string> {
                                                {
                                                   NetworkType.SatelliteRadio,
                                                   "TelecontrolConfigurator.SatelliteHint"
                                                },
                                                {
                                                   NetworkType.EthernetWireless,
                                                   "TelecontrolConfigurator.EthernetHint"
                                                },
                                                {
                                                   NetworkType.Tetra,
                                                   "TelecontrolConfigurator.TetraHint"
                                                },
                                                {
                                                   NetworkType.IndustrialEthernet,
                                                   "TelecontrolConfigurator.ScalanceXHint"
                                                },
                                                {
                                                   NetworkType.Wlan,
                                                   "TelecontrolConfigurator.ScalanceWHint"
                                                },
                                             };

      /// <summary>
      /// Covers all five Protocol constants, so indexing with any of them succeeds. St7 and St7Msc
      /// share one hint key, Dnp3 and Iec60870 share another, and TelecontrolBasic has its own.
      /// </summary>
      public static readonly Dictionary<string, string> MappingProtocolDescription = new Dictionary<string, string> {
                                         {
                                            Protocol.St7,
                                            "TelecontrolConfigurator.NeedTiaPortalSinautStep7Hint"
                                         },
                                         {
                                            Protocol.St7Msc,
                                            "TelecontrolConfigurator.NeedTiaPortalSinautStep7Hint"
                                         },
                                         {
                                            Protocol.Dnp3,
                                            "TelecontrolConfigurator.NeedTiaPortalHint"
                                         },
                                         {
                                            Protocol.Iec60870,
                                            "TelecontrolConfigurator.NeedTiaPortalHint"
                                         },
                                         {
                                            Protocol.TelecontrolBasic,
                                            "TelecontrolConfigurator.NeedTiaPortalServerBasicHint"
                                         },
                                      };

      #endregion

      #region Rtu additional infos

      /// <summary>
      /// A single key string rather than a map; it starts with "TelecontrolConfigurator." written
      /// out in full instead of through a Prefix constant.
      /// </summary>
      public const string RtuAdditionalInfo = "TelecontrolConfigurator.RtuWebBasedManagement";

      #endregion

      #region Antenna

      public const string AntennaPopupName = "TelecontrolConfigurator.AntennaChooserPopup.Name";

      #endregion

      #region Waiting popup

      /// <summary>
      /// Title and text keys of the waiting popup form a pair under the same
      /// "TelecontrolConfigurator.WaitingPopup." path.
      /// </summary>
      public const string WaitingPopupTitle = "TelecontrolConfigurator.WaitingPopup.Title";
      public const string WaitingPopupText = "TelecontrolConfigurator.WaitingPopup.Text";

      #endregion
   }
}
