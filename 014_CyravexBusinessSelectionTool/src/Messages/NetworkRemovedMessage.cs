/*
 * Removal message whose only payload is the network passed to the constructor; Network casts the
 * first identifiable back.
 */
using System.Linq;
using Cyravex.Business.Messages;
using Cyravex.Business.SelectionTool.Model.Network;

namespace Cyravex.Business.SelectionTool.Messages
{
    /// <summary>
    /// Carries exactly one removed network.
    /// </summary>
    public class NetworkRemovedMessage : IdentifiableRemovedMessage
    {
        public NetworkRemovedMessage(object sender, Network network)
            : base(sender, network)
        {
        }

        /// <summary>
        /// as returns null rather than throwing when the first entry is not a Network.
        /// </summary>
        public Network Network => Identifiables.First() as Network;
    }
}
