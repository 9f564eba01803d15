namespace Cyravex.Rule.Fact
{
    /// <summary>
    /// Represents an <see cref="IObjectsFact{T}"/> for which the rule of type <typeparamref name="TRule"/> has passed.
    /// </summary>
    public interface IRulePassedObjectsFact<TRule, T> : IObjectsFact<T>, IFact where TRule : IRule
    {
    }
}
