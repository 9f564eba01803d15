/*
 * Message reporting created identifiables; each constructor hands the sender and the item or items
 * to IdentifiableMessage, which exposes them through Identifiables.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace Cyravex.Business.Messages
{
    /// <summary>
    /// Provides specific information about when one or multiple identifiables were created.
    /// </summary>
    [DebuggerDisplay("Identifiables={" + nameof(Identifiables) + "}")]
    public class IdentifiableCreatedMessage : IdentifiableMessage
    {
        public IdentifiableCreatedMessage(object sender, IIdentifiable<string> identifiable) : base(sender, identifiable)
        {
        }
        public IdentifiableCreatedMessage(object sender,IEnumerable<IIdentifiable<string>> identifiables) : base(sender, identifiables)
        {

        }
        /// <summary>
        /// A call with one identifiable binds to the first constructor, while an array argument
        /// binds here rather than to the IEnumerable overload.
        /// </summary>
        public IdentifiableCreatedMessage(object sender,params IIdentifiable<string>[] identifiables) : base(sender, identifiables)
        {

        }
    }
}
