namespace Cyravex.Rule.Fact
{
    /// <summary>
    /// Represents an <see cref="IFact"/> with reference to an original <see cref="IRule"/>.
    /// </summary>
    public interface IRuleDiscriminatorFact<T, out TDiscriminator> : IFact
        where T : IRule
    {
        /// <summary>
        /// Gets the discriminator.
        /// </summary>
        TDiscriminator Discriminator { get; }
    }
}
