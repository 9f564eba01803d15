/*
 * Imports an ET200pro device by plugging the items under its first head module into the device's
 * first rack. Each item that has an article gets a slot name derived from its position. The
 * derivation depends on whether the item list holds a CPU, and whether that CPU is an IM CPU.
 * After the article is created, network interfaces and ports are built for it. Devices with no
 * elements, or whose target has no rack, are left unchanged.
 */
using System.Collections.Generic;
using System.Linq;

using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Platform.AutomationMl.Helpers;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl;
using Device = Cyravex.Business.SelectionTool.Model.Device;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Import.Devices
{
	internal class Et200ProDeviceImportConverter : DeviceImportConverterBase
	{
		public Et200ProDeviceImportConverter(ISolutionGraph localSolutionGraph, IProductService productService, IAccessoryTypeService accessoryTypeService, IDeviceFactoryService deviceFactoryService, IAutomationProject automationProject, string deviceTypeId)
			: base(localSolutionGraph, productService, accessoryTypeService, deviceFactoryService, automationProject, deviceTypeId)
		{
			
		}

		protected override void AddRackWithItems(IDevice automationDevice, Device tstDevice)
		{
			// Only the first element is treated as the head module; any further elements are
			// ignored.
			var headModule = automationDevice.Elements.FirstOrDefault();

			if (headModule == null)
				return;

			var rack = LocalSolutionGraph.GetRacks(tstDevice).FirstOrDefault();

			if (null == rack)
				return;

			var deviceItems = headModule.Elements.OfType<IDeviceItem>();

			CreateAndPlugDeviceItems(deviceItems, tstDevice, rack);
		}

		protected override void CreateAndPlugDeviceItems(IEnumerable<IDeviceItem> deviceItems, Device device, Rack rack)
		{
			// The items are enumerated twice, once for the CPU search and once for plugging, so
			// they are materialised into a list first.
			var deviceItemsAsList = deviceItems as IList<IDeviceItem>	?? deviceItems.ToList();

			var cpu = GetCpuDeviceItem(deviceItemsAsList);
			var containsCpu = cpu != null;
			var isImCpu = IsImCpuDeviceItem(cpu);

			foreach (var deviceItem in deviceItemsAsList)
			{				
				var deviceItemArticle = TstStructureHelper.GetDeviceItemArticle(deviceItem);

				// Items without an article are skipped and take no slot.
				if (null == deviceItemArticle)
					continue;

				var correctSlotPosition = GetCorrectSlotPosition(deviceItem.PositionNumber, containsCpu, isImCpu);
				var article = CreateArticle(rack, correctSlotPosition, deviceItem, deviceItemArticle.Mlfb);

				var communicationInterfaces = TstStructureHelper.GetDeviceItemInterfaces(deviceItem);

				BuildNetworkInterfacesAndPorts(device, communicationInterfaces, article);
			}
		}

		/// <summary>
		/// Additionally corrects the slot position because of the assumption that an artile is always set at position 1.
		/// </summary>
		/// <param name="position">ET200pro and ET200eco use different position indexes for a slot. This index is the slot position index representation of ET200pro. Will be converted if necessary.</param>
		private static string GetCorrectSlotPosition(int position, bool containsCpu, bool isImCpu)
		{
			// With an IM CPU, position 2 (power) maps to slot 0, and positions from 5 on shift
			// down by 3, so 5 becomes 2 and 7 becomes 4. Positions 1, 3 and 4 fall through
			// unchanged.
			if (containsCpu && isImCpu)
			{
				if (position == 2) // Power -> PM / PS
					return TstStructureHelper.GetPreZeroFilledSlotName(0);

				if (position >= 5) // Modules -> DI / DO / AI / AO ...
					return TstStructureHelper.GetPreZeroFilledSlotName(position - 3);
			}
			else if (containsCpu)
			{
				// With a non-IM CPU only position 1 moves, to slot 0. Without a CPU every position
				// is used as is.
				if (position == 1)
					return TstStructureHelper.GetPreZeroFilledSlotName(0);
			}

			return TstStructureHelper.GetPreZeroFilledSlotName(position);
		}

		private static IDeviceItem GetCpuDeviceItem(IEnumerable<IDeviceItem> deviceItems)
		{
			// Returns the first item that IsCpuDeviceItem accepts, or null if none matches.
			return deviceItems.FirstOrDefault(IsCpuDeviceItem);
		}
	}
}
