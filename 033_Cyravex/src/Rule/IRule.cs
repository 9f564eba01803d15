using System.Collections.Generic;

namespace Cyravex.Rule
{
    /// <summary>
    /// When evaluates the conditions and Then performs the actions. Findings gather in
    /// ConstraintViolations and Conformities, and Clear empties both. FactLocator has a setter as
    /// well as a getter.
    /// </summary>
    public interface IRule
    {
        /// <summary>
        /// Clears the list of constraint violations and conformities.
        /// </summary>
        void Clear();

        /// <summary>
        /// Gets the constraint violations.
        /// </summary>
        IList<RuleConstraintViolation> ConstraintViolations { get; }

        /// <summary>
        /// Gets the conformities.
        /// </summary>
        IList<RuleConformity> Conformities { get; }
        
        /// <summary>
        /// Gets the associated <see cref="RuleEngine"/>.
        /// </summary>
        IFactLocator FactLocator { get; set; }

        /// <summary>
        /// Gets the unique rule name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the rule type.
        /// </summary>
        string RuleType { get; }

        /// <summary>
        /// Performs some actions.
        /// </summary>
        void Then();

        /// <summary>
        /// Evaluates some conditions.
        /// If no condition exists, return <see cref="true"/>.
        /// </summary>
        /// <returns>Evaluation result.</returns>
        bool When();
    }
}
