using Cyravex.Messaging;

namespace Cyravex.Transaction
{
    /// <summary>
    /// Pairs an action message with its inverse message under a text id. The values are fixed after
    /// construction.
    /// </summary>
    public class TransactionContext : IReadOnlyIdentifiable<string>
    {
        public TransactionContext(string textId, IMessage action, IMessage inverseAction)
        {
            Id = textId;
            Action = action;
            InverseAction = inverseAction;
        }
        public IMessage Action { get; private set; }

        public string Id { get; private set; }

        public IMessage InverseAction { get; private set;}
    }
}
