using System.Collections.Generic;
using System.Linq;

using Cyravex;
using Cyravex.Collections;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

using Cyravex.Talnedor.Product.SiriusConfigurator.ConfigurationWizard.Core;

namespace Cyravex.Talnedor.Product.SiriusConfigurator.Core.TriggeredActions {
	/// <summary>
	/// Runs on every PluggedMlfb change. It empties accessory slots that are covered by a composite
	/// slot that now holds a module.
	/// </summary>
	internal class RemoveArticlesFromCompositeSlots : SiriusTriggeredAction {
		public RemoveArticlesFromCompositeSlots( ProductDefinitionConfiguratorCore core ) : base( core ) {}

		public override IEnumerable<string> Triggers {
			get { return "PluggedMlfb".Yield(); }
		}

		public override void Execute( IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions ) {
			// Maps each slot type name to the names of the slot types its composite covers.
			var slots       = Core.Graph.GetAllSlotTypes();
			var compositeSlotNames =
				slots.ToDictionary( s => s.Name,
									s => Core.Graph.GetAllSlotTypesForCompositeSlot( s ).Select( ss => ss.Name ).ToList() );

			var accessorySlots = StructureHelper.GetAccessorySlots( model ).ToList();

			// We know, what slots will become invalid, by checking which
			// compositeSlot a module was plugged into. The names of the
			// compositeSlots can be used as an identifier in the graph
			var modulesInBrokenSlots = accessorySlots.Where( slot => StructureHelper.HasModule( model, slot ) )
													 .SelectMany( s => compositeSlotNames[ StructureHelper.GetSlotName( model, s ) ] )
													 .ToList();

			// Now we can remove all invalid slots ...
			foreach ( var slot in accessorySlots ) {
				// A slot whose own name appears in the list is emptied, even if it is the occupied
				// composite slot itself, when another occupied slot covers it.
				if ( modulesInBrokenSlots.Contains( StructureHelper.GetSlotName( model, slot ) ) ) {
					StructureHelper.GetMlfbOption( model, slot ).ClearValue();
				}
			}
		}
	}
}
