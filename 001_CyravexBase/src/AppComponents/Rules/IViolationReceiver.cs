using System;
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Rule;
using Cyravex.Undo;

namespace Cyravex.Base.AppComponents.Rules
{
    /// <summary>
    /// Receives the rule constraint violations found for facts and reports them per identifiable,
    /// through separate events for errors, warnings and infos.
    /// </summary>
    public interface IViolationReceiver
    {
        IEnumerable<RuleConstraintViolation> RuleConstraintViolations { get; }

        void Clear();
        string GetIdentifiableCheckState(IIdentifiable<string> identifiable);

        /// <summary>
        ///   gets violations which are assigend to the submitted identifiable
        /// </summary>
        /// <param name = "identifiable"></param>
        /// <returns></returns>
        IEnumerable<RuleConstraintViolation> GetRuleConstraintViolations(IIdentifiable<string> identifiable);

        /// <summary>
        ///   gets violations with name submitted by constraints list which are assigend to the submitted identifiable
        /// </summary>
        /// <param name = "identifiable"></param>
        /// <returns></returns>
        IEnumerable<RuleConstraintViolation> GetRuleConstraintViolations(IIdentifiable<string> identifiable, List<RuleConstraintViolation> constraints);

        /// <summary>
        /// Whether the user has acknowledged this violation on the given device.
        /// </summary>
        bool IsRuleAcknowledged(GraphElement device, RuleConstraintViolation violation);

        /// <summary>
        /// The facts are a params array, so a call may pass none of them.
        /// </summary>
        void RaiseRuleConstraintViolationsChanged(params IIdentifiable<string>[] facts);

        /// <summary>
        /// Facts, violations and conformities arrive together in one call, so one update can carry
        /// all three.
        /// </summary>
        void UpdateRuleConstraintViolations(IEnumerable<IIdentifiable<string>> facts, IEnumerable<RuleConstraintViolation> ruleConstraintViolations, IEnumerable<RuleConformity> conformities);
        /// <summary>
        /// Each event delivers the whole batch of violations as one enumerable, not one call per
        /// violation.
        /// </summary>
        event Action<IEnumerable<RuleConstraintViolation>> ErrorRaised;
        event Action<IEnumerable<RuleConstraintViolation>> InfoRaised;
        event Action<IEnumerable<RuleConstraintViolation>> RuleConstraintViolationsRaised;
        event Action<IEnumerable<RuleConstraintViolation>> WarningRaised;
    }
}
