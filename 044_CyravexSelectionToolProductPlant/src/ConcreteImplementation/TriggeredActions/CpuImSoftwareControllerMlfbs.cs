/*
 * Rebuilds the software-controller MLFB option's available values from the article group of the
 * selected control device type. With no control device type, the list is emptied and the
 * DeviceType property is removed. Otherwise the group members are filtered by the failsafe
 * selection and handed to the option, and the device type is recorded on it.
 */
using System.Collections.Generic;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using System.Linq;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
	internal class CpuImSoftwareControllerMlfbs : TriggeredAction
	{
		public CpuImSoftwareControllerMlfbs(ServiceWrapper serviceWrapper) : base(serviceWrapper)
		{
		}

		public override IEnumerable<string> Triggers
		{
			get
			{
				yield return "Control";
				yield return "Communication";
				yield return "Reserve";
				yield return "Failsafe";
				yield return "Modules";
				yield return "UnitModules";
				yield return "SignalCount";
				yield return "ModuleMlfb";
			}
		}

		private void ClearAvailableValues(UserSelectionConfiguratorOptionalString mlfbOption)
		{
			SetAvailableValuesAndSelectValue(mlfbOption, ConstantLists.Empty);
			mlfbOption.Properties.TryRemove("DeviceType");
		}

		public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
		{
			UserSelectionConfiguratorOptionalString mlfbOption = StructureHelper.GetSoftwareControllerMlfbOption(model);
			if (!StructureHelper.HasControlDeviceType(model))
			{
				ClearAvailableValues(mlfbOption);
				return;
			}
			string selectedDeviceType = StructureHelper.GetSelectedControlDeviceType(model);
			List<string> filteredMlfbs = GetFilteredMlfbs(selectedDeviceType).ToList();
			bool selectedFailsafe = StructureHelper.IsFailsafeSelected(model);
			IEnumerable<string> failsafeFiltered = MlfbHelper.FilterByFailsafe(ServiceWrapper, filteredMlfbs, selectedFailsafe);
			SetAvailableValuesAndSelectValue(mlfbOption, failsafeFiltered);
			// DeviceType is written after the values, so it describes the type the current list
			// was built for.
			mlfbOption.Properties["DeviceType"] = selectedDeviceType;
		}

		private IEnumerable<string> GetFilteredMlfbs(string deviceType)
		{
			List<string> members = ServiceWrapper.GetArticleGroupMembers(deviceType, "SoftwareController").ToList();
			// Only the software-controller type yields members. Every other device type gives an
			// empty list, which leaves this option with no available values.
			if (deviceType == "S7_1500_Software_Controller")
			{
				return members;
			}
			return Enumerable.Empty<string>();
		}
	}
}
