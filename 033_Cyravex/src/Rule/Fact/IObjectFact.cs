namespace Cyravex.Rule.Fact
{
    /// <summary>
    /// Represents an <see cref="IFact"/> which describes the state of an object.
    /// </summary>
    public interface IObjectFact<out T> : IFact
    {
        /// <summary>
        /// Gets the object.
        /// </summary>
        T Object { get; }
    }
}
