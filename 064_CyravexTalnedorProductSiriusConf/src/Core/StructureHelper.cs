/*
 * Reads the slot and loose-accessory entries of a user-selection graph so that triggered actions
 * can inspect and change them. Slots come from the "Slots" list on "MainPage" in the order
 * GetOrderedChildren yields them. The first slot is the main module slot, and every later slot is
 * an accessory slot. Each per-slot value (plugged article, name, position, size, line) is fetched
 * as an optional child looked up by property name, so callers can test, set or clear it in place.
 * The class holds no state, and every call queries the graph again.
 */
using System.Collections.Generic;
using System.Linq;

using Cyravex.Graph;

using Cyravex.WizardFramework.UserSelection.Gen.Model;

using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using OptionalUserSelectionConfiguratorString = Cyravex.Talnedor.Base.UserSelection.Engine.Model.UserSelectionConfiguratorOptionalString;
using OptionalUserSelectionConfiguratorDouble = Cyravex.Talnedor.Base.UserSelection.Engine.Model.UserSelectionConfiguratorOptionalDouble;
using UserSelectionConfiguratorComposition = Cyravex.Talnedor.Base.UserSelection.Engine.Model.UserSelectionConfiguratorComposition;
using OptionalValue = Cyravex.Talnedor.Base.UserSelection.Engine.Model.UserSelectionConfiguratorOptionalValue<string>;
using OptionalValueBase = Cyravex.Talnedor.Base.UserSelection.Engine.Model.UserSelectionConfiguratorOptionalValueBase;

using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;

namespace Cyravex.Talnedor.Product.SiriusConfigurator.Core {
	public static class StructureHelper {

		/// <summary>
		/// Yields one PluggedMlfb option per accessory slot, including options with no value, so
		/// callers filter with HasValue themselves. The sequence is lazy and reads the graph again
		/// each time it is enumerated.
		/// </summary>
		public static IEnumerable<OptionalUserSelectionConfiguratorString> GetAccessoryMlfbOptions( IGraph model ) {
			return GetAccessorySlots( model ).Select( slot => GetMlfbOption( model, slot ) );
		}

		public static IEnumerable<UserSelectionConfiguratorComposition> GetAccessorySlots( this IGraph model ) {
			// Skip(1) drops the main module slot at index 0. With zero or one slot the result is
			// empty.
			return GetAllSlots( model ).Skip( 1 );
		}

		public static IEnumerable<UserSelectionConfiguratorComposition> GetAllSlots( IGraph model ) {
			UserSelectionConfiguratorList slotList = GetSlotList( model );
			// Callers pair slots with other data by index, so this order is what makes index 0 the
			// main module slot.
			return model.GetOrderedChildren( slotList );
		}

		public static OptionalUserSelectionConfiguratorString GetGraphPathValuesOption( IGraph model,
																						UserSelectionConfiguratorComposition slot ) {
			return model.GetChildString( slot, nameof(UserSelectionSlotElement.GraphPathValues) );
		}

		public static UserSelectionConfiguratorList GetLooseAccessoriesList( IGraph model ) {
			// Loose accessories are a separate list on the same page as the slots and are not part
			// of GetAllSlots.
			return model.GetListOnPage( "MainPage", nameof(UserSelectionUserSelectionPage.LooseAccessories) );
		}

		public static OptionalUserSelectionConfiguratorString GetLooseAccessoryMlfbOption( IGraph model,
																						   UserSelectionConfiguratorListElement listElement ) {
			return model.GetChildString( listElement,
										 nameof(UserSelectionLooseAccessoriesElement.LooseAccessoryMlfb) );
		}

		public static OptionalUserSelectionConfiguratorString GetMainModuleMlfbOption( IGraph model ) {
			UserSelectionConfiguratorComposition mainModuleSlot = GetMainModuleSlot( model );
			return GetMlfbOption( model, mainModuleSlot );
		}

		public static UserSelectionConfiguratorComposition GetMainModuleSlot( IGraph model ) {
			// LINQ First throws InvalidOperationException when the slot list is empty, so this
			// needs at least one slot.
			return GetAllSlots( model ).First();
		}

		public static OptionalUserSelectionConfiguratorString GetMlfbOption( this IGraph model,
																			 UserSelectionConfiguratorComposition slot ) {
			return model.GetChildString( slot, nameof(UserSelectionSlotElement.PluggedMlfb) );
		}

		public static UserSelectionConfiguratorComposition GetSlot( IGraph model, string slotName ) {
			// Compares each slot's SlotName value with slotName and returns null when none
			// matches.
			return GetAllSlots( model ).FirstOrDefault( s => GetSlotName( model, s ) == slotName );
		}

		public static OptionalUserSelectionConfiguratorDouble GetSlotHeightOption( IGraph model,
																				   UserSelectionConfiguratorComposition slot ) {
			return model.GetChildDouble( slot, nameof(UserSelectionSlotElement.SlotHeight) );
		}

		public static OptionalUserSelectionConfiguratorString GetSlotLineOption( IGraph model,
																				 UserSelectionConfiguratorComposition slot ) {
			return model.GetChildString( slot, nameof(UserSelectionSlotElement.SlotLine) );
		}

		public static UserSelectionConfiguratorList GetSlotList( IGraph model ) {
			return model.GetListOnPage( "MainPage", nameof(UserSelectionUserSelectionPage.Slots) );
		}

		public static string GetSlotName( this IGraph model, UserSelectionConfiguratorComposition slot ) {
			return GetSlotNameOption( model, slot ).Value;
		}

		public static OptionalUserSelectionConfiguratorString GetSlotNameOption( IGraph model,
																				 UserSelectionConfiguratorComposition slot ) {
			return model.GetChildString( slot, nameof(UserSelectionSlotElement.SlotName) );
		}

		public static OptionalUserSelectionConfiguratorDouble GetSlotWidthOption( IGraph model,
																				  UserSelectionConfiguratorComposition slot ) {
			return model.GetChildDouble( slot, nameof(UserSelectionSlotElement.SlotWidth) );
		}

		public static OptionalUserSelectionConfiguratorDouble GetSlotXOption( IGraph model,
																			  UserSelectionConfiguratorComposition slot ) {
			return model.GetChildDouble( slot, nameof(UserSelectionSlotElement.SlotX) );
		}

		public static OptionalUserSelectionConfiguratorDouble GetSlotYOption( IGraph model,
																			  UserSelectionConfiguratorComposition slot ) {
			return model.GetChildDouble( slot, nameof(UserSelectionSlotElement.SlotY) );
		}

		public static bool HasModule( IGraph model, UserSelectionConfiguratorComposition slot ) {
			// A slot counts as occupied only when its PluggedMlfb option holds a value.
			return GetMlfbOption( model, slot ).HasValue;
		}

	}
}
