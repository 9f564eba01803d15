namespace Cyravex.Rule.Fact
{
    /// <summary>
    /// Represents an <see cref="IObjectFact{T}"/> for which the rule of type <typeparamref name="TRule"/> has passed.
    /// </summary>
    public interface IRulePassedObjectFact<TRule, T> : IObjectFact<T>, IFact where TRule : IRule
    {
    }
}
