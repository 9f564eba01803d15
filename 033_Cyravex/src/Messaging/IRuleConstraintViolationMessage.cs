using System.Collections.Generic;
using Cyravex.Rule;

namespace Cyravex.Messaging
{
    /// <summary>
    /// Represents a message for rule constraint violations.
    /// </summary>
    public interface IRuleConstraintViolationMessage : IMessage
    {
        /// <summary>
        /// Gets the rule constraint violations.
        /// </summary>
        IEnumerable<RuleConstraintViolation> RuleConstraintViolations { get; }
    }
}
