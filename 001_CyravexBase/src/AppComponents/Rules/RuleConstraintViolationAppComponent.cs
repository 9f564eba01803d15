using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Rule;
using Cyravex.ServiceLocation;

namespace Cyravex.Base.AppComponents.Rules
{
    /// <summary>
    /// Keeps the violations the rules engine found in the solution. A violation belongs to an
    /// identifiable when the identifiable is its object, its parent or the device owning its object.
    /// Each update reports the violations of the given facts, or all of them when no fact is given.
    /// </summary>
    public class RuleConstraintViolationAppComponent : IViolationReceiver
    {
        private const string Error = "Error";
        private const string Info = "Info";
        private const string Warning = "Warning";

        private ISolutionGraph _solutionGraph;
        private List<RuleConstraintViolation> _violations = new List<RuleConstraintViolation>();

        public IEnumerable<RuleConstraintViolation> RuleConstraintViolations => _violations;

        /// <summary>
        /// Resolved on first use: the receiver is created while the container is configured.
        /// </summary>
        private ISolutionGraph SolutionGraph => _solutionGraph ?? (_solutionGraph = ServiceLocator.Current.GetInstance<ISolutionGraph>());

        public event Action<IEnumerable<RuleConstraintViolation>> ErrorRaised;

        public event Action<IEnumerable<RuleConstraintViolation>> InfoRaised;

        public event Action<IEnumerable<RuleConstraintViolation>> RuleConstraintViolationsRaised;

        public event Action<IEnumerable<RuleConstraintViolation>> WarningRaised;

        public void Clear()
        {
            _violations = new List<RuleConstraintViolation>();
        }

        /// <summary>
        /// The most severe rule type (Error, then Warning, then Info) among the violations of the
        /// identifiable that are not acknowledged; null when there is none.
        /// </summary>
        public string GetIdentifiableCheckState(IIdentifiable<string> identifiable)
        {
            var device = identifiable as GraphElement;
            var ruleTypes = GetRuleConstraintViolations(identifiable)
                .Where(violation => device == null || !IsRuleAcknowledged(device, violation))
                .Select(violation => violation.Rule.RuleType).ToList();

            return new[] { Error, Warning, Info }.FirstOrDefault(ruleTypes.Contains);
        }

        public IEnumerable<RuleConstraintViolation> GetRuleConstraintViolations(IIdentifiable<string> identifiable)
        {
            return _violations.Where(violation => BelongsTo(violation, identifiable)).ToList();
        }

        public IEnumerable<RuleConstraintViolation> GetRuleConstraintViolations(IIdentifiable<string> identifiable, List<RuleConstraintViolation> constraints)
        {
            var ruleNames = constraints.Select(constraint => constraint.Rule.Name).ToList();
            return GetRuleConstraintViolations(identifiable).Where(violation => ruleNames.Contains(violation.Rule.Name)).ToList();
        }

        /// <summary>
        /// Acknowledged rules are kept on the solution under their name without the 32 leading
        /// characters of the rule namespace.
        /// </summary>
        public bool IsRuleAcknowledged(GraphElement device, RuleConstraintViolation violation)
        {
            var solution = SolutionGraph.GetParent<Solution>(device);
            var acknowledged = solution?.GetProperty(GraphProperties.Identifiable.AcknowledgedKey) as ScalarTypeList<object>;
            return acknowledged != null && acknowledged.Contains(violation.Rule.Name.Substring(32));
        }

        public void RaiseRuleConstraintViolationsChanged(params IIdentifiable<string>[] facts)
        {
            var violations = facts == null || facts.Length == 0
                ? _violations.ToList()
                : _violations.Where(violation => facts.Any(fact => BelongsTo(violation, fact))).ToList();

            RuleConstraintViolationsRaised?.Invoke(violations);
            Raise(ErrorRaised, violations, Error);
            Raise(WarningRaised, violations, Warning);
            Raise(InfoRaised, violations, Info);
        }

        /// <summary>
        /// The rules engine reports the violations of the facts it ran for: they replace the ones kept
        /// for those facts, and the violations of every other fact stay. Without facts they replace all.
        /// </summary>
        public void UpdateRuleConstraintViolations(IEnumerable<IIdentifiable<string>> facts, IEnumerable<RuleConstraintViolation> ruleConstraintViolations, IEnumerable<RuleConformity> conformities)
        {
            var given = facts?.ToList();
            _violations = given == null || given.Count == 0
                ? ruleConstraintViolations.ToList()
                : _violations.Where(violation => !given.Any(fact => BelongsTo(violation, fact))).Concat(ruleConstraintViolations).ToList();
            RaiseRuleConstraintViolationsChanged(facts?.ToArray());
        }

        private bool BelongsTo(RuleConstraintViolation violation, IIdentifiable<string> identifiable)
        {
            if (violation.Object == identifiable || violation.Parent == identifiable)
            {
                return true;
            }

            var objectIdentifiable = violation.Object as IIdentifiable<string>;
            return identifiable is Device && objectIdentifiable != null && SolutionGraph.GetParent<Device>(objectIdentifiable) == identifiable;
        }

        private static void Raise(Action<IEnumerable<RuleConstraintViolation>> handler, IEnumerable<RuleConstraintViolation> violations, string ruleType)
        {
            var ofType = violations.Where(violation => violation.Rule.RuleType == ruleType).ToList();
            if (ofType.Any())
            {
                handler?.Invoke(ofType);
            }
        }
    }
}
