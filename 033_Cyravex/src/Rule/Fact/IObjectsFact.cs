using System.Collections.Generic;

namespace Cyravex.Rule.Fact
{
    /// <summary>
    /// Represents an <see cref="IFact"/> which describes the state of multiple objects.
    /// </summary>
    public interface IObjectsFact<out T> : IFact
    {
        /// <summary>
        /// Gets the objects.
        /// </summary>
        IEnumerable<T> Objects { get; }
    }
}
