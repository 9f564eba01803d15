namespace Cyravex.Rule.Fact
{
    /// <summary>
    /// Represents an <see cref="IFact"/> stating that the condition of the rule of type <typeparamref name="T"/> is satisfied.
    /// </summary>
    public interface IRuleConditionSatisfiedFact<T> : IFact where T : IRule
    {
    }
}
