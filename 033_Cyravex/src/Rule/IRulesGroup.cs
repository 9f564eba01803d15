using System.Collections.Generic;

namespace Cyravex.Rule
{
    /// <summary>
    /// Represents the contract for a rules group.
    /// </summary>
    public interface IRulesGroup
    {
        /// <summary>
        /// Gets the rule approach <see cref="NormalizedFunc"/>.
        /// </summary>
        NormalizedFunc MemberPredicate { get; }

        /// <summary>
        /// Gets the name of this <see cref="IRulesGroup"/>.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets all <see cref="IRule"/>s of this group.
        /// </summary>
        IEnumerable<IRule> Rules { get; }
    }
}
