/*
 * Converts migration info entries of level Error into rule constraint violations once migration is
 * complete, with the rule type set to Error.
 */
using Cyravex.Business.SelectionTool.Migration.Model;


namespace Cyravex.Business.SelectionTool.Migration.Rules.Postprocessing
{
    public class MigrationErrorToConstraintViolationsRule: MigrationStatusToConstraintViolationsRule
    {
        public MigrationErrorToConstraintViolationsRule()
        {
            RuleType = "Error";
        }

        public override void Then()
        {
            base.Then();
            HandleMigrationStatusInfosForLevel( MigrationInformationType.Error );
        }
    }
}
