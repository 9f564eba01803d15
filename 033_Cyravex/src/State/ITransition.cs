using System;
using System.Linq.Expressions;

namespace Cyravex.State
{
    /// <summary>
    /// Represents a transition between two states which is an edge of an state graph.
    /// </summary>
    public interface ITransition : ITransitionBase
    {
        /// <summary>
        /// Gets the predicate of this <see cref="ITransition" /> instance.
        /// </summary>
        NormalizedPredicate Trigger { get; }

        /// <summary>
        /// Gets the type of this <see cref="ITransition" /> instance.
        /// </summary>
        Type TriggerType { get; }
    }

    /// <summary>
    /// Represents a transition which is triggered by a trigger of type <typeparamref name="TTrigger"/>.
    /// </summary>
    public interface ITransition<TTrigger> : ITransition
    {
        /// <summary>
        /// Gets the predicate which is evaluated on a trigger.
        /// </summary>
        Expression<Predicate<TTrigger>> Predicate { get; }
    }
}
