/*
 * Exports a device by handing the builder, device, I/O address, solution graph and product service
 * straight to HwConfigExportHelper.WriteDevice, and adds no text of its own.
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
	public static class ExportHelperET200ECO
	{
		public static void ExportDevice(StringBuilder stringBuilder, Device device, HwConfigNetwork hwConfigNetwork,
			IEnumerable<HwConfigNetwork> networks, int ioAdress, ISolutionGraph solutionGraph, IProductService productService)
		{

			// Text is appended to the caller's builder, after anything already written there.
			HwConfigExportHelper.WriteDevice(stringBuilder, device, ioAdress,
				solutionGraph, productService);

		}
	}
}
