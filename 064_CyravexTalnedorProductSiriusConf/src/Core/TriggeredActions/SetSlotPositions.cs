/*
 * Runs on "PluggedMlfb" changes and lays out the slots again, but only when the main module option
 * is among the changed options. It picks the article mapping whose regex matches the main module
 * value. With that mapping it writes X, Y, height, width and line geometry into each graph slot.
 * The values come from the sorted slot types of Core.Graph, matched by index. A slot whose
 * SlotDependencies entry is among GetMainModuleSlots' results gets an empty line instead of
 * geometry.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using Cyravex;
using Cyravex.Business.ProductDefinition.Helper;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.AccessoryMatrix;
using Cyravex.Business.ProductDefinition.Model.Article;
using Cyravex.Collections;
using Cyravex.Graph;

using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using OptionalValue = Cyravex.Talnedor.Base.UserSelection.Engine.Model.UserSelectionConfiguratorOptionalValue<string>;
using OptionalValueBase = Cyravex.Talnedor.Base.UserSelection.Engine.Model.UserSelectionConfiguratorOptionalValueBase;

using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;

using Cyravex.Talnedor.Product.SiriusConfigurator.ConfigurationWizard.Core;

namespace Cyravex.Talnedor.Product.SiriusConfigurator.Core.TriggeredActions {
	internal class SetSlotPositions : SiriusTriggeredAction {

		public SetSlotPositions( ProductDefinitionConfiguratorCore core ) : base( core ) {}

		public override IEnumerable<string> Triggers {
			get { return "PluggedMlfb".Yield(); }
		}

		public override void Execute( IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions ) {
			var mainModuleMlfbOption = StructureHelper.GetMainModuleMlfbOption( model );

			// Changes that do not touch the main module return here, so accessory-only changes
			// leave the layout alone.
			if ( !changedOptions.Contains( mainModuleMlfbOption ) ) {
				return;
			}

			var mapping = GetMainModuleMapping( mainModuleMlfbOption );

			// With no matching mapping the existing layout is kept unchanged.
			if ( null == mapping ) {
				return;
			}

			// One association per sorted slot type, in Core.Graph's order. Entry i is applied to
			// graph slot i below.
			var slotPositions  = Core.Graph.GetSortedSlots().ToList().Select( s => Core.Graph.GetSlotTypesAssociation( s, mapping ) ).ToList();
			var mainModuleSlots = GetMainModuleSlots( model ).ToList();
			
			// This list includes the main module slot at index 0, so it lines up with
			// slotPositions[0]. If there are more graph slots than positions, slotPositions[i]
			// throws ArgumentOutOfRangeException.
			var accessorySlots = StructureHelper.GetAllSlots( model ).ToList();
			for ( var i = 0; i < accessorySlots.Count; i++ ) {
				var slot     = accessorySlots[i];
				var position = slotPositions[i];

				StructureHelper.GetSlotXOption( model, slot ).Value      = position.X;
				StructureHelper.GetSlotYOption( model, slot ).Value      = position.Y;
				StructureHelper.GetSlotHeightOption( model, slot ).Value = position.Height;
				StructureHelper.GetSlotWidthOption( model, slot ).Value  = position.Width;

				var slotName = StructureHelper.GetSlotName( model, slot );
				if ( SlotDependencies.Table.ContainsKey( slotName ) ) {
					var dependingSlot = SlotDependencies.Table[slotName];

					if ( mainModuleSlots.Contains( dependingSlot ) ) {
						// The empty line plus continue skips the LineGeometry assignment below for
						// slots that depend on one of the main module slots.
						StructureHelper.GetSlotLineOption( model, slot ).Value =
							string.Empty;
						continue;
					}
				}

				StructureHelper.GetSlotLineOption( model, slot ).Value = position.LineGeometry;
			}
		}

		/// <summary>
		/// Returns the first mapping in the main module container whose MlfbRegex matches the main
		/// module value. Without a value it returns the first mapping regardless of regex, and null
		/// when the container has no matching mapping. A new Regex is built for each mapping
		/// tested.
		/// </summary>
		ArticleMapping GetMainModuleMapping( UserSelectionConfiguratorOptionalString mainModuleMlfbOption ) {
			var mappingContainer = Core.Graph.CreateOrGetContainer( ArticleMappingContainerType.MainModuleSlot );
			var mappings         = Core.Graph.GetAllModuleMappingsForContainer( mappingContainer );

			if ( mainModuleMlfbOption.HasValue ) {
				return mappings.FirstOrDefault(
					m => new Regex( m.MlfbRegex ).IsMatch( mainModuleMlfbOption.Value ) );
			}

			return mappings.FirstOrDefault();
		}
	}
}
