/*
 * Handles devices of unrecognised type without plugging any items into racks. The only import step
 * is recording the source type identifier on the target device under "OriginalDeviceType". The
 * rack and item hooks of the base converter are overridden, so neither rack contents nor network
 * interfaces are produced.
 */
using System.Collections.Generic;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Import.Devices
{
	internal class UnknownDeviceImportConverter : DeviceImportConverterBase
	{
		public UnknownDeviceImportConverter(ISolutionGraph localSolutionGraph, IProductService productService, IAccessoryTypeService accessoryTypeService, IDeviceFactoryService deviceFactoryService, IAutomationProject automationProject, string deviceTypeId)
			: base(localSolutionGraph, productService, accessoryTypeService, deviceFactoryService, automationProject, deviceTypeId)
		{
			
		}

		protected override void CreateAndPlugDeviceItems(IEnumerable<IDeviceItem> deviceItems, Device device, Rack rack)
		{
		}

		protected override void AddRackWithItems(IDevice automationDevice, Device tstDevice)
		{
			// The source type identifier is kept as a property, since no articles are created from
			// which the type could be recovered.
			tstDevice.SetProperty("OriginalDeviceType", automationDevice.TypeIdentifier, true);
		}
	}
}
