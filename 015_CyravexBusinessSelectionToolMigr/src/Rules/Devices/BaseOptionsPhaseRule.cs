/*
 * Limits options-phase rules to cases where the base condition holds and a
 * MigrationPhaseOptionsOnlyFact exists for this rule.
 */
using Cyravex.Business.SelectionTool.Migration.Facts;
using Cyravex.Rule;

namespace Cyravex.Business.SelectionTool.Migration.Rules.Devices
{
    public class BaseOptionsPhaseRule: BaseMigrationRule
    {
        public override bool When()
        {
            if ( !base.When() )
            {
                return false;
            }

            return FactLocator.Exists<MigrationPhaseOptionsOnlyFact>( this );
        }
    }
}
