/*
 * Reads panel options from the user selection structure. The constants are child names under a
 * page or unit composition, and the Get...Option methods fetch those children.
 * GetAllPanelCompositions collects the compositions that can hold panel options: the
 * "CentralModules" page and the units under "DecentralModules" and "DecentralModulesOutside". Each
 * is included only when the model has the matching device type, unless includeHidden is set.
 * HasBasicPanels and HasComfortPanels report whether any of these compositions holds a visible,
 * set panel article together with the matching visible panel choice.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.Helper
{
	internal static class PanelStructureHelper
	{
		/// <summary>
		/// The child names looked up by the option getters; they must match the names in the
		/// structure.
		/// </summary>
		public const string PanelMlfb = "PanelMlfb";
		public const string PanelType = "PanelType";
		public const string PanelInputType = "PanelInputType";
		public const string PanelPlacement = "PanelPlacement";
		public const string PanelCable = "PanelCable";

		public static UserSelectionConfiguratorOptionalString GetPanelTypeOption(IGraph model, UserSelectionConfiguratorComposition pageOrUnit)
		{
			return UserSelectionStructureHelper.GetChildString(model, pageOrUnit, PanelType);
		}

		public static UserSelectionConfiguratorOptionalString GetPanelInputTypeOption(IGraph model, UserSelectionConfiguratorComposition pageOrUnit)
		{
			return UserSelectionStructureHelper.GetChildString(model, pageOrUnit, PanelInputType);
		}

		public static UserSelectionConfiguratorOptionalString GetPanelPlacementOption(IGraph model, UserSelectionConfiguratorComposition pageOrUnit)
		{
			return UserSelectionStructureHelper.GetChildString(model, pageOrUnit, PanelPlacement);
		}

		public static UserSelectionConfiguratorOptionalBool GetPanelCableOption(IGraph model, UserSelectionConfiguratorComposition pageOrUnit)
		{
			return UserSelectionStructureHelper.GetChildBool(model, pageOrUnit, PanelCable);
		}

		public static UserSelectionConfiguratorOptionalString GetPanelMlfbOption(IGraph model, UserSelectionConfiguratorComposition pageOrUnit)
		{
			return UserSelectionStructureHelper.GetChildString(model, pageOrUnit, PanelMlfb);
		}

		/// <summary>
		/// The parent is cast directly, so a parent of any other non-null type throws
		/// InvalidCastException.
		/// </summary>
		public static UserSelectionConfiguratorComposition GetPanelParentComposition(IGraph model, UserSelectionConfiguratorBusinessObject panelOption)
		{
			return (UserSelectionConfiguratorComposition)UserSelectionConfiguratorHelper.GetParent(model, panelOption);
		}

		public static bool HasBasicPanels(IGraph model)
		{
			return GetAllPanelCompositions(model).Any(composition => HasBasicPanel(model, composition));
		}

		public static bool HasComfortPanels(IGraph model)
		{
			return GetAllPanelCompositions(model).Any(composition => HasComfortPanel(model, composition));
		}

		private static bool HasBasicPanel(IGraph model, UserSelectionConfiguratorComposition composition)
		{
			var panelTypeOption = GetPanelTypeOption(model, composition);
			// A hidden option never counts, even when it still holds a value.
			var hasBasicPanel = panelTypeOption.Visible && panelTypeOption.ValueIsEqualTo("PlantConfigurator.Panels.BasicPanel");

			var panelMlfbOption = GetPanelMlfbOption(model, composition);
			// A panel type without a visible, set article does not count as a panel.
			var panelHasMlfb = panelMlfbOption.Visible && panelMlfbOption.HasValue;

			return hasBasicPanel && panelHasMlfb;
		}

		private static bool HasComfortPanel(IGraph model, UserSelectionConfiguratorComposition composition)
		{
			var panelTypeOption = GetPanelTypeOption(model, composition);
			var hasComfortPanel = panelTypeOption.Visible && panelTypeOption.ValueIsEqualTo("PlantConfigurator.Panels.ComfortPanel");

			var panelPlacementOption = GetPanelPlacementOption(model, composition);
			var panelIsMobile = panelPlacementOption.Visible && panelPlacementOption.ValueIsEqualTo("PlantConfigurator.Panels.Mobile");

			var panelMlfbOption = GetPanelMlfbOption(model, composition);
			var panelHasMlfb = panelMlfbOption.Visible && panelMlfbOption.HasValue;

			// A mobile placement is enough on its own. For example, type BasicPanel, placement
			// Mobile and a set article make both HasBasicPanel and HasComfortPanel true.
			return panelHasMlfb && (hasComfortPanel || panelIsMobile);
		}

		/// <summary>
		/// With includeHidden all three sources are added regardless of device types. The order is
		/// always the central page first, then the inside units, then the outside units.
		/// </summary>
		public static IEnumerable<UserSelectionConfiguratorComposition> GetAllPanelCompositions(IGraph model, bool includeHidden = false)
		{
			var allPanelCompositions = new List<UserSelectionConfiguratorComposition>();
			
			if (includeHidden || StructureHelper.HasControlDeviceType(model))
				allPanelCompositions.Add(UserSelectionStructureHelper.GetPage(model, "CentralModules"));
			if (includeHidden || StructureHelper.HasPeripheryInsideDeviceType(model))
				allPanelCompositions.AddRange(StructureHelper.GetAllUnits(model, "DecentralModules"));
			if (includeHidden || StructureHelper.HasPeripheryOutsideDeviceType(model))
				allPanelCompositions.AddRange(StructureHelper.GetAllUnits(model, "DecentralModulesOutside"));

			return allPanelCompositions;
		}
	}
}
