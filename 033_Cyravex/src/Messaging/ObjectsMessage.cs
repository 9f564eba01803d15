using System.Collections.Generic;

namespace Cyravex.Messaging
{
    /// <summary>
    /// Base class for messages that carry one or more objects of the same type.
    /// </summary>
    /// <typeparam name="T">type of the carried objects</typeparam>
    public class ObjectsMessage<T> : Message
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectsMessage{T}" /> class for a single object.
        /// </summary>
        /// <param name="sender">Sender of the message.</param>
        /// <param name="changedObject">The object.</param>
        public ObjectsMessage(object sender, T changedObject)
            : this(sender, new[] { changedObject })
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectsMessage{T}" /> class.
        /// </summary>
        /// <param name="sender">Sender of the message.</param>
        /// <param name="objects">The objects.</param>
        public ObjectsMessage(object sender, IEnumerable<T> objects)
            : base(sender)
        {
            this.Objects = objects;
        }

        /// <summary>
        /// Gets the objects carried by this message.
        /// </summary>
        public IEnumerable<T> Objects { get; private set; }
    }
}
