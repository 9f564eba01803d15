/*
 * Untyped result stating that an object falls under a rule's constraint. The parameterless
 * constructor only sets Type to Constraint and leaves Object and Rule null. The two-argument
 * constructor also requires both to be non-null.
 */
using System;
using System.Diagnostics;

namespace Cyravex.Rule
{
    /// <summary>
    ///   RuleConstraint structure
    /// </summary>
    [DebuggerDisplay("Object={Object}, Rule.Name={Rule.Name}, Type={Type}")]
    public class RuleConstraint : IWhenResult, IWhenResult<object>
    {
        public RuleConstraint()
        {
            Type = WhenResultType.Constraint;
        }

        /// <summary>
        /// Chains to this() first, so Type is already set when the null checks run.
        /// </summary>
        public RuleConstraint(object obj, IRule rule) : this()
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            if (rule == null)
            {
                throw new ArgumentNullException("rule");
            }

            Object = obj;
            Rule = rule;
        }

        #region Properties

        public object[] InvolvedObjects { get; set; }

        public object Object { get; set; }

        public IRule Rule { get; set; }

        public WhenResultType Type { get; set; }

        #endregion
    }
}
