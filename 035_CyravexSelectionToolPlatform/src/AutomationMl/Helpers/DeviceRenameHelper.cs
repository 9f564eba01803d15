/*
 * Renames the head modules of devices that share a type, so that several devices of the same type
 * get distinct head module names. Devices are grouped by type identifier. Listed controller and
 * distributed I/O families are skipped, as is any group with one device. For every other group,
 * each device's first "Rail" item is taken as its rack. The head module found on that rack gets a
 * running suffix.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.SelectionTool.Platform.AutomationMl.Model;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Helpers
{
	internal class DeviceRenameHelper
	{
	 public void AdaptModuleNames(IEnumerable<IDevice> devices)
	 {
		 var devicesGroups = devices		 
			 .GroupBy(p => p.TypeIdentifier);

		 foreach (var deviceGroup in devicesGroups)
		 {
			 // Groups whose mapped type name is in the list in Skip keep their head module names
			 // unchanged.
			 if (Skip(deviceGroup.Key))
				 continue;

			 var racks = GetRacks(deviceGroup).ToList();

			 // The count includes devices with no "Rail" item, because GetRacks yields null for
			 // them. So two devices of one type still go on to renaming even if only one has a
			 // rack.
			 if (racks.Count <= 1)
				 continue;

			 // The counter only advances when a head module is actually renamed. With three
			 // devices where the second has no head module, the names become X_1 and X_2.
			 var i = 1;

			 foreach (var rack in racks)
			 {
				 if (rack == null)
					 continue;

				 var headModule = GetHeadModule(rack);

				 if (headModule == null)
					 continue;
				 
				 headModule.Name = $"{headModule.Name}_{i}";

				 i++;
			 }	 
		 }
	 }

		private static IDeviceItem GetHeadModule(IDeviceItem rack)
		{
			if (rack == null)
				return null;

			// The lowest position number wins. An item qualifies if it is typed "HeadModule", is
			// itself a communication interface, or directly contains one. Null is returned if no
			// item qualifies.
			return rack.Elements
				.OfType<IDeviceItem>()
				.OrderBy(element => element.PositionNumber)
				.FirstOrDefault(element => element.DeviceItemType == "HeadModule" || element.Elements.OfType<ICommunicationInterface>().Any() || element is ICommunicationInterface);
		}

		private static IEnumerable<IDeviceItem> GetRacks(IEnumerable<IDevice> devices)
		{
			return devices
				.Select(device =>
					AutomationMlStructureHelper.GetDeviceItems(device)
					.FirstOrDefault(p => p.TypeName == "Rail"))
				.ToList();
		}


		private bool Skip(string deviceTypeId)
		{
			// The "System:Device." prefix is stripped so the rest can be matched against the
			// values of the device type mapping.
			var type = deviceTypeId.Replace("System:Device.", string.Empty);
			var deviceTypeMapping = AutomationMlMappings.DeviceTypes.FirstOrDefault(p => p.Value == type);
			var typeName = deviceTypeMapping.Key;

			switch (typeName)
			{
				case "S7_1200":
				case "S7_1200_StarterKits":
				case "S7_1500":
				case "S7_1500_StarterKits":
				case "S7_1500_Software_Controller":
				case "S7_300":
				case "S7_400":
				case "ET200_PRO":
				case "ET200_SP":
				case "ET200_S":
				case "ET200_M":
				case "ET200_MP":
				case "ET200_AL":
				case "ET200_ECO":
				case "ET200_ECOPN":
					return true;
			}

			return false;
		}	
	}
}
