/*
 * Exports a station either as an S7 master or as an ordinary device. When no HwConfig network is
 * given, or the device is one of that network's masters, it writes the master record with flags
 * for connected Profinet and Profibus interfaces and the first Profinet address, rendered by
 * IpAddressExtension and upper-cased; otherwise HwConfigExportHelper.WriteDevice writes the
 * device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.Net;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Platform.HwConfig.Export.ET200Helper
{
	public static class ExportHelperET200PRO
	{
		public static void ExportDevice(StringBuilder stringBuilder, Device device, HwConfigNetwork hwConfigNetwork,
			IEnumerable<HwConfigNetwork> networks, int ioAdress, ISolutionGraph solutionGraph, IProductService productService)
		{
			var ipAddress = IPAddress.Parse(NetworkHelper.GetConnectedNetworkInterfaces(solutionGraph, device)
				.Where(p => p.NetworkType == HwConfigConstants.NetworkTypeProfinet).Select(i => i.Address).FirstOrDefault() ??
				"0.0.0.0");
			var isProfinet = NetworkHelper.GetConnectedNetworkInterfaces(solutionGraph, device).Any(p => p.NetworkType == HwConfigConstants.NetworkTypeProfinet);
			var isProfibus = NetworkHelper.GetConnectedNetworkInterfaces(solutionGraph, device).Any(p => p.NetworkType == HwConfigConstants.NetworkTypeProfibus);
			// A null network counts as a master export, and the check short-circuits, so Masters
			// is never read on null.
			if (hwConfigNetwork == null || hwConfigNetwork.Masters.Contains(device))
			{
				// FirstOrDefault on the racks is read null-safely, so a master with no rack
				// passes no rack order number.
				HwConfigExportHelper.WriteDeviceAsS7Master(stringBuilder,
					device,
					0,
					isProfinet,
					isProfibus,
					solutionGraph,
					productService,
					IpAddressExtension.ToString(ipAddress, "{0:x2}").ToUpper(),
					DeviceHelper.GetRacks(solutionGraph, device, false).FirstOrDefault()?.Mlfb);
			}
			else
			{
				HwConfigExportHelper.WriteDevice(stringBuilder, device, ioAdress,
					solutionGraph, productService);
			}
		}
	}
}
