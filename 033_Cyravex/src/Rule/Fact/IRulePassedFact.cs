namespace Cyravex.Rule.Fact
{
    /// <summary>
    /// Represents an <see cref="IFact"/> stating that the rule of type <typeparamref name="T"/> has passed.
    /// </summary>
    public interface IRulePassedFact<T> : IFact where T : IRule
    {
    }
}
