/*
 * Announces removed connections, taking them as a sequence or as separate arguments and exposing
 * them filtered to the Connection type.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.Messages;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Business.SelectionTool.Messages
{
    public class ConnectionRemovedMessage : IdentifiableRemovedMessage
    {
        public ConnectionRemovedMessage(object sender, IEnumerable<Connection> connections)
            : base(sender, connections) { }
        /// <summary>
        /// The params overload lets a caller write new ConnectionRemovedMessage(this, a, b) without
        /// first building a collection.
        /// </summary>
        public ConnectionRemovedMessage(object sender, params Connection[] connections)
            : base(sender, connections) { }
        public IEnumerable<Connection> Connections => Identifiables.OfType<Connection>();
    }
}
