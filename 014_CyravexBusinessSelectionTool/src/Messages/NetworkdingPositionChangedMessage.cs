/*
 * Change message for a position update that takes one identifiable or a sequence of them and adds
 * no properties beyond its base.
 */
using System.Collections.Generic;
using Cyravex.Business.Messages;

namespace Cyravex.Business.SelectionTool.Messages
{
    public class NetworkdingPositionChangedMessage : IdentifiableChangedMessage
    {
        #region Constructor

        public NetworkdingPositionChangedMessage(object sender, IIdentifiable<string> identifiable) : base(sender, identifiable) { }
        /// <summary>
        /// Items of any identifiable type are accepted, and nothing here filters them.
        /// </summary>
        public NetworkdingPositionChangedMessage(object sender, IEnumerable<IIdentifiable<string>> identifiables)  : base(sender, identifiables) { }

        #endregion
    }
}
