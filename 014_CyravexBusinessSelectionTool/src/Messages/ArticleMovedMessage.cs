using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.Messages;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Business.SelectionTool.Messages
{
    /// <summary>
    /// Names the slots whose content changed because of a move, not the article that was moved.
    /// </summary>
    public class ArticleMovedMessage : IdentifiableMessage
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ArticleMovedMessage" /> class.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="affectedSlots">The slots.</param>
        public ArticleMovedMessage(object sender, IEnumerable<Slot> affectedSlots)
            : base(sender, affectedSlots) { }

        #endregion

        #region Public methods

        /// <summary>
        /// Uses "as" inside Select, so an item that is not a slot comes out as null instead of
        /// being dropped; check each element for null.
        /// </summary>
        public IEnumerable<Slot> AffectedSlots => Identifiables.Select(identifiable => identifiable as Slot);

        #endregion
    }
}
