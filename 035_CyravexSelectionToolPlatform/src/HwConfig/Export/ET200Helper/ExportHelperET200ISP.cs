/*
 * Exports a device by passing the builder, device, I/O address, solution graph and product service
 * unchanged to HwConfigExportHelper.WriteDevice, and adds nothing before or after that call.
 */
using System.Collections.Generic;
using System.Text;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.Units;
using HwConfigConstantsType = Cyravex.SelectionTool.Platform.HwConfig.HwConfigConstants;


namespace Cyravex.SelectionTool.Platform.HwConfig.Export.ET200Helper
{
	public static class ExportHelperET200ISP
	{
		public static void ExportDevice(StringBuilder stringBuilder, Device device, HwConfigNetwork hwConfigNetwork,
			IEnumerable<HwConfigNetwork> networks, int ioAdress, ISolutionGraph solutionGraph, IProductService productService)
		{

			// Whatever WriteDevice appends is the whole output of this method for the device.
			HwConfigExportHelper.WriteDevice(stringBuilder, device, ioAdress,
				solutionGraph, productService);

		}
	}
}
