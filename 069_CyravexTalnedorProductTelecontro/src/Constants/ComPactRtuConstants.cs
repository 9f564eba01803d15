/*
 * Holds the fixed, ordered list of four protocol keys, St7 among them, offered for this device
 * family; the list is visible only inside this assembly.
 */
using System.Collections.Generic;

namespace Cyravex.Talnedor.Product.TelecontrolConfigurator.Constants
{
    internal static class CompactRtuConstants
    {
        public static readonly IEnumerable<string> Protocolls = new List<string>
        {
            "TelecontrolConfigurator.Protocol.Dnp3",
            "TelecontrolConfigurator.Protocol.Iec60870",
            "TelecontrolConfigurator.Protocol.St7",
            "TelecontrolConfigurator.Protocol.TelecontrolBasic"
        };
    }
}
