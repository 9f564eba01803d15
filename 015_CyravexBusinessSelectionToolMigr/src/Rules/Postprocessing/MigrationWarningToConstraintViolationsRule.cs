/*
 * After the base Then step, this rule passes Warning-level migration status entries to the
 * inherited HandleMigrationStatusInfosForLevel; its RuleType is "Warning".
 */
using Cyravex.Business.SelectionTool.Migration.Facts;
using Cyravex.Business.SelectionTool.Migration.Model;

namespace Cyravex.Business.SelectionTool.Migration.Rules.Postprocessing
{
    public class MigrationWarningToConstraintViolationsRule : MigrationStatusToConstraintViolationsRule
    {
        public MigrationWarningToConstraintViolationsRule()
        {
            RuleType = "Warning";
        }

        public override void Then()
        {
            base.Then();

            HandleMigrationStatusInfosForLevel(MigrationInformationType.Warning);
        }
    }
}
