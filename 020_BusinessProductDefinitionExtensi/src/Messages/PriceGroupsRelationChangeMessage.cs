/*
 * A distinct IdentifiableChangedMessage type, so receivers can tell this change apart by type.
 * Both constructors pass the sender and one or many identifiables straight to the base.
 */
namespace Business.ProductDefinition.Extension.Messages
{
    using System.Collections.Generic;

    using Cyravex;
    using Cyravex.Business.Messages;

    public class PriceGroupsRelationChangeMessage : IdentifiableChangedMessage
    {
        public PriceGroupsRelationChangeMessage(object sender, IIdentifiable<string> identifiable)
            : base(sender, identifiable)
        {
        }

        public PriceGroupsRelationChangeMessage(object sender, IEnumerable<IIdentifiable<string>> identifiables)
            : base(sender, identifiables)
        {
        }
    }
}
