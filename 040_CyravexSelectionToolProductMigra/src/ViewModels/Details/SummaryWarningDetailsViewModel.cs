/*
 * Warning-details panel of the summary that shows the rule constraint violations passed in at
 * construction. The title count and the enabled state both come from one materialized list, so the
 * incoming sequence is enumerated only once. The panel stays disabled when there are no
 * violations.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Rule;
using Cyravex.SelectionTool.Product.MigrationWizard.Core;

namespace Cyravex.SelectionTool.Product.MigrationWizard.ViewModels.Details
{
    public class SummaryWarningDetailsViewModel : SummaryDetailsViewModelBase
    {
        #region Properties
        public IEnumerable<RuleConstraintViolation> RuleConstraintViolations { get; set; }
        #endregion

        #region Constructor
        public SummaryWarningDetailsViewModel(MigrationWizardModel migrationWizardModel, IEnumerable<RuleConstraintViolation> ruleConstraintViolations) : base(migrationWizardModel)
        {
            Init(ruleConstraintViolations);
        }
        #endregion

        #region Methods
        private void Init(IEnumerable<RuleConstraintViolation> ruleConstraintViolations)
        {
            var ruleConstraintViolationList = ruleConstraintViolations as IList<RuleConstraintViolation> ?? ruleConstraintViolations.ToList();

            RuleConstraintViolations = ruleConstraintViolationList;
            var moduleName = MigrationWizardModel.TextAppComponent.GetText("Migration.Result.WarningsDetails");
            // The localized text is a format string that receives the count as its first argument,
            // so three violations put 3 wherever the text has {0}.
            ModuleName = string.Format(moduleName, ruleConstraintViolationList.Count);
            IsEnabled = RuleConstraintViolations.Any();
        }
        #endregion
    }
}
