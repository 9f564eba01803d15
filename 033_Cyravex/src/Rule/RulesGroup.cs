/*
 * Immutable holder that pairs a member predicate with a set of rules under an optional name. Both
 * constructors reject a null predicate or a null rule set, and the two-argument form leaves Name
 * null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Cyravex.Rule
{
    [DebuggerDisplay("Name={Name}")]
    public class RulesGroup : IRulesGroup
    {
        private readonly NormalizedFunc _memberPredicate;
        private readonly string _name;
        private readonly IEnumerable<IRule> _rules;

        /// <summary>
        /// Chains to the validating constructor first, so a null name is accepted while a null
        /// predicate or rule set still throws.
        /// </summary>
        public RulesGroup(string name, NormalizedFunc memberPredicate, IEnumerable<IRule> rules) : this(memberPredicate, rules)
        {
            _name = name;
        }

        public RulesGroup(NormalizedFunc memberPredicate, IEnumerable<IRule> rules)
        {
            if (memberPredicate == null)
            {
                throw new ArgumentNullException("memberPredicate");
            }

            if (rules == null)
            {
                throw new ArgumentNullException("rules");
            }

            _memberPredicate = memberPredicate;
            // The sequence is kept as passed, not copied. A lazy source, or one changed later, is
            // therefore seen by every read of Rules.
            _rules = rules;
        }

        public NormalizedFunc MemberPredicate
        {
            get
            {
                return _memberPredicate;
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
        }

        /// <see cref="IRulesGroup.Rules" />
        [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
        public IEnumerable<IRule> Rules
        {
            get
            {
                return _rules;
            }
        }
    }
}
