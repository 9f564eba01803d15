namespace Cyravex.Messaging
{
    /// <summary>
    /// Base class of the messages sent through <see cref="IMessenger"/>; it carries the sender.
    /// </summary>
    public abstract class Message : IMessage
    {
        protected Message(object sender)
        {
            Sender = sender;
        }

        public object Sender { get; private set; }
    }
}
