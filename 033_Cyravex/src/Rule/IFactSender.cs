using System.Linq;

namespace Cyravex.Rule
{
    /// <summary>
    /// Represents an sender of an fact of an <see cref="IRule"/>.
    /// </summary>
    public interface IFactSender
    {
        /// <summary>
        /// Gets the fact from sender.
        /// </summary>
        object Fact { get; }

        /// <summary>
        /// Gets the <see cref="IRule"/> which has sent this fact.
        /// </summary>
        IRule Sender { get; }
    }
}
