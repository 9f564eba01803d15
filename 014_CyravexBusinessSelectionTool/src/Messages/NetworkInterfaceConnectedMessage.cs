/*
 * Announces connected network interfaces, given singly or as a sequence, and exposes them as a
 * typed sequence cast from the base list.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.Messages;
using Cyravex.Business.SelectionTool.Model.Network;

namespace Cyravex.Business.SelectionTool.Messages
{
    public class NetworkInterfaceConnectedMessage : IdentifiableMessage
    {
        #region Constructor

        public NetworkInterfaceConnectedMessage(object sender, NetworkInterface networkInterface) : base(sender, networkInterface) { }
        public NetworkInterfaceConnectedMessage(object sender, IEnumerable<NetworkInterface> networkInterfaces)  : base(sender, networkInterfaces) { }

        #endregion

        #region Public methods

        /// <summary>
        /// Cast, unlike OfType, throws InvalidCastException during enumeration if an entry is not a
        /// NetworkInterface, so every entry passed in must be one.
        /// </summary>
        public IEnumerable<NetworkInterface> NetworkPorts => Identifiables.Cast<NetworkInterface>();

        #endregion
    }
}
