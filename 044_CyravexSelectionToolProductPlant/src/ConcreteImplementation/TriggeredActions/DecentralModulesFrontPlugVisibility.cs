/*
 * Sets visibility and front-plug choices for decentral modules from the inside periphery device
 * type. Only one specific inside device type turns the inside front-plug option on and gives it
 * the module front-plug list. For any other type, that option is hidden and given an empty list.
 * The outside option is hidden in both branches.
 */
using System.Collections.Generic;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
	internal class DecentralModulesFrontPlugVisibility : TriggeredAction
	{
		public DecentralModulesFrontPlugVisibility(ServiceWrapper productService) : base(productService)
		{
		}

		public override IEnumerable<string> Triggers
		{
			get
			{
				yield return "Periphery";
				yield return "PeripheryOutside";
				yield return "Units";
			}
		}

		public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
		{
			bool perihperyDeviceIsSelected = StructureHelper.GetSelectedPeripheryInsideDeviceType(model) == "ET200_MP";

			var frontPlugDecentralOptionInside = StructureHelper.GetDecentralInsideModulesFrontPlugOption(model);
			var frontPlugDecentralOptionOutside = StructureHelper.GetDecentralOutsideModulesFrontPlugOption(model);
			
			if (perihperyDeviceIsSelected)
			{
				frontPlugDecentralOptionInside.Visible = true;
				frontPlugDecentralOptionOutside.Visible = false;
			}
			else
			{
				frontPlugDecentralOptionInside.Visible = false;
				frontPlugDecentralOptionOutside.Visible = false;
			}
			var stringFrontPlugDecentralInside = perihperyDeviceIsSelected
				? ConstantLists.Modules.FrontPlugs
				: ConstantLists.Empty;

			SetAvailableValuesAndSelectValue(frontPlugDecentralOptionInside, stringFrontPlugDecentralInside);
			// Passing the outside option its own current values leaves its list unchanged while
			// still running it through the shared set-and-select step.
			SetAvailableValuesAndSelectValue(frontPlugDecentralOptionOutside, frontPlugDecentralOptionOutside.AvailableValues);
		}
	}
}
