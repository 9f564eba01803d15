/*
 * Base for postprocessing rules that turn migration status messages of one level into rule
 * constraint violations once a MigrationCompletedFact exists. HandleMigrationStatusInfosForLevel
 * walks every device info entry and each identifiable's info list. It filters the entries by level
 * and creates one violation per matching entry.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Migration.Facts;
using Cyravex.Business.SelectionTool.Migration.Model;
using Cyravex.Business.SelectionTool.Migration.ValueObjects;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Business.Rules;
using Cyravex.Rule;

namespace Cyravex.Business.SelectionTool.Migration.Rules.Postprocessing
{
    public abstract class MigrationStatusToConstraintViolationsRule: BaseMigrationRule
    {
        public override bool When()
        {
            if ( !base.When() )
            {
                return false;
            }

            return FactLocator.Exists<MigrationCompletedFact>( this );
        }

        protected void HandleMigrationStatusInfosForLevel( MigrationInformationType level )
        {
            // The count taken before conversion lets the log report only the violations added
            // here: 3 before and 5 after logs "2 Error(s)".
            int before = ConstraintViolations.Count();
            // all info for the device candidates
            foreach ( DeviceInfoEntry status in MigrationInfoManager.DeviceInfos.Values )
            {
                // the info for a specific element (ne -names etc)
                foreach ( var infoPair in status.Infos )
                {
                    // Entries of other levels are skipped here and left for rules that handle
                    // those levels.
                    MigrationInfoEntriesToConstrainsViolations( infoPair.Key, infoPair.Value.Where( info => info.Level == level ) );
                }
            }
            Logger.Info( string.Format( "Migration messages converted - {0} {1}(s) converted to RuleConstraintViolations", ConstraintViolations.Count() - before, level ), this );
        }
        private void MigrationInfoEntriesToConstrainsViolations( Identifiable identifiable, IEnumerable<InfoEntry> infoEntries )
        {
            foreach ( InfoEntry info in infoEntries )
            {
                // The violation targets the identifiable the infos were filed under, and carries
                // the message as an application text id plus the entry's own source identifiable.
                RuleConstraintViolation constraintViolation = new RuleConstraintViolation
                {
                    Object = identifiable,
                    Rule = this,
                    InvolvedObjects = new object[]
                                      {
                                          new TextId( info.TextId, TextId.TextTypes.ApplicationText ),
                                          info.SourceIdentifiable
                                      }
                };

                ConstraintViolations.Add( constraintViolation );
            }
        }
    }
}
