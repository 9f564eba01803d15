/*
 * Decides whether the AS-interface option is visible. If any inside or outside periphery device
 * type is selected, the option is shown. With no periphery at all, it is shown only when a control
 * device type is selected and that type is not the software-controller type. A software controller
 * alone, or nothing selected, therefore hides it.
 */
using System.Collections.Generic;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
	internal class EnableAsInterfaceOption : TriggeredAction
	{
		public EnableAsInterfaceOption(ServiceWrapper serviceWrapper) : base(serviceWrapper)
		{
		}

		public override IEnumerable<string> Triggers
		{
			get
			{
				yield return "Control";
				yield return "Periphery";
				yield return "PeripheryOutside";
			}
		}

		public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
		{
			bool peripheryInsideIsSelected = StructureHelper.HasPeripheryInsideDeviceType(model);
			bool peripheryOutsideIsSelected = StructureHelper.HasPeripheryOutsideDeviceType(model);
			var asInterfaceOption = StructureHelper.GetAsInterfaceOption(model);
			if (!peripheryInsideIsSelected && !peripheryOutsideIsSelected)
			{
				bool controlDeviceIsSelected = StructureHelper.HasControlDeviceType(model);
				bool controllerIsSoftware =
					StructureHelper.GetSelectedControlDeviceType(model) ==
					"S7_1500_Software_Controller";
				asInterfaceOption.Visible = controlDeviceIsSelected && !controllerIsSoftware;
				return;
			}
			asInterfaceOption.Visible = true;
		}
	}
}
