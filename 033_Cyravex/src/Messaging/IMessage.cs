namespace Cyravex.Messaging
{
    /// <summary>
    /// Represents a message which could be sent.
    /// </summary>
    public interface IMessage
    {
        /// <summary>
        /// Gets the sender of this message.
        /// </summary>
        object Sender { get; }
    }
}
