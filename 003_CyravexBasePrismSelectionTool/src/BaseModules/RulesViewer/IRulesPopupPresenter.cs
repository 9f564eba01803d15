using System;
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.RulesViewer
{
    /// <summary>
    /// Presenter contract for the rule violations popup. RefreshViolations replaces what is shown
    /// with the given violations for the given identifiable. ShowRuleViolationsInDialog decides
    /// whether violations appear in a dialog.
    /// </summary>
    public interface IRulesPopupPresenter : IDisposable
    {
        #region public properties

        /// <summary>
        /// Gets or sets a value indicating whether [show rule violations in dialog].
        /// </summary>
        /// <value><c>true</c> if [show rule violations in dialog]; otherwise, <c>false</c>.</value>
        bool ShowRuleViolationsInDialog { get; set; }

        #endregion

        #region public methods

        /// <summary>
        ///     Refreshes the specified identifiable.
        /// </summary>
        /// <param name="identifiable">The identifiable.</param>
        /// <param name="ruleConstraintViolations">The rule infos.</param>
        void RefreshViolations(Identifiable identifiable, IEnumerable<RuleConstraintViolation> ruleConstraintViolations);

        #endregion
    }
}
