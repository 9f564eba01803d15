/*
 * Carries a removal notice for one or many accessories. It passes them to the article-removal base
 * and reads them back as typed values by casting or filtering.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Business.SelectionTool.Messages
{
    [System.Diagnostics.DebuggerDisplay("Accessory={Accessory}")]
    public class AccessoryRemovedMessage : ArticleRemovedMessage
    {
        public AccessoryRemovedMessage(object sender, Accessory accessory) : base(sender, accessory)
        {
        }

        public AccessoryRemovedMessage(object sender, IEnumerable<Accessory> accessories) : base(sender, accessories)
        {
        }

        /// <summary>
        /// Yields null when the base's Article is not an Accessory.
        /// </summary>
        public Accessory Accessory => Article as Accessory;
        public IEnumerable<Accessory> Accessories => Identifiables.OfType<Accessory>();
    }
}
