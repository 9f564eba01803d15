using System.Collections.Generic;
using System.Diagnostics;

namespace Cyravex.Business.Messages
{
    /// <summary>
    /// Provides specific information about when device(s) got changed.
    /// </summary>
    [DebuggerDisplay("Identifiables={" + nameof(Identifiables) + "}")]
    public class IdentifiableChangedMessage : IdentifiableMessage
    {
        /// <summary>
        /// Creates a new <see cref="IdentifiableChangedMessage"/>
        /// </summary>
        /// <param name="sender">Sender of the message</param>
        /// <param name="identifiable">changed identifiable</param>
        public IdentifiableChangedMessage(object sender, IIdentifiable<string> identifiable) : base(sender, identifiable)
        {

        }
        /// <summary>
        /// Creates a new <see cref="IdentifiableChangedMessage"/>
        /// </summary>
        /// <param name="sender">Sender of the message</param>
        /// <param name="identifiables">changed identifiables</param>
        public IdentifiableChangedMessage(object sender, IEnumerable<IIdentifiable<string>> identifiables) : base(sender, identifiables)
        {
            
        }
    }
}
