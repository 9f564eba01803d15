/*
 * Appends the HwConfig export text for a station built around an interface module that is
 * connected over Profinet, Profibus or both. ExportDevice finds the interface module and the first
 * connected interface of each network type. It writes the slave header through WriteSlaveProfibus,
 * or through WriteSlaveProfinet when no Profibus interface exists, and then writes a line for each
 * remaining plugged module through the writer for each connected network. The Profibus article
 * lines hard-code subsystem 1, which matches the subsystem number ExportDevice gives
 * WriteSlaveProfibus, while the Profinet header uses subsystem 100.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.Net;
using Cyravex.Units;
using HwConfigConstantsType = Cyravex.SelectionTool.Platform.HwConfig.HwConfigConstants;
using Cyravex.Business.SelectionTool.Helper;

namespace Cyravex.SelectionTool.Platform.HwConfig.Export.ET200Helper
{
	public static class ExportHelperET200Mp
	{
		public static void ExportDevice(StringBuilder stringBuilder, Device device, HwConfigNetwork hwConfigNetwork,
			IEnumerable<HwConfigNetwork> networks, int ioAdress, ISolutionGraph solutionGraph, IProductService productService)
		{
			// Only the first plugged interface module is used; without one the method returns
			// before anything is appended.
			var interfaceModule =
				SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, ArticleGroups.Interfacemodule, solutionGraph,
					productService)
					.FirstOrDefault();

			if (interfaceModule == null)
			{
				return;
			}

			var networkInterfaces = NetworkHelper.GetConnectedNetworkInterfaces(solutionGraph, device);
			// When several interfaces of one type are connected, only the first in the returned
			// order is used.
			var profinetNetworkInterface = networkInterfaces.FirstOrDefault(p => p.NetworkType == HwConfigConstantsType.NetworkTypeProfinet);
			var profibusNetworkInterface = networkInterfaces.FirstOrDefault(p => p.NetworkType == HwConfigConstantsType.NetworkTypeProfibus);

			// This stays the string "0" without Profibus and is converted only on Profibus paths,
			// where Convert.ToInt32 throws FormatException for a non-numeric address.
			var dpAdress = profibusNetworkInterface == null ? "0" : profibusNetworkInterface.Address;
			var subSlot = "1";
			// This is the address used when no Profinet interface is connected, so IPAddress.Parse
			// below still receives a valid address.
			var hexIp = "0.0.0.0";

			if (profinetNetworkInterface != null)
			{
				hexIp = profinetNetworkInterface.Address;
				subSlot = productService.GetNetworkInterfaceProperties(ArticleHelper.GetArticle(solutionGraph, profinetNetworkInterface).Mlfb,
					profinetNetworkInterface, device.DeviceTypeId).HwConfigSubSlot.ToString();
			}

			var ipAdress = IPAddress.Parse(hexIp);

			if (profinetNetworkInterface != null)
			{
				subSlot =
					productService.GetNetworkInterfaceProperties(ArticleHelper.GetArticle(solutionGraph, profinetNetworkInterface).Mlfb,
						profinetNetworkInterface,
						device.DeviceTypeId).HwConfigSubSlot.ToString();
			}

			// This runs after the Profinet lookup, so with both networks connected subSlot ends up
			// holding the Profibus sub-slot.
			if (profibusNetworkInterface != null)
			{
				subSlot =
					productService.GetNetworkInterfaceProperties(ArticleHelper.GetArticle(solutionGraph, profibusNetworkInterface).Mlfb,
						profibusNetworkInterface,
						device.DeviceTypeId).HwConfigSubSlot.ToString();
			}

			// Profinet and Profibus at the same Device
			if (profibusNetworkInterface != null)
			{
				// With both networks connected, only the Profibus slave header is written, as DP
				// subsystem 1; the Profinet header is written only when Profibus is absent.
				WriteSlaveProfibus(
					stringBuilder,
					device,
					interfaceModule,
					1,
					Convert.ToInt32(dpAdress),
					Convert.ToInt32(subSlot), productService);
			}
			// Only Profinet
			else if (profinetNetworkInterface != null)
			{
				// A Profinet-only slave uses IO subsystem 100 and receives the address as rendered
				// by IpAddressExtension with the "{0:x2}" format, then upper-cased.
				WriteSlaveProfinet(
					stringBuilder, device,
					interfaceModule,
					100,
					ioAdress,
					IpAddressExtension.ToString(ipAdress, "{0:x2}").ToUpper(),
					subSlot);
			}

			// Interface and power modules are skipped; every other module gets a Profinet line and
			// a Profibus line when both networks are connected, or one line when only one is.
			var modules = DeviceHelper.GetModulesPluggedInRacks(solutionGraph, device);
			foreach (var module in modules)
			{
				if (module == null)
				{
					continue;
				}

				if (productService.IsMemberOfArticleGroup(module.Mlfb, ArticleGroups.Interfacemodule))
				{
					continue;
				}

				if (productService.IsMemberOfArticleGroup(module.Mlfb, ArticleGroups.Powermodule))
				{
					continue;
				}

				// The slot's name is passed as the slot text of each article line.
				var slotName = solutionGraph.GetSlot(module).Name;

				if (profinetNetworkInterface != null)
				{
					HwConfigWriter.WriteEt200ArticleInRackProfinet(
						stringBuilder, module,
						ioAdress,
						slotName, device, null);
				}

				if (profibusNetworkInterface != null)
				{
					WriteEt200MpArticleInRackProfibus(stringBuilder,
						module.Mlfb,
						Convert.ToInt32(dpAdress),
						slotName, device, productService);
				}
			}
		}

		/// <summary>
		/// Writes one Profibus article line: DPSUBSYSTEM 1, the DP address, the slot, the module's
		/// quoted identifier, an empty quoted string and an empty begin/end block. For example,
		/// dpAdress 3 and slot "4" start the line with DPSUBSYSTEM 1, DPADDRESS 3, SLOT 4.
		/// </summary>
		private static void WriteEt200MpArticleInRackProfibus(StringBuilder stringBuilder, string module, int dpAdress,
			string slot, Device device, IProductService productService)
		{
			stringBuilder.Append(Environment.NewLine + "DPSUBSYSTEM 1, ");
			stringBuilder.Append("DPADDRESS " + dpAdress + ", ");
			stringBuilder.Append("SLOT " + slot + ", ");

			// These two literal module names are written as given and are not looked up.
			if (module == "Leistungsstatus" || module == "IM-Kopfmodul")
			{
				HwConfigWriter.WriteInQuoteSign(stringBuilder, module);
			}
			else
			{
				// The GsdIdProfibus article property is preferred; when the resulting string is
				// null or empty, the method uses the order number that
				// HwConfigWriter.GetMlfbToWrite derives for this device type.
				var gsd = productService.GetArticlePropertyValue(module, "GsdIdProfibus").AsString(null, false);
				if (string.IsNullOrEmpty(gsd))
				{
					gsd = HwConfigWriter.GetMlfbToWrite(module, device.DeviceTypeId, true);
				}

				HwConfigWriter.WriteInQuoteSign(stringBuilder, gsd);
			}

			stringBuilder.Append(", ");
			stringBuilder.Append("\"\"");
			HwConfigWriter.WriteBegin(stringBuilder);
			HwConfigWriter.WriteEnd(stringBuilder);
			HwConfigWriter.WriteLineBreak(stringBuilder);
		}

		/// <summary>
		/// Writes the DP master-system header record and then the slave record, which carries the
		/// DP address, the device type's Profibus GSD file name and the interface module's order
		/// number.
		/// </summary>
		private static void WriteSlaveProfibus(
			StringBuilder stringBuilder,
			Device device,
			Module interfaceModule,
			int subSystemCount,
			int dpAdress,
			int ioAdress,
			IProductService productService)
		{
			stringBuilder.Append(Environment.NewLine + "DPSUBSYSTEM " + subSystemCount + ", ");
			HwConfigWriter.WriteInQuoteSign(stringBuilder, "PROFIBUS(1): DP-Mastersystem (" + subSystemCount + ")");
			HwConfigWriter.WriteBegin(stringBuilder);
			HwConfigWriter.WriteEnd(stringBuilder);
			HwConfigWriter.WriteLineBreak(stringBuilder);

			stringBuilder.Append(Environment.NewLine + "DPSUBSYSTEM " + subSystemCount + ", ");
			stringBuilder.Append("DPADDRESS " + dpAdress + ", ");

			// Trim strips surrounding whitespace so that none ends up inside the quoted GSD name.
			var gsd = productService.GetGsdFile(device.DeviceTypeId, true).Trim();

			HwConfigWriter.WriteInQuoteSign(stringBuilder, gsd);
			stringBuilder.Append(", ");
			bool isHwConfigMlfb;
			var hwConfigMlfb = HwConfigExportHelper.GetHwConfigMlfb(interfaceModule.Mlfb, productService, out isHwConfigMlfb);
			// When GetHwConfigMlfb flags the order number as a HwConfig number, the looked-up
			// HwConfig number is written.
			var mlfbToWrite = isHwConfigMlfb
				? hwConfigMlfb
				: HwConfigWriter.GetMlfbToWrite(interfaceModule.Mlfb, device.DeviceTypeId, true);
			HwConfigWriter.WriteInQuoteSign(stringBuilder, mlfbToWrite);
			HwConfigWriter.WriteBegin(stringBuilder);
			HwConfigWriter.WriteEnd(stringBuilder);
			HwConfigWriter.WriteLineBreak(stringBuilder);
		}

		/// <summary>
		/// Writes four records under one IO subsystem: the system header, the interface module at
		/// the I/O address, the interface module again at subSlot with the IP address block, and
		/// the PN-IO interface at slot 1, sub-slot 1, which carries the MRP configuration.
		/// </summary>
		private static void WriteSlaveProfinet(
			StringBuilder stringBuilder,
			Device device,
			Module interfaceModule,
			int subSystemCount,
			int ioAdress,
			string hexIp,
			string subSlot)
		{
			// Configuration control is written only when this property holds exactly the string
			// "True"; a non-string value becomes null through the as cast and never matches.
			var isSpecificEt200Al =
				device.Properties.GetKeyValue(DevicePropertyKeys.ConfigurationControl) as string;
			stringBuilder.Append(Environment.NewLine + "IOSUBSYSTEM " + subSystemCount + ", ");
			HwConfigWriter.WriteInQuoteSign(
				stringBuilder, "Ethernet(1): PROFINET-IO-System (" + subSystemCount + ")");
			HwConfigWriter.WriteBegin(stringBuilder);
			HwConfigWriter.WriteEnd(stringBuilder);
			HwConfigWriter.WriteLineBreak(stringBuilder);

			stringBuilder.Append(Environment.NewLine + "IOSUBSYSTEM " + subSystemCount + ", ");
			stringBuilder.Append("IOADDRESS " + ioAdress + ", ");
			HwConfigWriter.WriteEt200ArticleInterfaceModule(stringBuilder,
				interfaceModule.Mlfb, device, false);
			HwConfigWriter.WriteBegin(stringBuilder);
			HwConfigWriter.WriteEnd(stringBuilder);
			HwConfigWriter.WriteLineBreak(stringBuilder);

			stringBuilder.Append(Environment.NewLine + "IOSUBSYSTEM " + subSystemCount + ", ");
			stringBuilder.Append("IOADDRESS " + ioAdress + ", ");
			stringBuilder.Append("SLOT " + subSlot + ", ");
			HwConfigWriter.WriteEt200ArticleInterfaceModule(stringBuilder,
				interfaceModule.Mlfb, device, false);
			HwConfigWriter.WriteAutoCreated(stringBuilder);
			HwConfigWriter.WriteBegin(stringBuilder);
			// The IPADDRESS entry goes inside this record's begin/end block, ahead of the optional
			// configuration-control entry.
			stringBuilder.Append(Environment.NewLine + "IPADDRESS ");
			HwConfigWriter.WriteInQuoteSign(stringBuilder, hexIp);
			if (isSpecificEt200Al == bool.TrueString)
			{
				HwConfigWriter.WriteEnableConfigurationControl(device, stringBuilder);
			}
			HwConfigWriter.WriteEnd(stringBuilder);
			HwConfigWriter.WriteLineBreak(stringBuilder);

			stringBuilder.Append(Environment.NewLine + "IOSUBSYSTEM " + subSystemCount + ", ");
			stringBuilder.Append("IOADDRESS " + ioAdress + ", ");
			stringBuilder.Append("SLOT 1, ");
			stringBuilder.Append("SUBSLOT 1, ");
			HwConfigWriter.WriteInQuoteSign(stringBuilder,
				"_S7H_IO_NORM_INTERFACE_CT");
			stringBuilder.Append(", ");
			HwConfigWriter.WriteInQuoteSign(stringBuilder,
				"PN-IO");
			HwConfigWriter.WriteAutoCreated(stringBuilder);
			HwConfigWriter.WriteBegin(stringBuilder);

			// The MRP value is one quoted string with a tab between the domain name and 0.
			stringBuilder.Append(Environment.NewLine + "MRP_CONFIGURATION ");
			HwConfigWriter.WriteInQuoteSign(stringBuilder,
				"mrpdomain-1\t0");
			HwConfigWriter.WriteEnd(stringBuilder);
			HwConfigWriter.WriteLineBreak(stringBuilder);
		}
	}
}
