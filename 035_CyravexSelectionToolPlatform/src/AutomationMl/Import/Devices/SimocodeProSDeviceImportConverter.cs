/*
 * Imports a SIMOCODE pro S device, where each element of the source device is a head module paired
 * with one rack by index. Racks are topped up first so every head module has a rack. Each head
 * module's items are then placed into that rack's slots in enumeration order. An article is
 * created per item, followed by its network interfaces and ports.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Platform.AutomationMl.Helpers;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Import.Devices
{
	internal class SimocodeProSDeviceImportConverter : DeviceImportConverterBase
	{
		public SimocodeProSDeviceImportConverter(ISolutionGraph localSolutionGraph, IProductService productService, IAccessoryTypeService accessoryTypeService, IDeviceFactoryService deviceFactoryService, IAutomationProject automationProject, string deviceTypeId)
			: base(localSolutionGraph, productService, accessoryTypeService, deviceFactoryService, automationProject, deviceTypeId)
		{
			
		}

		private void AddMissingRacks(Device device, int requiredRackCount)
		{
			// Calls AddRackWithSlots once per missing rack. Nothing happens if the device already
			// has the required count or more.
			for (var index = GetRackCount(device); index < requiredRackCount; index++)
			{
				DeviceFactory.AddRackWithSlots();
			}
		}

		protected override void AddRackWithItems(IDevice automationDevice, Device device)
		{
			var headModules = automationDevice.Elements.ToList();
			var headModuleCount = headModules.Count;

			AddMissingRacks(device, headModuleCount);

			// The racks are read after the top-up, so racks[index] relies on at least
			// headModuleCount racks being present.
			var racks = LocalSolutionGraph.GetRacks(device).ToList();

			if (!racks.Any())
				return;

			for (var index = 0; index < headModuleCount; index++)
			{
				var headModule = headModules[index];
				var deviceItems = headModule.Elements.OfType<IDeviceItem>();

				CreateAndPlugDeviceItems(deviceItems, device, racks[index]);
			}
		}

		protected override void CreateAndPlugDeviceItems(IEnumerable<IDeviceItem> deviceItems, Device device, Rack rack)
		{
			// Exists slot in the rack for every module in simocode-pro-s.
			// One slot could have no module.

			var slots = LocalSolutionGraph.GetSlots(rack).ToArray();
			var slotCount = slots.Length;

			var index = 0;

			foreach (var deviceItem in deviceItems)
			{				
				var deviceItemArticle = TstStructureHelper.GetDeviceItemArticle(deviceItem);
				// An item without an article still consumes its slot index, so later items stay in
				// their own slots. With slots A, B, C and items x, (none), y, x goes to A and y to
				// C.
				if (null == deviceItemArticle)
				{
					index++;
					continue;
				}

				// Placement stops at the first article-bearing item that has no slot left; the
				// remaining items are dropped.
				if (index >= slotCount)
					return;

				var slot = slots[index];

				var article = CreateArticle(rack, slot.Name, deviceItem, deviceItemArticle.Mlfb);

				var communicationInterfaces = TstStructureHelper.GetDeviceItemInterfaces(deviceItem);

				BuildNetworkInterfacesAndPorts(device, communicationInterfaces, article);

				index++;
			}
		}
	}
}
