/*
 * Announces that articles were connected with a network; a single mixed list of identifiables
 * carries both kinds, and the two properties split it back apart by runtime type.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;

namespace Cyravex.Business.SelectionTool.Messages
{
    public class ArticlesConnectedWithNetworkMessage : IdentifiableMessage
    {
        #region Constructor

        public ArticlesConnectedWithNetworkMessage(object sender, IEnumerable<IIdentifiable<string>> identifiables)
            : base(sender, identifiables) { }

        #endregion

        #region Public Methods

        public IEnumerable<Article> Articles => Identifiables.OfType<Article>();

        /// <summary>
        /// Null when the list holds no Network; if several are present, only the first one is
        /// returned.
        /// </summary>
        public Network Network => Identifiables.OfType<Network>().FirstOrDefault();

        #endregion
    }
}
