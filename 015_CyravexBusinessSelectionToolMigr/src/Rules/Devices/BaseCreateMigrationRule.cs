/*
 * Gates the creation rules: When is true only if the base condition holds and a
 * MigrationPhaseMigrateDevicesFact can be resolved for this rule.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Migration.Facts;
using Cyravex.Business.SelectionTool.Migration.Model;
using Cyravex.Rule;

namespace Cyravex.Business.SelectionTool.Migration.Rules.Devices
{
    public class BaseCreateMigrationRule: BaseMigrationRule
    {
        public override bool When()
        {
            if ( !base.When() )
            {
                return false;
            }

            var migrationCommandFact           = FactLocator.Resolve<MigrationPhaseMigrateDevicesFact>( this ).FirstOrDefault();
            if ( null == migrationCommandFact )
            {
                return false;
            }

            return true;
        }
    }
}
