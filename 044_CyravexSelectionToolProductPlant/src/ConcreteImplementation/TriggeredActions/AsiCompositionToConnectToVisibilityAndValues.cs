/*
 * Keeps each ASi unit's composition-to-connect-to option aligned with the current connectable
 * compositions, but only while the AS-interface option is true. For each unit, Execute first
 * refreshes the option's available TreeIds and a parallel list of names. It then reconciles the
 * selection against the stored composition id, so a selection follows its composition when TreeIds
 * change and is cleared once it can no longer be matched.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Collections.Generic;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
	internal class AsiCompositionToConnectToVisibilityAndValues : SetAsiCompositionToConnectToBase
	{
		public AsiCompositionToConnectToVisibilityAndValues(ServiceWrapper serviceWrapper) : base(serviceWrapper)
		{
		}

		public override IEnumerable<string> Triggers
		{
			get
			{
				yield return "Control";
				yield return "Periphery";
				yield return "AsInterface";
				yield return "UnitName";
				yield return "Units";
				yield return "AsiUnitName";
			}
		}

		public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
		{
			// An unset option fails this check just as false does, so nothing runs until the value
			// is explicitly true.
			bool asInterfaceOptionIsFalse = !StructureHelper.GetAsInterfaceOption(model).ValueIsEqualTo(true);
			if (asInterfaceOptionIsFalse)
			{
				return;
			}
			foreach (var unit in StructureHelper.GetAllAsiUnits(model))
			{
				// This must run first, because UpdateSelectedValue checks the target TreeId
				// against the list built here.
				SetAvailableValues(model, unit);
				UpdateSelectedValue(model, unit);
			}
		}

		public static void SetIdToSelectedUnit(IGraph model, UserSelectionConfiguratorOptionalString compositionToConnectToOption)
		{
			var compositionToConnectTo = UnitConnectionHelper.GetSelectedCompositionToConnectTo(model, compositionToConnectToOption);
			if (null != compositionToConnectTo)
			{
				UnitConnectionHelper.SetCompositionToConnectToId(compositionToConnectToOption, compositionToConnectTo.Id);
			}
		}

		private void SetAvailableValues(IGraph model, UserSelectionConfiguratorListElement unit)
		{
			var asiCompositionToConnectToOption = StructureHelper.GetAsiCompositionToConnectToOption(model, unit);
			// A hidden option keeps its old list. The end of this method hides the option when no
			// composition exists, so it then stays hidden here until something else shows it.
			if (!asiCompositionToConnectToOption.Visible)
			{
				return;
			}
			var compositions = GetAllCompositionsToConnectTo(model).ToList();
			SetAvailableValuesAndSelectValue(asiCompositionToConnectToOption, compositions.Select(composition => composition.TreeId));
			var compositionNames = compositions.Select(composition => GetCompositionName(model, composition));
			// The names come from the same materialized list, so the i-th name belongs to the i-th
			// TreeId.
			asiCompositionToConnectToOption.Properties["AvailableUnitToConnectToNames"] = new ScalarTypeList<string>(compositionNames);
			asiCompositionToConnectToOption.Visible = compositions.Any();
		}


		private static string GetCompositionName(IGraph model, UserSelectionConfiguratorComposition composition)
		{
			var unit = composition as UserSelectionConfiguratorListElement;
			if (null != unit)
			{
				return StructureHelper.GetSelectedUnitName(model, unit);
			}
			return StructureHelper.GetSelectedControlDeviceType(model);
		}

		/// <summary>
		/// Example: stored id A pointed to TreeId X and now resolves to TreeId Y. If Y is
		/// available, the value moves to Y; otherwise the value and the stored id are both dropped,
		/// as they are when there is no value or the id is not found.
		/// </summary>
		private static void UpdateSelectedValue(IGraph model, UserSelectionConfiguratorListElement unit)
		{
			var compositions = GetAllCompositionsToConnectTo(model);
			var compositionToConnectToOption = StructureHelper.GetAsiCompositionToConnectToOption(model, unit);
			if (compositionToConnectToOption.HasValue)
			{
				string id = UnitConnectionHelper.GetCompositionToConnectToId(compositionToConnectToOption);
				if (null == id)
				{
					SetIdToSelectedUnit(model, compositionToConnectToOption);
					return;
				}
				var unitToConnectTo = compositions.FirstOrDefault(node => node.Id == id);
				if (null != unitToConnectTo)
				{
					if (compositionToConnectToOption.ValueIsEqualTo(unitToConnectTo.TreeId))
					{
						return;
					}
					if (compositionToConnectToOption.AvailableValues.Contains(unitToConnectTo.TreeId))
					{
						compositionToConnectToOption.Value = unitToConnectTo.TreeId;
						return;
					}
				}
			}

			compositionToConnectToOption.ClearValue();
			compositionToConnectToOption.Properties.TryRemove("UnitToConnectToId");
		}
	}
}
