/*
 * Announces pasted items; the single-item constructor accepts only an
 * IdentifiableKeyValueContainer<string>, the other accepts any sequence of identifiables.
 */
using System.Collections.Generic;
using Cyravex.Business.Messages;

namespace Cyravex.Business.SelectionTool.Messages
{
    public class ItemPastedMessage : IdentifiableMessage
    {
        public ItemPastedMessage(object sender, IdentifiableKeyValueContainer<string> identifiable)
            : base(sender, identifiable) {}

        public ItemPastedMessage(object sender, IEnumerable<IIdentifiable<string>> identifiables)
            : base(sender, identifiables) {}
    }
}
