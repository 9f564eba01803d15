using System.Collections.Generic;
using Cyravex.Messaging;

namespace Cyravex.Business.Messages
{
    /// <summary>
    /// Base class for create, change and remove notifications about items keyed by a string id.
    /// </summary>
    public class IdentifiableMessage : ObjectsMessage<IIdentifiable<string>>
    { 
        /// <summary>
        /// Initializes a new instance of the <see cref="IdentifiableMessage" /> class.
        /// </summary>
        /// <param name="sender">Sender of the message.</param>
        /// <param name="changedObject">The changed object.</param>
        public IdentifiableMessage(object sender, IIdentifiable<string> changedObject) 
            : base(sender, changedObject)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="IdentifiableMessage" /> class.
        /// </summary>
        /// <param name="sender">Sender of the message.</param>
        /// <param name="identifiables">The identifiables.</param>
        protected IdentifiableMessage(object sender,IEnumerable<IIdentifiable<string>> identifiables) : base(sender,identifiables)
        {
        }
        /// <summary>
        ///     Initializes a new instance of the <see cref="IdentifiableMessage" /> class.
        /// </summary>
        /// <param name="sender">Sender of the message.</param>
        /// <param name="identifiables">The identifiables.</param>
        protected IdentifiableMessage(object sender, params IIdentifiable<string>[] identifiables) : base(sender, (IEnumerable<IIdentifiable<string>>)identifiables)
        {
        }
        /// <summary>
        /// Gets the changed identifables.
        /// </summary>
        public IEnumerable<IIdentifiable<string>> Identifiables => base.Objects;
    }
}
