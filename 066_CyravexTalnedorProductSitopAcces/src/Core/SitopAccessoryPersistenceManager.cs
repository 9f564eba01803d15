/*
 * Saves the user's accessory selection along with a current-distribution count and the number of
 * selectivity modules that count requires. Save first refreshes LastSavedSelections from the
 * graph. It then passes the service a lazily built action that either writes both properties on
 * the inherited Identifiable or removes them, depending on whether the advice option is visible.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Specific.PowerSupplies;
using Cyravex.Graph;
using Cyravex.Logging;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

#endregion

namespace Cyravex.Talnedor.Product.SitopAccessoryConfigurator.Core
{
    internal class SitopAccessoryPersistenceManager : UserSelectionPersistenceManager
    {
        public SitopAccessoryPersistenceManager( ILogger logger, IBusinessObject device, IUserSelectionService userSelectionService ) : base( logger, device, userSelectionService )
        {
        }

        /// <summary>
        /// Lazy iterator: SetCurrentDistributionCount runs only when the service enumerates the
        /// sequence, and runs again on every enumeration.
        /// </summary>
        private IEnumerable<Action> GetActions( IGraph model )
        {
            yield return SetCurrentDistributionCount( model );
        }

        private Action SetCurrentDistributionCount( IGraph model )
        {
            // if nothing should be visible, remove all properties from the model to guarantee that nothing is left
            if( !StructureHelper.GetAdviceOption( model ).Visible )
            {
                // Both properties are removed together, so no stale count stays on the object
                // while the advice is hidden.
                return () =>
                       {
                           Identifiable.RemoveProperty( "CurrentDistributionCount" );
                           Identifiable.RemoveProperty( "SelectivityRequiredCount" );
                       };
            }

            UserSelectionConfiguratorOptionalInt currentDistributionCountOption = StructureHelper.GetCurrentDistributionCountOption( model );
            // The required count is computed now, while the closure below reads the option's Value
            // again when it runs.
            int                                  requiredCount                  = Cyravex.Business.SelectionTool.Specific.PowerSupplies.Helper.CalculateRequiredSelectivityModuleCount( currentDistributionCountOption.Value );

            return () =>
                   {
                       Identifiable.SetProperty( "CurrentDistributionCount", currentDistributionCountOption.Value, true );
                       Identifiable.SetProperty( "SelectivityRequiredCount", requiredCount, true );
                   };
        }

        public override void Save( IGraph model, IEnumerable<Tuple<string, int>> mlfbs )
        {
            // get the most up-to-date selections before saving them in the selection list
            LastSavedSelections = UserSelectionHelper.GetFormattedUserSelections( model );

            // No model value is read here yet; enumeration by the service triggers it.
            IEnumerable<Action> additionalActions = GetActions( model );

            // This call takes LastSavedSelections, so it must be assigned before this line.
            UserSelectionService.Save( Identifiable, mlfbs, MlfbsToKeep, LastSavedSelections, UserSelectionsKey, additionalActions );
        }
    }
}
