using System.Linq;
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

        /// <summary>
        /// Takes the action and then its inverse from the given messages; one not given is null.
        /// </summary>
        public TransactionContext(string textId, params IMessage[] messages)
            : this(textId, messages.ElementAtOrDefault(0), messages.ElementAtOrDefault(1))
        {
        }
        public IMessage Action { get; private set; }

        public string Id { get; private set; }

        public IMessage InverseAction { get; private set;}
    }
}
