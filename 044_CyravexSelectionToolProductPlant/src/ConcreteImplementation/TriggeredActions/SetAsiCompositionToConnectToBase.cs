/*
 * Gathers the compositions that an AS-i composition may be connected to, for use by subclasses.
 * The iterator yields them in a fixed order: first the central modules page, then each unit on the
 * decentral modules page, then each unit on the outside decentral page. Each group is included
 * only when its device type is chosen and its page is visible.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
	internal abstract class SetAsiCompositionToConnectToBase : TriggeredAction
	{
		protected SetAsiCompositionToConnectToBase(ServiceWrapper serviceWrapper)
			: base(serviceWrapper)
		{
		}

		/// <summary>
		/// Evaluated lazily: the helpers run only when the caller enumerates, so the model state at
		/// that moment decides the result, and each new enumeration queries the model again.
		/// </summary>
		protected static IEnumerable<UserSelectionConfiguratorComposition> GetAllCompositionsToConnectTo(IGraph model)
		{
			bool hasControlDeviceType = StructureHelper.HasControlDeviceType(model);
			// The central page is left out when the selected control device type is
			// S7_1500_Software_Controller, even if the page is visible.
			bool hasSimatic = StructureHelper.GetSelectedControlDeviceType(model) == "S7_1500_Software_Controller";

			UserSelectionConfiguratorComposition centralModules = UserSelectionStructureHelper.GetPage(model, "CentralModules");
			if (hasControlDeviceType && !hasSimatic && centralModules.Visible)
			{
				yield return centralModules;
			}

			bool hasPeripheryInside = StructureHelper.HasPeripheryInsideDeviceType(model);
			UserSelectionConfiguratorComposition decentralModulesInside = UserSelectionStructureHelper.GetPage(model, "DecentralModules");
			if (hasPeripheryInside && decentralModulesInside.Visible)
			{
				// The individual units are yielded here rather than the page itself, unlike the
				// central case.
				foreach (UserSelectionConfiguratorListElement unit in StructureHelper.GetAllUnits(model, "DecentralModules"))
				{
					yield return unit;
				}
			}

			bool hasPeripheryOutside = StructureHelper.HasPeripheryOutsideDeviceType(model);
			UserSelectionConfiguratorComposition decentralModulesOutside = UserSelectionStructureHelper.GetPage(model, "DecentralModulesOutside");
			if (hasPeripheryOutside && decentralModulesOutside.Visible)
			{
				foreach (UserSelectionConfiguratorListElement unit in StructureHelper.GetAllUnits(model, "DecentralModulesOutside"))
				{
					yield return unit;
				}
			}
		}
	}
}
