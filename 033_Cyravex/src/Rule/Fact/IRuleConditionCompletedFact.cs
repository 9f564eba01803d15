namespace Cyravex.Rule.Fact
{
    /// <summary>
    /// Represents an <see cref="IFact"/> stating that the condition of the rule of type <typeparamref name="T"/> has completed.
    /// </summary>
    public interface IRuleConditionCompletedFact<T> : IFact where T : IRule
    {
    }
}
