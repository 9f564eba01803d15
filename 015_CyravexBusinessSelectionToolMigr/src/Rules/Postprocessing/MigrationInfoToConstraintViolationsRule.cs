/*
 * After the base Then step, this rule passes Info-level migration status entries to the inherited
 * HandleMigrationStatusInfosForLevel; its RuleType is "Info".
 */
using Cyravex.Business.SelectionTool.Migration.Facts;

namespace Cyravex.Business.SelectionTool.Migration.Rules.Postprocessing
{
    public class MigrationInfoToConstraintViolationsRule : MigrationStatusToConstraintViolationsRule
    {
        public MigrationInfoToConstraintViolationsRule()
        {
            RuleType = "Info";
        }

        public override void Then()
        {
            base.Then();
            
            HandleMigrationStatusInfosForLevel(Migration.Model.MigrationInformationType.Info);
        }
    }

}
