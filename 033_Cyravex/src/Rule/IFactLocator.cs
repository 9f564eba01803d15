using System;
using System.Collections.Generic;
using Cyravex.Messaging;
using Cyravex.Rule.Fact;

namespace Cyravex.Rule
{
    /// <summary>
    /// Represents a repository for sent facts.
    /// It's up to the implementation to specify query possibilities.
    /// </summary>
    public interface IFactLocator
    {
        /// <summary>
        /// Occurs if a fact in <see cref="IFactLocator"/> has changed.
        /// The argument Object is the new fact which has been send.
        /// Use <see cref="IFactLocator.Resolve{T}"/> to check if it's an outdated or existing version of fact.
        /// </summary>
        event Action<object, IRule> FactChanged;

        /// <summary>
        /// States if a fact of type <typeparamref name="T"/> exists in the current context.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="rule"></param>
        /// <returns></returns>
        bool Exists<T>(IRule rule);

        /// <summary>
        /// Inserts a fact which is relevant for the passed rule.
        /// </summary>
        /// <param name="fact"></param>
        /// <param name="rule"></param>
        void Insert(object fact, IRule rule);

        /// <summary>
        /// Resolves the specified query context and returns all found facts.
        /// If implementation does not provide a query method the result of this method should be null.
        /// </summary>
        /// <param name="rule"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        IEnumerable<T> Resolve<T>(IRule rule);
        
        /// <summary>
        /// Resolves a global fact of type <typeparamref name="T"/>.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        T ResolveGlobal<T>();

        /// <summary>
        /// Retracts the specified fact if it is present.
        /// If fact does not exist, nothing happens.
        /// </summary>
        /// <param name="fact"></param>
        /// <returns>True if fact has been removed; otherwise false.</returns>
        bool Retract(object fact);

        /// <summary>
        /// Updates the specified fact.
        /// </summary>
        /// <param name="fact"></param>
        void Update(IFact fact);
    }
}
