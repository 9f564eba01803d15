/*
 * Appends the HwConfig export text for a station built around an interface module that is
 * connected over Profinet, Profibus or both. ExportDevice picks the first interface module and the
 * first connected interface of each network type. It writes the Profibus slave header when
 * Profibus is connected and the Profinet one otherwise, then ETCon records at slots 1 and 18 on
 * Profinet and at slot 18 on Profibus, and finally one article line per remaining module and
 * connected network. Every call from ExportDevice passes isHsp as false, and all Profibus records
 * use DP subsystem 1 to match the header.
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
	public static class ExportHelperEt200Al
	{

		/// <summary>
		/// ExportDevice puts these suffixes in angle brackets after the device's Profinet GSD file
		/// name to form the module names for slots 1 and 18; for example, GSD "X" gives
		/// "X&lt;ET_Connect_A_Start&gt;".
		/// </summary>
		private const string PnEtcon1 = "ET_Connect_A_Start";
		private const string PnEtcon2 = "ET_Connect_B_Start";
		private const string PbEtcon1 = "ET-Con1";
		/// <summary>
		/// This value is passed unchanged as a module order number for the Profibus ETCon record at
		/// slot 18.
		/// </summary>
		private const string PbEtcon2 = "ET-Con2";

		public static void ExportDevice(StringBuilder stringBuilder, Device device, HwConfigNetwork hwConfigNetwork,
			IEnumerable<HwConfigNetwork> networks, int ioAdress, ISolutionGraph solutionGraph, IProductService productService)
		{
			// Without a plugged interface module, nothing is written.
			var interfaceModule =
				SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, ArticleGroups.Interfacemodule, solutionGraph,
					productService)
					.FirstOrDefault();

			if (interfaceModule == null)
			{
				return;
			}

			var networkInterfaces = NetworkHelper.GetConnectedNetworkInterfaces(solutionGraph, device);
			var profinetNetworkInterface = networkInterfaces.FirstOrDefault(p => p.NetworkType == HwConfigConstantsType.NetworkTypeProfinet);
			var profibusNetworkInterface = networkInterfaces.FirstOrDefault(p => p.NetworkType == HwConfigConstantsType.NetworkTypeProfibus);

			var hexIp = profinetNetworkInterface == null ? "0.0.0.0" : profinetNetworkInterface.Address;
			if (hexIp == null)
			{
				hexIp = "0";
			}
			var ipAdress = IPAddress.Parse(hexIp);

			var dpAdress = profibusNetworkInterface == null ? "0" : profibusNetworkInterface.Address;
			var subSlot = "1";

			if (profinetNetworkInterface != null)
			{
				subSlot =
					productService.GetNetworkInterfaceProperties(ArticleHelper.GetArticle(solutionGraph, profinetNetworkInterface).Mlfb,
						profinetNetworkInterface,
						device.DeviceTypeId).HwConfigSubSlot.ToString();
			}

			// This runs after the Profinet lookup, so with both networks connected subSlot holds
			// the Profibus sub-slot; Convert.ToInt32 later requires it to be an integer string.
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
				// With both networks connected, only the Profibus header is written, as DP
				// subsystem 1, which matches the fixed DPSUBSYSTEM 1 in the article lines.
				WriteSlaveProfibus(
					stringBuilder,
					device,
					interfaceModule,
					1,
					Convert.ToInt32(dpAdress),
					Convert.ToInt32(subSlot),
					productService, false);
			}
			// Only Profinet
			else if (profinetNetworkInterface != null)
			{
				// Profinet-only devices get IO subsystem 100.
				WriteSlaveProfinet(
					stringBuilder, device,
					interfaceModule,
					100,
					ioAdress,
					IpAddressExtension.ToString(ipAdress, "{0:x2}").ToUpper(),
					Convert.ToInt32(subSlot),
					false);
			}
			if (profinetNetworkInterface != null)
			{
				// Unlike the Profibus header, this lookup passes false to GetGsdFile, and the
				// trimmed name becomes the prefix of both ETCon module names.
				var deviceGsdFile = productService.GetGsdFile(device.DeviceTypeId, false).Trim();
				// ETCon Architecture Start and ETCon B Information
				HwConfigWriter.WriteEt200ArticleInRackProfinet(
					stringBuilder, 
					new Module(deviceGsdFile + "<" + PnEtcon1 + ">"),
					ioAdress,
					"1", device, null);
				HwConfigWriter.WriteEt200ArticleInRackProfinet(
					stringBuilder,
					new Module(deviceGsdFile + "<" + PnEtcon2 + ">"),
					ioAdress,
					"18", device, null);
			}
			// The Profibus side writes only the ETCon B record, at slot 18.
			if (profibusNetworkInterface != null)
			{
				// ETCon B Information
				WriteEt200SpArticleInRackProfibus(stringBuilder,
					new Module(PbEtcon2),
					Convert.ToInt32(dpAdress),
					"18", device, productService, false);
			}
			// Each remaining module gets one line per connected network, so a device on both
			// networks gets two lines per module.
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

				// Power Module
				if (productService.IsMemberOfArticleGroup(module.Mlfb, ArticleGroups.PowerSupply))
				{
					continue;
				}

				var slotName = solutionGraph.GetSlot(module).Name;
				// A module whose slot name is "?" produces no article line.
				if (slotName == "?")
				{
					continue;
				}

				if (profinetNetworkInterface != null)
				{
					HwConfigWriter.WriteEt200ArticleInRackProfinet
					(
						stringBuilder,
						module,
						ioAdress,
						slotName,
						device,
						null
					);
				}
				if (profibusNetworkInterface != null)
				{
					WriteEt200SpArticleInRackProfibus(
						stringBuilder,
						module,
						Convert.ToInt32(dpAdress),
						slotName,
						device,
						productService, false);
				}
			}
		}

		/// <summary>
		/// Writes one Profibus article line under DPSUBSYSTEM 1 with the DP address and the slot.
		/// It then writes the module's GsdIdProfibus property, or, when that value is null, the
		/// order number that GetMlfbToWrite derives with isHsp. An empty quoted string and an empty
		/// begin/end block follow.
		/// </summary>
		private static void WriteEt200SpArticleInRackProfibus(StringBuilder stringBuilder, Module module, 
			int dpAdress, string slot, Device device, IProductService productService, bool isHsp)
		{
			stringBuilder.Append(Environment.NewLine + "DPSUBSYSTEM 1, ");
			stringBuilder.Append("DPADDRESS " + dpAdress + ", ");
			stringBuilder.Append("SLOT " + slot + ", ");
			
			var gsd = productService.GetArticlePropertyValue(module.Mlfb, ArticleProperties.Keys.GsdIdProfibus);
			if (gsd.IsNull)
			{
				gsd = ValueWithUnit.Create(HwConfigWriter.GetMlfbToWrite(module.Mlfb, device.DeviceTypeId, true, isHsp), Unit.String);
			}

			HwConfigWriter.WriteInQuoteSign(stringBuilder, gsd.AsString(null, false));
			stringBuilder.Append(", ");
			stringBuilder.Append("\"\"");
			HwConfigWriter.WriteBegin(stringBuilder);
			HwConfigWriter.WriteEnd(stringBuilder);
			HwConfigWriter.WriteLineBreak(stringBuilder);
		}

		/// <summary>
		/// Writes the DP master-system header and then the slave record; with isHsp true, the
		/// device's GSD file name and its separator are left out, so the record holds only the DP
		/// address and the interface module number.
		/// </summary>
		private static void WriteSlaveProfibus(StringBuilder stringBuilder, Device device, Module interfaceModule,
			int subSystemCount, int dpAdress, int ioAdress, IProductService productService, bool isHsp)
		{
			// Configuration control is added only when this property is exactly the string "True";
			// a non-string value becomes null through the as cast and never matches.
			var isSpecificEt200Al =
				device.Properties.GetKeyValue(DevicePropertyKeys.ConfigurationControl) as string;
			stringBuilder.Append(Environment.NewLine + "DPSUBSYSTEM " + subSystemCount + ", ");
			HwConfigWriter.WriteInQuoteSign(stringBuilder,
				"PROFIBUS(1): DP-Mastersystem (" + subSystemCount + ")");
			HwConfigWriter.WriteBegin(stringBuilder);
			HwConfigWriter.WriteEnd(stringBuilder);
			HwConfigWriter.WriteLineBreak(stringBuilder);

			stringBuilder.Append(Environment.NewLine + "DPSUBSYSTEM " + subSystemCount + ", ");
			stringBuilder.Append("DPADDRESS " + dpAdress + ", ");
			var interfaceModuleToWrite = interfaceModule.Mlfb;

			if (!isHsp)
			{
				var gsd = productService.GetGsdFile(device.DeviceTypeId, true).Trim();
				HwConfigWriter.WriteInQuoteSign(stringBuilder, gsd);
				stringBuilder.Append(", ");
			}

			bool isHwConfigMlfb;
			var hwConfigMlfb = HwConfigExportHelper.GetHwConfigMlfb(interfaceModuleToWrite, productService, out isHwConfigMlfb);
			// The HwConfig number from GetHwConfigMlfb is used when that call flags the module
			// number as one; otherwise GetMlfbToWrite derives the number, also taking isHsp into
			// account.
			var mlfbToWrite = isHwConfigMlfb
				? hwConfigMlfb
				: HwConfigWriter.GetMlfbToWrite(interfaceModule.Mlfb, device.DeviceTypeId, true, isHsp);
			HwConfigWriter.WriteInQuoteSign(stringBuilder, mlfbToWrite);
			HwConfigWriter.WriteBegin(stringBuilder);
			if (isSpecificEt200Al == bool.TrueString)
			{
				HwConfigWriter.WriteEnableConfigurationControl(device, stringBuilder);
			}
			HwConfigWriter.WriteEnd(stringBuilder);
			HwConfigWriter.WriteLineBreak(stringBuilder);
		}

		/// <summary>
		/// Writes three records under one IO subsystem: the system header, the interface module at
		/// the I/O address, and the interface module at slot 0. The slot 0 record is marked
		/// auto-created and holds the IP address and the optional configuration control inside its
		/// block.
		/// </summary>
		private static void WriteSlaveProfinet(StringBuilder stringBuilder, Device device, Module interfaceModule,
			int subSystemCount, int ioAdress, string hexIp, int subSlot, bool isHsp = false)
		{
			var isSpecificEt200Al =
				device.Properties.GetKeyValue(DevicePropertyKeys.ConfigurationControl) as string;
			stringBuilder.Append(Environment.NewLine + "IOSUBSYSTEM " + subSystemCount + ", ");
			HwConfigWriter.WriteInQuoteSign(stringBuilder,
				"Ethernet(1): PROFINET-IO-System (" + subSystemCount + ")");
			HwConfigWriter.WriteBegin(stringBuilder);
			HwConfigWriter.WriteEnd(stringBuilder);
			HwConfigWriter.WriteLineBreak(stringBuilder);

			stringBuilder.Append(Environment.NewLine + "IOSUBSYSTEM " + subSystemCount + ", ");
			stringBuilder.Append("IOADDRESS " + ioAdress + ", ");
			var interfaceModuleToWrite = interfaceModule.Mlfb;

			HwConfigWriter.WriteEt200ArticleInterfaceModule(stringBuilder,
				interfaceModuleToWrite, device, false, isHsp);
			HwConfigWriter.WriteBegin(stringBuilder);
			HwConfigWriter.WriteEnd(stringBuilder);
			HwConfigWriter.WriteLineBreak(stringBuilder);

			stringBuilder.Append(Environment.NewLine + "IOSUBSYSTEM " + subSystemCount + ", ");
			stringBuilder.Append("IOADDRESS " + ioAdress + ", ");
			stringBuilder.Append("SLOT 0, ");
			HwConfigWriter.WriteEt200ArticleInterfaceModule(stringBuilder,
				interfaceModuleToWrite, device, false, isHsp);
			HwConfigWriter.WriteAutoCreated(stringBuilder);
			HwConfigWriter.WriteBegin(stringBuilder);
			stringBuilder.Append(Environment.NewLine + "IPADDRESS ");
			// hexIp is written quoted, exactly as the caller formatted it.
			HwConfigWriter.WriteInQuoteSign(stringBuilder, hexIp);
			if (isSpecificEt200Al == bool.TrueString)
			{
				HwConfigWriter.WriteEnableConfigurationControl(device, stringBuilder);
			}
			HwConfigWriter.WriteEnd(stringBuilder);
			HwConfigWriter.WriteLineBreak(stringBuilder);
		}
	}
}
