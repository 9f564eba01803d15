using System.Collections.Generic;
using System.Diagnostics;

namespace Cyravex.Business.Messages
{
    /// <summary>
    /// Provides specific information about when device(s) got removed.
    /// </summary>
    [DebuggerDisplay("Identifiables={" + nameof(Identifiables) + "}")]
    public class IdentifiableRemovedMessage : IdentifiableMessage
    {
        /// <summary>
        /// Creates a new <see cref="IdentifiableRemovedMessage"/>
        /// </summary>
        /// <param name="sender">Sender of the message</param>
        /// <param name="identifiable">removed identifiable</param>
        public IdentifiableRemovedMessage(object sender, IIdentifiable<string> identifiable) : base(sender, identifiable)
        {

        }
        /// <summary>
        /// Creates a new <see cref="IdentifiableRemovedMessage"/>
        /// </summary>
        /// <param name="sender">Sender of the message</param>
        /// <param name="identifiables">removed identifiables</param>
        public IdentifiableRemovedMessage(object sender, IEnumerable<IIdentifiable<string>> identifiables) : base(sender, identifiables)
        {
            
        }
    }
}
