using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Rule.Fact;

namespace Cyravex.Rule
{
    /// <summary>
    /// Holds rules, rule groups, global facts and asserted facts. Assert hands each fact to the
    /// FactLocator of every rule in Rules. FireAllRules() works over the added rules, while the
    /// other overload takes three group sequences named initial, main and final. Retract(fact) also
    /// retracts facts derived from that fact, and RetractAll clears the facts of every rule.
    /// Globals are kept apart from asserted facts, and this interface removes them only as a whole,
    /// through RemoveAllGlobals. Lookups by type or name give null when nothing matches, and
    /// RemoveRule and RemoveGroup report success as a bool. The engine is disposable, so dispose of
    /// it when done.
    /// </summary>
    public interface IRulesEngine : IDisposable
    {
        /// <summary>
        /// Adds a global fact.
        /// </summary>
        /// <param name="global"></param>
        void AddGlobal(object global);

        /// <summary>
        /// Adds an <see cref="IRulesGroup"/>.
        /// </summary>
        /// <param name="group"></param>
        void AddGroup(IRulesGroup group);

        /// <summary>
        /// Adds an <see cref="IRule"/>.
        /// </summary>
        /// <param name="rule"></param>
        void AddRule(IRule rule);

        /// <summary>
        /// Asserts the passed <paramref name="facts"/> into <see cref="IFactLocator"/> of each <see cref="IRule"/>
        /// in <see cref="Rules"/>.
        /// </summary>
        /// <param name="facts"></param>
        void Assert(params object[] facts);

		/// <summary>
		/// Gets all <see cref="RuleConstraintViolation"/>s.
		/// </summary>
		IEnumerable<RuleConstraintViolation> ConstraintViolations { get; }

		/// <summary>
		/// Gets all conformities.
		/// </summary>
		IEnumerable<RuleConformity> Conformities { get; }
		
		/// <summary>
		/// Gets all learned facts.
		/// </summary>
		IEnumerable<object> Facts { get; }

        /// <summary>
        /// Evaluates all facts and performs matched <see cref="IRule"/> actions based on passed <see cref="IRule"/>s.
        /// </summary>
        void FireAllRules();

        /// <summary>
        /// Evaluates all facts and performs matched <see cref="IRule"/> actions based on passed <see cref="IRulesGroup"/>s.
        /// </summary>
        /// <param name="initialRuleGroups"></param>
        /// <param name="groups"></param>
        /// <param name="finalRuleGroups"></param>
        void FireAllRules(IEnumerable<IRulesGroup> initialRuleGroups, IEnumerable<IRulesGroup> groups, IEnumerable<IRulesGroup> finalRuleGroups);

        /// <summary>
        /// Gets the <see cref="IRule"/> of type <paramref name="type"/> or null.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        IRule GetRule(Type type);

        /// <summary>
        /// Gets the <see cref="IRule"/> with name <paramref name="name"/> if it exists; otherwise null.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        IRule GetRule(string name);

        /// <summary>
        /// Gets all global facts.
        /// </summary>
        IEnumerable<object> Globals { get; }

        /// <summary>
        /// Gets a collection of all <see cref="IRulesGroup"/>s.
        /// </summary>
        IEnumerable<IRulesGroup> Groups { get; }

        /// <summary>
        /// Removes all global facts.
        /// </summary>
        void RemoveAllGlobals();

        /// <summary>
        /// Removes all <see cref="IRulesGroup"/>s from this instance.
        /// </summary>
        void RemoveAllGroups();

        /// <summary>
        /// Removes all <see cref="IRule"/>s from <see cref="FactLocator"/> and this instance.
        /// </summary>
        void RemoveAllRules();

        /// <summary>
        /// Removes a <see cref="IRulesGroup"/> from this instance.
        /// </summary>
        /// <param name="group"></param>
        /// <returns></returns>
        bool RemoveGroup(IRulesGroup group);

        /// <summary>
        /// Removes the <paramref name="rule"/> if exists; otherwise false.
        /// </summary>
        /// <param name="rule"></param>
        bool RemoveRule(IRule rule);

        /// <summary>
        /// Retracts the passed <paramref name="fact"/> from all rules <see cref="IFactLocator"/>.
        /// This causes a recursive retract of all facts which are derived form <paramref name="fact"/>.
        /// </summary>
        /// <param name="fact"></param>
        void Retract(object fact);

        /// <summary>
        /// Retracts all <paramref name="facts"/> from all rules <see cref="IFactLocator"/>.
        /// </summary>
        void RetractAll();

        /// <summary>
        /// Gets a collection of all <see cref="IRule"/>s in <see cref="FactLocator"/> and this instance.
        /// </summary>
        IEnumerable<IRule> Rules { get; }
    }
}
