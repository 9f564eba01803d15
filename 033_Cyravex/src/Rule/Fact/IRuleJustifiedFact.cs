namespace Cyravex.Rule.Fact
{
    /// <summary>
    /// Represents an <see cref="IFact"/> stating that the rule of type <typeparamref name="T"/> is justified.
    /// </summary>
    public interface IRuleJustifiedFact<T> : IFact where T : IRule
    {
    }
}
