/*
 * Static lookup tables that translate selection-tool family keys into AutomationML device type
 * names, and IPC and thin-client keys into order-number strings. DeviceTypes, IpcImportTypes and
 * IpcExportTypes are lists of key/value pairs rather than dictionaries, so keys may repeat and a
 * search walks the entries in their listed order. ThinClientMappings is a dictionary with unique
 * keys. All order-number strings start with
 * AutomationMlConstants.Attributes.TypeIdentifier.OrderNumberTypeIdentifier.
 */
using System;
using System.Collections.Generic;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Model
{
    /// <summary>
    /// Every member is static readonly and built once when the type initialises; readonly fixes
    /// each reference, not the contents of the list or dictionary it points to.
    /// </summary>
    internal class AutomationMlMappings
    {
        /// <summary>
        /// Keys repeat (ET200_SP, ET200_PRO, ScalanceX200 and NetworkSecurity twice, IWLAN four
        /// times) and values repeat (S71500 for S7_1500 and ET200_MP, ThinClient for three keys,
        /// ET200eco for two). A lookup in either direction can therefore return several hits, and a
        /// first-match lookup on ET200_SP yields ET200SP because that entry comes before
        /// PC/ET200SP_OC. AsInterface is the same string the factory maps to the Asi network type.
        /// </summary>
        public static readonly IEnumerable<KeyValuePair<string, string>> DeviceTypes = new List<KeyValuePair<string, string>>
        {
            //SIMATIC
            new KeyValuePair<string, string>("S7_300", "S7300"),
            new KeyValuePair<string, string>("S7_400", "S7400"),
            new KeyValuePair<string, string>("S7_1200", "S71200"),
            new KeyValuePair<string, string>("S7_1500", "S71500"),
            new KeyValuePair<string, string>("ET200_SP", "ET200SP"),
            new KeyValuePair<string, string>("ET200_SP", "PC/ET200SP_OC"),
            new KeyValuePair<string, string>("ET200_S", "ET200S"),
            new KeyValuePair<string, string>("ET200_MP", "S71500"),
            new KeyValuePair<string, string>("ET200_M", "S7300"),
            new KeyValuePair<string, string>("ET200_PRO", "ET200Pro"),
            new KeyValuePair<string, string>("ET200_PRO", "ET200Pro/15xx"),
            new KeyValuePair<string, string>("ET200_AL", "ET200AL"),
            new KeyValuePair<string, string>("ET200_ISP", "ET200iSP"),
            new KeyValuePair<string, string>("ET200_ECO", "ET200eco"),
            new KeyValuePair<string, string>("ET200_ECOPN", "ET200eco"),
            new KeyValuePair<string, string>("ThinClientPro", "ThinClient"),
            new KeyValuePair<string, string>("ThinClientEx", "ThinClient"),
            new KeyValuePair<string, string>("IndustrialThinClients", "ThinClient"),
            new KeyValuePair<string, string>("SIPLUS_HCS4200", "HCS4200"),
            new KeyValuePair<string, string>("SIPLUS_HCS4300", "HCS4300"),
            new KeyValuePair<string, string>("MS_M200D", "M200D"),
            new KeyValuePair<string, string>("SoftStarters", "DSStarter"),

            //NETMODS
            new KeyValuePair<string, string>("ScalanceX200", "Scalance/X200"),
            new KeyValuePair<string, string>("ScalanceX200", "Scalance/X200IRT"),
            new KeyValuePair<string, string>("ScalanceXF200", "Scalance/X200"),
            new KeyValuePair<string, string>("ScalanceXB200", "Scalance/XB200"),
            new KeyValuePair<string, string>("ScalanceXC200", "Scalance/XC200"),
            new KeyValuePair<string, string>("ScalanceXP200", "Scalance/XP200"),
            new KeyValuePair<string, string>("ScalanceX300", "Scalance/X300"),
            new KeyValuePair<string, string>("ScalanceXM400", "Scalance/XM400"),
            new KeyValuePair<string, string>("ScalanceXR300WG", "Scalance/XR300WG"),
            new KeyValuePair<string, string>("IWLAN", "Scalance/WC"),
            new KeyValuePair<string, string>("IWLAN", "Scalance/WAPmib"),
            new KeyValuePair<string, string>("IWLAN", "Scalance/WAP"),
            new KeyValuePair<string, string>("IWLAN", "Scalance/WAPC"),
            new KeyValuePair<string, string>("NetworkSecurity", "Scalance/M"),
            new KeyValuePair<string, string>("NetworkSecurity", "Scalance/S"),

            //NETTRANS
            new KeyValuePair<string, string>("NetworkTransitions", "LINKS/DPASi"),
            new KeyValuePair<string, string>("NetworkTransitions", "LINKS/IePb"),

            //IDENT
            new KeyValuePair<string, string>("CodeReadingSystems", "Identsystems/MV4xx"),


            //ASi
            new KeyValuePair<string, string>("IdentCommunication", "Identsystems/ASM456"),
            new KeyValuePair<string, string>("RfidSystems", "Identsystems/RF68xR"),

            //Other
            new KeyValuePair<string, string>("SitopPsu8600", "SITOP.PSU8600"),

            new KeyValuePair<string, string>("AsInterface", "ASi"),

        };

        /// <summary>
        /// Each value is the start of the matching IpcExportTypes value; for example,
        /// OrderNumber:6AG4140 for BoxIpc427D begins OrderNumber:6AG4140-xxxxx-xxxx//Device. The
        /// prefixes differ in length after OrderNumber:, from 6AV7240 to 6AV7882-0.
        /// </summary>
        public static readonly IEnumerable<KeyValuePair<string, string>> IpcImportTypes = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("BoxIpc227E", "OrderNumber:6ES7647-8B"),
                new KeyValuePair<string, string>("BoxIpc427D", "OrderNumber:6AG4140"),
                new KeyValuePair<string, string>("BoxIpc427E", "OrderNumber:6AG4141"),
                new KeyValuePair<string, string>("BoxIpc627D", "OrderNumber:6AG4131-2"),
                new KeyValuePair<string, string>("BoxIpc827D", "OrderNumber:6AG4132-2"),
                new KeyValuePair<string, string>("PanelIpc277E", "OrderNumber:6AV7882-0"),
                new KeyValuePair<string, string>("PanelIpc477D", "OrderNumber:6AV7240"),
                new KeyValuePair<string, string>("PanelIpc477DPro", "OrderNumber:6AV7250"),
                new KeyValuePair<string, string>("PanelIpc477E", "OrderNumber:6AV7241"),
                new KeyValuePair<string, string>("PanelIpc677D", "OrderNumber:6AV7260-3"),
                new KeyValuePair<string, string>("RackIpc547G", "OrderNumber:6AG4104-4"),
                new KeyValuePair<string, string>("RackIpc647D", "OrderNumber:6AG4112-2"),
                new KeyValuePair<string, string>("RackIpc847D", "OrderNumber:6AG4114-2")
            };

        /// <summary>
        /// Each value is OrderNumber:, an order pattern spelled with x characters, then //Device,
        /// and for the five panel IPCs a dotted suffix such as .15inch.MultiTouch. RackIpc547E
        /// appears only here and has no IpcImportTypes prefix. The $ prefixes contain no
        /// placeholders, so these values are plain literals.
        /// </summary>
        public static readonly IEnumerable<KeyValuePair<string, string>> IpcExportTypes = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("BoxIpc227E", $"OrderNumber:6ES7647-8Bxxx-xxxx//Device"),
                new KeyValuePair<string, string>("BoxIpc427D", $"OrderNumber:6AG4140-xxxxx-xxxx//Device"),
                new KeyValuePair<string, string>("BoxIpc427E", $"OrderNumber:6AG4141-xxxxx-xxxx//Device"),
                new KeyValuePair<string, string>("BoxIpc627D", $"OrderNumber:6AG4131-2xxxx-xxxx//Device"),
                new KeyValuePair<string, string>("BoxIpc827D", $"OrderNumber:6AG4132-2xxxx-xxxx//Device"),
                new KeyValuePair<string, string>("PanelIpc277E", $"OrderNumber:6AV7882-0xxxx-xxxx//Device.19inch"),
                new KeyValuePair<string, string>("PanelIpc477D", $"OrderNumber:6AV7240-xAxxx-xxxx//Device.12inch.Touch"),
                new KeyValuePair<string, string>("PanelIpc477DPro", $"OrderNumber:6AV7250-xxxxx-xxxx//Device.19inch.ProMultiTouch"),
                new KeyValuePair<string, string>("PanelIpc477E", $"OrderNumber:6AV7241-xxxxx-xxxx//Device.15inch.MultiTouch"),
                new KeyValuePair<string, string>("PanelIpc677D", $"OrderNumber:6AV7260-3xxxx-xxxx//Device.15inch.MultiTouch"),
                new KeyValuePair<string, string>("RackIpc547G", $"OrderNumber:6AG4104-4xxxx-xxxx//Device"),
                new KeyValuePair<string, string>("RackIpc547E", $"OrderNumber:6AG4104-3xxxx-xxxx//Device"),
                new KeyValuePair<string, string>("RackIpc647D", $"OrderNumber:6AG4112-2xxxx-xxxx//Device"),
                new KeyValuePair<string, string>("RackIpc847D", $"OrderNumber:6AG4114-2xxxx-xxxx//Device")
            };

        /// <summary>
        /// Maps each thin-client key to an order-number string (Item1) and a version string
        /// (Item2); the keys are the three that DeviceTypes maps to ThinClient. Because this is a
        /// dictionary initializer, a repeated key would throw when the type initialises. V1.4
        /// equals AutomationMlConstants.Attributes.Values.V14, while V2.0 keeps a V that Values.V20
        /// lacks.
        /// </summary>
        public static readonly IDictionary<string, Tuple<string, string>> ThinClientMappings = new Dictionary<string, Tuple<string, string>>
            {
                {"IndustrialThinClients", new Tuple<string, string>("OrderNumber:6AV6 646-1AB22-0AX0", "V2.0")},
                {"ThinClientEx", new Tuple<string, string>("OrderNumber:6AV6646-0AB21-2AX0", "V1.4")},
                {"ThinClientPro", new Tuple<string, string>("OrderNumber:6AV6646-2AB21-2AX0", "V1.4")}
            };
    }
}
