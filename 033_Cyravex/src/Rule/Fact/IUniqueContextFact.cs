namespace Cyravex.Rule.Fact
{
    /// <summary>
    /// Represents an <see cref="IFact"/> with an unique context.
    /// </summary>
    public interface IUniqueContextFact<T> : IFact
    {
        /// <summary>
        /// Read-only here; it identifies the fact's unique context.
        /// </summary>
        T Context { get; }
    }
}
