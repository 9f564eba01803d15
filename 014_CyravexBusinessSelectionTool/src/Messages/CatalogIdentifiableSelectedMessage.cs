/*
 * Selection message for a catalog item that also carries a list of sub-items; the item travels in
 * the base identifiable list, the sub-items in their own property.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.Messages;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Business.SelectionTool.Messages
{
    public class CatalogIdentifiableSelectedMessage : IdentifiableSelectedMessage
    {
        #region Constructor

        public CatalogIdentifiableSelectedMessage(object sender, CatalogItem catalogItem, List<IArticle> subItems) :
            base(sender, catalogItem)
        {
            // The list reference is stored as given, so later changes made through the caller's
            // reference show up here.
            SubItems = subItems;
        }

        #endregion

        #region Public Methods

        public List<IArticle> SubItems { get; private set; }

        /// <summary>
        /// The catalog item is the first identifiable; as yields null if that entry is not a
        /// CatalogItem.
        /// </summary>
        public CatalogItem CatalogItem => Identifiables.First() as CatalogItem;

        #endregion
    }
}
