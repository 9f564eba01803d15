/*
 * Switches the central-modules page and the two MLFB options according to the selected control
 * device type. For the software-controller type, the page and the CPU MLFB option are hidden and
 * only the software-controller MLFB option is shown. For any other type, the page and the CPU
 * option are shown exactly when a control device type is selected, and the software-controller
 * option is hidden.
 */
using System.Collections.Generic;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
	internal class CentralModuleSelectionVisibility : TriggeredAction
	{
		public CentralModuleSelectionVisibility(ServiceWrapper serviceWrapper) : base(serviceWrapper)
		{
		}

		public override IEnumerable<string> Triggers
		{
			get
			{
				yield return "Control";
			}
		}

		public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
		{
			bool hasControlDeviceType = StructureHelper.HasControlDeviceType(model);
			bool isSoftcontroller = StructureHelper.GetSelectedControlDeviceType(model) ==
			                        "S7_1500_Software_Controller";
			var cpuMlfbOption = StructureHelper.GetCpuMlfbOption(model);
			var softwareControllerMlfbOption = StructureHelper.GetSoftwareControllerMlfbOption(model);
			var centralModulesPage = UserSelectionStructureHelper.GetPage(model, "CentralModules");
			if (isSoftcontroller)
			{
				centralModulesPage.Visible = false;
				cpuMlfbOption.Visible = false;
				softwareControllerMlfbOption.Visible = true;
				return;
			}
			cpuMlfbOption.Visible = hasControlDeviceType;
			centralModulesPage.Visible = hasControlDeviceType;
			softwareControllerMlfbOption.Visible = false;
		}
	}
}
