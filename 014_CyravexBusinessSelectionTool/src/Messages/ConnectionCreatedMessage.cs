/*
 * Announces newly created connections, accepting them as a sequence or as separate arguments, and
 * reads them back filtered to the Connection type.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.Messages;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Business.SelectionTool.Messages
{
    public class ConnectionCreatedMessage : IdentifiableCreatedMessage
    {
        public ConnectionCreatedMessage(object sender, IEnumerable<Connection> connections) : base(sender, connections) { }
        public ConnectionCreatedMessage(object sender, params Connection[] connections) : base(sender, connections) { }
        /// <summary>
        /// OfType drops nulls and non-Connection entries, and it is evaluated again on each
        /// enumeration.
        /// </summary>
        public IEnumerable<Connection> Connections => Identifiables.OfType<Connection>();
    }
}
