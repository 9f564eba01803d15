using System.Linq;
using Cyravex.Business.Messages;
using Cyravex.Business.SelectionTool.Model.Network;

namespace Cyravex.Business.SelectionTool.Messages
{
    /// <summary>
    /// Although the name says removed, this class derives from IdentifiableCreatedMessage, so
    /// handlers match it by that base type.
    /// </summary>
    public class NetworkRemovedMessage : IdentifiableCreatedMessage
    {
        public NetworkRemovedMessage(object sender, Network network)
            : base(sender, network)
        {
        }

        /// <summary>
        /// Null when the item is not a Network.
        /// </summary>
        public Network Network => Identifiables.First() as Network;
    }
}
