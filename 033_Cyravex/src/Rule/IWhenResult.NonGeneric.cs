namespace Cyravex.Rule
{
    /// <summary>
    /// Represents the untyped result of a <see cref="IRule"/> When-condition.
    /// </summary>
    public interface IWhenResult
    {
        /// <summary>
        /// Gets the involved objects of the rule.
        /// </summary>
        object[] InvolvedObjects { get; set; }

        /// <summary>
        /// Gets the resulting object.
        /// </summary>
        object Object { get; set; }

        /// <summary>
        /// Gets the <see cref="IRule"/> this result was created by.
        /// </summary>
        IRule Rule { get; set; }

        /// <summary>
        /// Gets the <see cref="WhenResultType"/> of this result.
        /// </summary>
        WhenResultType Type { get; set; }
    }
}
