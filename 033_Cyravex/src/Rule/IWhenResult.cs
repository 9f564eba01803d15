using System;

namespace Cyravex.Rule
{
    /// <summary>
    /// Represents the result of a <see cref="IRule"/> When-condition.
    /// </summary>
    public interface IWhenResult<T>
    {
        /// <summary>
        /// Gets the involved objects of the rule.
        /// </summary>
        object[] InvolvedObjects { get; set; }

        /// <summary>
        /// Gets the resulting object.
        /// </summary>
        T Object { get; set; }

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
