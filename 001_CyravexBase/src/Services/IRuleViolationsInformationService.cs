using Cyravex.Business.Model;
using Cyravex.Logging;
using Cyravex.Rule;

namespace Cyravex.Base.Services
{
    /// <summary>
    ///   Provides information about rule constraint violations.
    /// </summary>
    public interface IRuleViolationsInformationService
    {
        /// <summary>
        /// Whether the user is allowed to acknowledge this violation.
        /// </summary>
        bool CanViolationAcknowledge(RuleConstraintViolation violation);
        /// <summary>
        /// Applies to the given violations that have the given name.
        /// </summary>
        void DisableAcknowledged(System.Collections.Generic.IEnumerable<RuleConstraintViolation> violations, string violationName);
        string GetCloseButtonText();
        /// <summary>
        /// Returns the identifiable the violation is assigned to.
        /// </summary>
        IIdentifiable<string> GetIdentifiable(RuleConstraintViolation violation);

        /// <summary>
        ///   Gets the name of an identifiable (for example a device) which depicts the location of this rule violation.
        /// </summary>
        string GetIdentifiableName(RuleConstraintViolation violation);

        /// <summary>
        ///   Gets the text for the device type if required (for example for devices).
        /// </summary>
        string GetIdentifiableProductTypeText(RuleConstraintViolation violation);

        /// <summary>
        /// Returns the detail text of the rule.
        /// </summary>
        string GetRuleDetailsText(RuleConstraintViolation violation);

        /// <summary>
        ///   Gets the name of the rule constraint.
        /// </summary>
        string GetRuleName(RuleConstraintViolation violation);

        /// <summary>
        /// Despite the parameter name, this takes the violation itself.
        /// </summary>
        string GetRuleSolutionText(RuleConstraintViolation ruleConstraintViolationName);
        string GetText(object obj);
        /// <summary>
        /// The GetTextFor methods return the captions of the text blocks in the violations window.
        /// </summary>
        string GetTextForTextBlockDetails();
        string GetTextForTextBlockRuleType();
        string GetTextForTextBlockSolution();
        string GetTextForTextBlockViolationLocation();
        string GetViolationText(RuleConstraintViolation violation);
        string GetWindowTitle();
        bool IsViolationAcknowledged(RuleConstraintViolation violation);
        void OnAcknowledgeCommandExecute(RuleConstraintViolation violation);
        /// <summary>
        /// Tells whether a fix command is available for this violation.
        /// </summary>
        bool OnErrorFixCommandCanExecute(RuleConstraintViolation violation);
        void OnErrorFixCommandExecute(RuleConstraintViolation violation);
        /// <summary>
        /// Goes to the location of the violation; the logger is passed in by the caller.
        /// </summary>
        void OnGoToCommand(RuleConstraintViolation violation, ILogger logger);
        /// <summary>
        /// Undoes the last step and clears the redo history.
        /// </summary>
        void UndoWithRedoClear();
    }
}
