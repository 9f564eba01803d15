using System.Collections.Generic;
using Cyravex.Business.Model;
using Cyravex.Messaging;

namespace Cyravex.Business.SelectionTool.Messages
{
    /// <summary>
    /// Sent before a catalog item is placed; Tag and Target can be set after construction, so
    /// handlers may fill them in.
    /// </summary>
    public class CatalogItemPlacingMessage : Message
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CatalogItemPlacingMessage" /> class.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="articleContainer">The item to place.</param>
        /// <param name="identifiableList">The accessories.</param>
        public CatalogItemPlacingMessage(object sender, object articleContainer,
            IEnumerable<IArticle> identifiableList) : base(sender)
        {
            // Stored as an untyped object, so receivers must cast it themselves.
            Item = articleContainer;
            // The sequence is kept as passed in, not copied, and may be null.
            Accessories = identifiableList;
        }

        #endregion

        #region Public Methods

        public object Item { get; private set; }

        public IEnumerable<IArticle> Accessories { get; private set; }

        /// <summary>
        /// Extra data the caller attaches; its contents are not checked here.
        /// </summary>
        public object Tag { get; set; }

        public IIdentifiable<string> Target { get; set; }
        #endregion
    }
}
