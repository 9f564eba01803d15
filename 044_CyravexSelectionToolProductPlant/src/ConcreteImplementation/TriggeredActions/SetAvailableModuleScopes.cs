/*
 * Keeps the module scope choice of every module row in step with the failsafe setting. Execute
 * collects rows from three places: the central modules list and the unit module lists on the
 * inside and outside decentral pages. It then gives each row's scope option the value list from
 * GetValues. Only the outside page passes an ET 200 PRO flag, which can drop the failsafe scope
 * for those rows.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Collections;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
	internal class SetAvailableModuleScopes : TriggeredAction
	{
		public SetAvailableModuleScopes(ServiceWrapper serviceWrapper)
			: base(serviceWrapper)
		{
		}

		public override IEnumerable<string> Triggers
		{
			get
			{
				yield return "Failsafe";
				yield return "Control";
				yield return "Periphery";
				yield return "PeripheryOutside";
				yield return "Modules";
				yield return "Units";
				yield return "UnitModules";
			}
		}

		public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
		{
			bool failsafeSelected = StructureHelper.IsFailsafeSelected(model);

			IEnumerable<UserSelectionConfiguratorListElement> centralModuleRows = GetAllCentralModuleRows(model);
			SetAvailableValuesAndSelectValue(model, centralModuleRows, failsafeSelected);

			IEnumerable<UserSelectionConfiguratorListElement> decentralModuleRows = GetAllPeripheryModuleRows(model, "DecentralModules");
			SetAvailableValuesAndSelectValue(model, decentralModuleRows, failsafeSelected);

			IEnumerable<UserSelectionConfiguratorListElement> decentralModuleOutsideRows = GetAllPeripheryModuleRows(model, "DecentralModulesOutside");
			// ET 200 PRO is detected by comparing the selected outside periphery device type to
			// the ET200_PRO key.
			bool isEt200Pro = StructureHelper.GetSelectedPeripheryOutsideDeviceType(model) == "ET200_PRO";
			SetAvailableValuesAndSelectValue(model, decentralModuleOutsideRows, failsafeSelected, isEt200Pro);
		}

		/// <summary>
		/// Returns the central module list's children in the order the list helper defines.
		/// </summary>
		private static IEnumerable<UserSelectionConfiguratorListElement> GetAllCentralModuleRows(IGraph model)
		{
			UserSelectionConfiguratorList centralModulesList = StructureHelper.GetCentralModulesList(model);

			return UserSelectionConfiguratorListHelper.GetOrderedChildren(model, centralModulesList);
		}

		/// <summary>
		/// Flattens the page's units into one sequence: each unit's module list is looked up, and
		/// its ordered children are concatenated unit by unit.
		/// </summary>
		private static IEnumerable<UserSelectionConfiguratorListElement> GetAllPeripheryModuleRows(IGraph model, string pageName)
		{
			return StructureHelper.GetAllUnits(model, pageName).Select(unit => StructureHelper.GetUnitModulesList(model, unit)).SelectMany(list => UserSelectionConfiguratorListHelper.GetOrderedChildren(model, list));
		}

		/// <summary>
		/// The order is fixed, with IoModules first and OtherModules last. Without failsafe the
		/// result is IoModules, OtherModules; with failsafe and a null or false flag,
		/// FailsafeModules is added in the middle; with failsafe and ET 200 PRO it stays at two
		/// values.
		/// </summary>
		private IEnumerable<string> GetValues(bool failsafeSelected, bool? isEt200Pro)
		{
			yield return "PlantConfigurator.TableNames.IoModules";
			if (failsafeSelected)
			{
				// A null flag, as passed for central and inside rows, counts the same as false.
				if (isEt200Pro == null || !isEt200Pro.Value)
				{
					// Hack: until ET 200 PRO modules can support failsafe we shouldn't show failsafe modules here
					yield return "PlantConfigurator.TableNames.FailsafeModules";
				}
			}

			yield return "PlantConfigurator.TableNames.OtherModules";
		}

		/// <summary>
		/// Overloads the base helper: this version takes rows, and the lambda calls the
		/// two-argument base version for each row's scope option. The values sequence is an
		/// iterator, so GetValues runs again each time it is enumerated.
		/// </summary>
		private void SetAvailableValuesAndSelectValue(IGraph model, IEnumerable<UserSelectionConfiguratorListElement> rows, bool failsafeSelected, bool? isEt200Pro = null)
		{
			IEnumerable<string> values = GetValues(failsafeSelected, isEt200Pro);
			rows.ForEach(row => SetAvailableValuesAndSelectValue(StructureHelper.GetModuleScopeOption(model, row), values));
		}
	}
}
