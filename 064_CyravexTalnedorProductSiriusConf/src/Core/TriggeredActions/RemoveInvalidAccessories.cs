/*
 * Runs on "PluggedMlfb" changes and drops accessories that no longer fit the current selection.
 * First it builds the set of accessory articles allowed for the main module. It clears accessory
 * slots holding anything else and removes loose accessories outside that set. Then, for each newly
 * set accessory value, it clears the other accessory slots that match that value's conflict regex.
 * For example, with allowed {A, B}, a slot holding C is cleared. If A was just plugged and its
 * regex matches B in another slot, that B is cleared too.
 */
using System.Collections.Generic;
using System.Linq;

using Cyravex.Business.ProductDefinition.Helper;
using Cyravex.Business.ProductDefinition.Model.Article;
using Cyravex.Collections;
using Cyravex.Graph;

using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using OptionalValue = Cyravex.Talnedor.Base.UserSelection.Engine.Model.UserSelectionConfiguratorOptionalValue<string>;
using OptionalValueBase = Cyravex.Talnedor.Base.UserSelection.Engine.Model.UserSelectionConfiguratorOptionalValueBase;

using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;

using Cyravex.Talnedor.Product.SiriusConfigurator.ConfigurationWizard.Core;

namespace Cyravex.Talnedor.Product.SiriusConfigurator.Core.TriggeredActions {
	internal class RemoveInvalidAccessories : SiriusTriggeredAction {

		public RemoveInvalidAccessories( ProductDefinitionConfiguratorCore core ) : base( core ) {}

		public override IEnumerable<string> Triggers {
			get { return "PluggedMlfb".Yield(); }
		}

		public override void Execute( IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions ) {
			// The HashSet gives constant-time lookups. It is empty when the main module slot has
			// no value, which clears every plugged accessory.
			var allowed = new HashSet<string>( GetAllowedAccessories( model ) );

			foreach ( var slot in StructureHelper.GetAccessoryMlfbOptions( model )
												 .Where( slot => slot.HasValue ) // Don't deal with empty slots
												 .Where( slot => !allowed.Contains( slot.Value ) ) ) {
				slot.ClearValue();
			}

			var looseAccessories = StructureHelper.GetLooseAccessoriesList( model );
			foreach ( var listElement in
				model.GetOrderedChildren( looseAccessories ).Where( a => !allowed.Contains( StructureHelper.GetLooseAccessoryMlfbOption( model, a ).Value ) ).ToList() ) {
				model.RemoveListElement( looseAccessories, listElement );
			}

			// Only optional string changes matter here. The same list is reused below to exclude
			// the new inputs.
			var changedMlfbs = changedOptions.OfType<UserSelectionConfiguratorOptionalString>().ToList();

			// We check for every accessory, whether it conflicts with the newly selected accessory mlfbs or the main module mlfb
			foreach ( var selectedMlfb in changedMlfbs.Except( StructureHelper.GetMainModuleMlfbOption( model ).Yield() )
													  .Where( s => s.HasValue )
													  .Select( s => s.Value )
													  .ToList() ) {
				// Builds one conflict regex per newly selected accessory value. The main module's
				// own value was excluded just above.
				var regex = ConflictingAccessoryHelper.GetConflictingAccessoriesRegex( selectedMlfb );

				foreach ( var accessorySlot in StructureHelper.GetAccessoryMlfbOptions( model )
															  .Except( changedMlfbs ) // Don't operate on former input
															  .Where( s => s.HasValue ) // Don't deal with empty slots
															  .Where( otherAccessory => regex.IsMatch( otherAccessory.Value ) ) ) {
					accessorySlot.ClearValue();
				}
			}
		}

		IEnumerable<string> GetAllowedAccessories( IGraph model ) {
			var mainModuleMlfbOption = StructureHelper.GetMainModuleMlfbOption( model );

			// Without a plugged main module, no accessory is allowed.
			if ( !mainModuleMlfbOption.HasValue ) {
				return Enumerable.Empty<string>();
			}

			return Core.Graph.GetAllowedAccessories( mainModuleMlfbOption.Value ).Select( a => a.Mlfb );
		}
	}
}
