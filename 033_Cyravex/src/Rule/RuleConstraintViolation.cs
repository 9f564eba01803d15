/*
 * Result reporting that an object violates a rule; Type starts as ConstraintViolation. Parent
 * stays null and UnHandled stays false until they are set.
 */
using System;
using System.Diagnostics;

namespace Cyravex.Rule
{
    /// <summary>
    ///   RuleConstraintViolation structure
    /// </summary>
    [DebuggerDisplay("Rule.Name={Rule.Name}, Type={Type}")]
    public class RuleConstraintViolation : IWhenResult, IWhenResult<object>
    {
        public RuleConstraintViolation()
        {
            Type = WhenResultType.ConstraintViolation;
        }

        /// <summary>
        /// Unlike RuleConstraint, this constructor has no null checks, so a violation may hold a
        /// null object or rule.
        /// </summary>
        public RuleConstraintViolation(object obj, IRule rule) : this()
        {
            Object = obj;
            Rule = rule;
        }

        #region Properties

        public object[] InvolvedObjects { get; set; }

        public object Parent { get; set; }

        public object Object { get; set; }

        public IRule Rule { get; set; }

        public WhenResultType Type { get; set; }

        public bool UnHandled { get; set; }

        #endregion
    }
}
