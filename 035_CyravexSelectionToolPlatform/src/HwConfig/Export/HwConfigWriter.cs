/*
 * Builds the text of a hardware configuration export by appending keyword entries (STATION,
 * SUBNET, RACK, DPSUBSYSTEM, IOSUBSYSTEM, each followed by a BEGIN/END block) to a StringBuilder
 * owned by the caller. The writers only append, so the order in which a caller invokes them is the
 * order of the output, and most entries start with Environment.NewLine instead of ending with one.
 * Article numbers go through GetMlfbToWrite, which asks the product service for descriptor ids and
 * replacement numbers before falling back to FormatMlfb. The class keeps no state of its own.
 * Subnet names and subsystem numbers written by the master writers have to match the ones the
 * slave and module writers refer to.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;

using Cyravex.Reflection;
using Cyravex.ServiceLocation;
using Cyravex.Collections.Generic;
using Cyravex.Logging;
using Cyravex.Net;
using Cyravex.Units;


using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;

namespace Cyravex.SelectionTool.Platform.HwConfig.Export
{
	#region Public Static Classes
	public static class HwConfigWriter
	{
		#region Private Properties

		/// <summary>
		/// Resolved from the service locator on every access, not cached, so each lookup in this
		/// class goes to whatever instance is registered at that moment.
		/// </summary>
		private static IProductService ProductService
		{
			get { return ServiceLocator.Current.GetInstance<IProductService>(); }
		}

		#endregion Private Properties

		#region Public Methods

		public static string FilterDeviceName(string deviceName)
		{
			// Makes a device name usable as a quoted identifier: spaces, underscores and opening
			// parentheses become hyphens and closing parentheses are dropped, e.g. "Rack (1)_A"
			// gives "Rack--1-A". A null name throws NullReferenceException.
			return deviceName.Replace(" ", "-").Replace("_", "-").Replace("(", "-").Replace(")", "");
		}

		/// <summary>
		/// The checks run in order and the first match wins: known rack numbers map to one fixed
		/// string, values of 13 characters or fewer and values containing ".xml" pass through
		/// unchanged, and anything else gets a space after its fourth character.
		/// </summary>
		private static string FormatMlfb(string mlfb)
		{
			// HWConfig needs the mlfb with white-spaces (e.g. "6ES7 214-1BG40-0XB0")

			// mlfb is null
			if (mlfb == null) { throw new ArgumentNullException("mlfb"); }

			// test if it's a rack
			if (HwConfigConstants.S7300Racks.Contains(mlfb)) { return "6ES7 390-1???0-0AA0"; }

			// catch mlfb with statistics (e.g. "6GK1570-0AA002GK3CR5963904063052873900635009000000001.08.31.00.11")
			if (mlfb.Length <= 13) { return mlfb; }

			// hsp devices need this format and don't have any special variations
			if (mlfb.Contains(".xml")) { return mlfb; }

			// Example: "6ES7214-1BG40-0XB0" has 18 characters, no rack match and no ".xml", so it
			// becomes "6ES7 214-1BG40-0XB0".
			return mlfb.Substring(0, 4) + " " + mlfb.Substring(4);
		}

		private static string GetEt200InterfaceModuleHspVersion(string mlfb)
		{
			ValueWithUnit value = ProductService.GetArticlePropertyValue(mlfb, "HspVersion");

			// Returns null when the article has no HspVersion property, which lets
			// WriteEt200InterfaceModule leave the version out entirely.
			return value.IsNull ? null : value.AsString();
		}

		/// <summary>
		///     First checks if GsdIdProfinet exists. If it does use this.
		///     Returns <see cref="FormatMlfb" /> by default.
		/// </summary>
		public static string GetMlfbToWrite(string mlfb, string deviceTypeId, bool alternativeGsdFile = false, bool isHsp = false, bool profibus = false)
		{
			// hsp devices don't need this stuff
			if (isHsp) { return FormatMlfb(mlfb); }

			// The raw, unformatted number is the lookup key for every property query below, which
			// is why callers must pass mlfb before any formatting.
			List<ValueWithUnit> gsdIdValues = profibus
				? ProductService.GetArticlePropertyValues(mlfb, "GsdIdProfibus").ToList()
				: ProductService.GetArticlePropertyValues(mlfb, "GsdId").ToList();

			// With several descriptor ids, the article's GsdIdCurrent property picks one; with
			// exactly one, that one is used; with none, version is null.
			ValueWithUnit version = gsdIdValues.Count > 1
				? ProductService.GetArticlePropertyValue(mlfb, "GsdIdCurrent")
				: gsdIdValues.FirstOrDefault();

			// The cast to object forces a reference comparison, so any == operator overloaded on
			// ValueWithUnit is bypassed when testing for null.
			bool isEmptyGsdId = (object) version == null || version.IsNull;

			// With alternativeGsdFile set, a found id is returned on its own, without the file
			// name that the last branch adds.
			if (alternativeGsdFile && !isEmptyGsdId)
			{
				return version.AsString().Trim();
			}

			// Only reached when no bare id is returned, so this lookup is skipped on the
			// alternativeGsdFile path.
			ValueWithUnit hwConfigMlfb = ProductService.GetArticlePropertyValue(mlfb, "HwConfigMlfb");

			// there is no data for the HwConfigMlfb and no gsdId
			if (isEmptyGsdId && hwConfigMlfb.IsNull)
			{
				// Neither source has data, so the number is only reformatted.
				return FormatMlfb(mlfb).Trim();
			}

			// there is no gsdId, but the HwConfigMlfb
			if (isEmptyGsdId)
			{
				// A replacement number from the product data takes priority over the raw number
				// when no descriptor id exists.
				return hwConfigMlfb.AsString().Trim();
			}

			// there is a gsdId
			// format found data
			return ProductService.GetGsdFile(deviceTypeId).Trim() + "<" + version.AsString().Trim() + ">";
		}

		/// <summary>
		/// Writes the quoted number followed by an empty quoted name, e.g. "6ES7 214-1BG40-0XB0",
		/// "". alternativeGsdFile and profibus keep their defaults, so the GsdId property is the
		/// one consulted for every caller of this method.
		/// </summary>
		public static void WriteArticle(StringBuilder stringBuilder, string mlfb, Device device, bool isHsp = false)
		{
			string writeMlfb = GetMlfbToWrite(mlfb, device.DeviceTypeId, isHsp: isHsp);
			WriteInQuoteSign(stringBuilder, writeMlfb);
			stringBuilder.Append(", ");
			stringBuilder.Append(@"""""");
		}

		public static void WriteArticleInRack(StringBuilder stringBuilder, Article article, string slot, Device device,
		                                      IProductService productService, int rack)
		{
			// Produces one entry of the form RACK r, SLOT s, "number", "" followed by an empty
			// BEGIN/END block and a trailing line break.
			stringBuilder.Append(Environment.NewLine + "RACK " + rack + ", ");
			stringBuilder.Append("SLOT " + slot + ", ");
			WriteArticle(stringBuilder, article.Mlfb, device);
			WriteBegin(stringBuilder);
			WriteEnd(stringBuilder);
			WriteLineBreak(stringBuilder);
		}

		/// <summary>
		/// The number is written exactly as stored, without the GetMlfbToWrite or FormatMlfb
		/// processing that WriteArticle applies, inside subsystem 100.
		/// </summary>
		public static void WriteArticleInSubsystem(StringBuilder stringBuilder, Article article)
		{
			stringBuilder.Append(Environment.NewLine + "IOSUBSYSTEM 100, ");
			WriteInQuoteSign(stringBuilder, article.Mlfb);
			WriteBegin(stringBuilder);
			WriteEnd(stringBuilder);
		}

		public static void WriteAutoCreated(StringBuilder stringBuilder)
		{
			stringBuilder.Append(Environment.NewLine + @"AUTOCREATED");
		}

		public static void WriteBegin(StringBuilder stringBuilder)
		{
			stringBuilder.Append(Environment.NewLine + "BEGIN");
		}

		public static void WriteBus(StringBuilder stringBuilder, bool hasProfinet, bool hasProfibus)
		{
			// The fieldbus subnet comes first; a blank line separates the two subnets only when
			// both are present, and nothing is written when neither flag is set.
			if (hasProfibus)
			{
				WriteProfibusBus(stringBuilder);
			}

			if (hasProfibus && hasProfinet)
			{
				WriteLineBreak(stringBuilder);
			}

			if (hasProfinet)
			{
				WriteProfinetBus(stringBuilder);
			}
		}

		/// <summary>
		/// Emits a PARAMETER line with a key and the quoted value "1"; callers put it between BEGIN
		/// and END, so it becomes part of that block.
		/// </summary>
		public static void WriteEnableConfigurationControl(Device device, StringBuilder stringBuilder)
		{
			stringBuilder.Append(Environment.NewLine + "PARAMETER");
			stringBuilder.Append(Environment.NewLine);

			switch (device.DeviceTypeId)
			{
				// This device type takes the unquoted key Option_Handling; every other type gets
				// the quoted key "configuration control".
				case "ET200_S":
					stringBuilder.Append(@"Option_Handling");
					break;
				default:
					WriteInQuoteSign(stringBuilder, @"configuration control");
					break;
			}

			stringBuilder.Append(", ");
			WriteInQuoteSign(stringBuilder, "1");
		}

		public static void WriteEnd(StringBuilder stringBuilder)
		{
			stringBuilder.Append(Environment.NewLine + "END");
		}

		/// <summary>
		/// The subsystem number is fixed at 1, matching the MASTER DPSUBSYSTEM 1 entry written by
		/// WriteMasterSubsystemProfibus. Any parameter text is inserted verbatim between BEGIN and
		/// END, so it has to carry its own leading line breaks.
		/// </summary>
		public static void WriteEt200ArticleInRackProfibus(StringBuilder stringBuilder, Article article, int ioAdress, int dpAdress, string slot, Device device,
		                                                   IProductService productService, string parameter = null)
		{
			stringBuilder.Append(Environment.NewLine + "DPSUBSYSTEM 1, ");
			stringBuilder.Append(@"DPADDRESS " + dpAdress + ", ");
			stringBuilder.Append("SLOT " + slot + ", ");
			WriteArticle(stringBuilder, article.Mlfb, device);
			WriteBegin(stringBuilder);
			if (parameter != null)
			{
				stringBuilder.Append(parameter);
			}

			WriteEnd(stringBuilder);
			WriteLineBreak(stringBuilder);
		}

		/// <summary>
		/// Same layout as the fieldbus variant but under IOSUBSYSTEM 100, the number the controller
		/// entry declares, and isHsp is passed on to the number lookup.
		/// </summary>
		public static void WriteEt200ArticleInRackProfinet(StringBuilder stringBuilder, Article article, int ioAdress, string slot, Device device,
		                                                   string parameter = null, bool isHsp = false)
		{
			stringBuilder.Append(Environment.NewLine + "IOSUBSYSTEM 100, ");
			stringBuilder.Append(@"IOADDRESS " + ioAdress + ", ");
			stringBuilder.Append("SLOT " + slot + ", ");
			WriteArticle(stringBuilder, article.Mlfb, device, isHsp: isHsp);
			WriteBegin(stringBuilder);
			if (parameter != null)
			{
				stringBuilder.Append(parameter);
			}

			WriteEnd(stringBuilder);
			WriteLineBreak(stringBuilder);
		}

		/// <summary>
		/// isHwConfigMlfb tells this method that mlfb has already been resolved to a replacement
		/// number, so GetMlfbToWrite is skipped to avoid looking it up a second time.
		/// </summary>
		public static void WriteEt200ArticleInterfaceModule(StringBuilder stringBuilder, string mlfb, Device device,
		                                                    bool isHwConfigMlfb = false, bool isHsp = false)
		{
			// we need to get the hwConfig mlfb BEFORE we format the mlfb!
			string et200Mlfb = !isHwConfigMlfb
				                   ? GetMlfbToWrite(mlfb, device.DeviceTypeId, isHsp: isHsp)
				                   : mlfb;

			// For hsp devices the formatted raw number replaces the lookup result; GetMlfbToWrite
			// with isHsp already returns FormatMlfb(mlfb), so the two agree unless isHwConfigMlfb
			// was set.
			et200Mlfb = !isHsp ? et200Mlfb : FormatMlfb(mlfb);

			WriteInQuoteSign(stringBuilder, et200Mlfb);

			// The version tag follows the number after a space: "LATEST" for ordinary modules, the
			// HspVersion property for hsp devices, and nothing when that property is missing or
			// empty.
			if (!isHsp)
			{
				stringBuilder.Append(" ");
				WriteInQuoteSign(stringBuilder, "LATEST");
			}
			else
			{
				string hspVersion = GetEt200InterfaceModuleHspVersion(mlfb);

				if (!string.IsNullOrEmpty(hspVersion))
				{
					stringBuilder.Append(" ");
					WriteInQuoteSign(stringBuilder, hspVersion);
				}
			}

			// Full output example: "6ES7 155-6AU01-0BN0" "LATEST", "Device-1".
			stringBuilder.Append(", ");
			WriteInQuoteSign(stringBuilder, FilterDeviceName(device.Name));
		}

		/// <summary>
		/// Always writes the station as the S7_300 controller type, whatever the device's own type
		/// is, and uses the interface module as the RACK 0 entry instead of a separate rack and
		/// CPU.
		/// </summary>
		public static void WriteEt200MasterAsS7300WithRack(StringBuilder stringBuilder, Device device, bool hasProfinet,
		                                                   bool hasProfibus, string hexIp, int subSystemCount, int ioAdress,
		                                                   Module interfaceModule, int pbSubslot, int pnSubSlot, int cpuSlot)
		{
			DeviceType type = new DeviceType("S7_300", new DeviceFamily("Controller"));

			string enableConfigurationControlstring =
				device.Properties.GetKeyValue("ConfigurationControl") as string;

			WriteMaster(stringBuilder, type, device);
			stringBuilder.Append(Environment.NewLine);
			WriteBus(stringBuilder, hasProfinet, hasProfibus);
			WriteLineBreak(stringBuilder);

			stringBuilder.Append(Environment.NewLine + "RACK 0, ");
			WriteInQuoteSign(stringBuilder, FormatMlfb(interfaceModule.Mlfb));
			stringBuilder.Append(", ");
			WriteInQuoteSign(stringBuilder, FilterDeviceName(device.Name));
			WriteBegin(stringBuilder);
			// The property is compared as a string with bool.TrueString, so only the exact text
			// "True" turns the block on; a missing property gives null and is skipped.
			if (enableConfigurationControlstring == bool.TrueString)
			{
				WriteEnableConfigurationControl(device, stringBuilder);
			}
			WriteEnd(stringBuilder);

			// The Ethernet interface is written before the fieldbus interface, and both are placed
			// at cpuSlot and differ only by subslot.
			if (hasProfinet)
			{
				WriteMasterSubsystemProfinetEt200(stringBuilder, hexIp, cpuSlot, pnSubSlot);
			}
			if (hasProfibus)
			{
				// The integer address is formatted with the invariant culture so the digits never
				// depend on the machine's regional settings.
				WriteMasterSubsystemProfibusEt200(stringBuilder, ioAdress.ToString(CultureInfo.InvariantCulture), cpuSlot, pbSubslot);
			}

			WriteLineBreak(stringBuilder);
		}

		/// <summary>
		/// The file version string is fixed and the creation stamp uses the current local time in
		/// the current culture's short date and time formats, so it changes with every export and
		/// with regional settings.
		/// </summary>
		public static void WriteHeader(StringBuilder stringBuilder)
		{
			stringBuilder.Append(@"FILEVERSION ");
			WriteInQuoteSign(stringBuilder, "3.2");
			stringBuilder.Append(Environment.NewLine + @"#TIA_SELECTION_TOOL_VERSION " +
			                     AssemblyHelper.GetEntryAssembly().GetName().Version);
			stringBuilder.Append(Environment.NewLine + @"#CREATED ");
			WriteInQuoteSign(stringBuilder, DateTime.Now.ToShortDateString() + "   " + DateTime.Now.ToShortTimeString());
		}

		public static void WriteInQuoteSign(StringBuilder stringBuilder, string quotedString)
		{
			// The value is wrapped as is, with no escaping of embedded quotes; a null value
			// produces an empty pair of quotes because string concatenation treats null as empty.
			stringBuilder.Append(@"""" + quotedString + @"""");
		}

		public static void WriteLineBreak(StringBuilder stringBuilder)
		{
			stringBuilder.Append(Environment.NewLine);
		}

		public static void WriteMaster(StringBuilder stringBuilder, DeviceType deviceType, Device masterDevice)
		{
			// The station keyword drops underscores from the type name, e.g. "AB_CD" becomes
			// "ABCD"; only for the S7_400 type name is "H" appended, when the device's
			// high-availability property is exactly "True".
			string deviceTypeName = deviceType.Name.Replace("_", "");

			if (deviceType.Name == "S7_400")
			{
				if (masterDevice.Properties.GetKeyValue("HighlyAvailable.Cpu.S7_400H") as string == bool.TrueString)
				{
					deviceTypeName = deviceType.Name.Replace("_", "") + "H";
				}
			}

			WriteLineBreak(stringBuilder);
			stringBuilder.Append(Environment.NewLine + "STATION " + deviceTypeName + @" , ");
			WriteInQuoteSign(stringBuilder, FilterDeviceName(masterDevice.Name));
			WriteBegin(stringBuilder);
			WriteEnd(stringBuilder);
		}

		/// <summary>
		/// Writes two entries: the rack itself on RACK 0 with the device name, then the CPU in the
		/// given slot of that rack, tagged "LATEST", with an empty name and, when enabled, the
		/// configuration control parameter.
		/// </summary>
		public static void WriteMasterRack(StringBuilder stringBuilder, Device device, string cpuMlfb, string slot, string rackMlfb,
		                                   DeviceType deviceType, IProductService productService)
		{
			string enableConfigurationControlstring =
				device.Properties.GetKeyValue("ConfigurationControl") as string;

			WriteLineBreak(stringBuilder);
			stringBuilder.Append(Environment.NewLine + "RACK 0, ");
			WriteInQuoteSign(stringBuilder, FormatMlfb(rackMlfb));
			stringBuilder.Append(", ");
			WriteInQuoteSign(stringBuilder, FilterDeviceName(device.Name));
			WriteBegin(stringBuilder);
			WriteEnd(stringBuilder);

			WriteLineBreak(stringBuilder);
			stringBuilder.Append(Environment.NewLine + "RACK 0, SLOT " + slot + ",");
			// WriteMlfb inserts the space without FormatMlfb's rack, length and ".xml" checks, so
			// a CPU number must have at least four characters.
			WriteInQuoteSign(stringBuilder, WriteMlfb(cpuMlfb));
			stringBuilder.Append(" ");
			WriteInQuoteSign(stringBuilder, "LATEST");
			stringBuilder.Append(", ");
			stringBuilder.Append(@"""""");
			WriteBegin(stringBuilder);
			if (enableConfigurationControlstring == bool.TrueString)
			{
				WriteEnableConfigurationControl(device, stringBuilder);
			}
			WriteEnd(stringBuilder);
		}

		public static void WriteMasterSubSystem(StringBuilder stringBuilder, bool hasProfinet, bool hasProfibus, string hexIp, string subnetMask,
		                                        string ioAdress, int pnSubSlot, int pbSubSlot, int cpuSlot)
		{
			// Ethernet first, then fieldbus, the same order WriteS7Master uses.
			if (hasProfinet)
			{
				WriteMasterSubsystemProfinet(stringBuilder, hexIp, subnetMask, pnSubSlot, cpuSlot);
			}

			if (hasProfibus)
			{
				WriteMasterSubsystemProfibus(stringBuilder, ioAdress, cpuSlot, pbSubSlot);
			}
		}

		/// <summary>
		/// Writes the controller's fieldbus interface with an empty type string and the name
		/// "DP-Master", then declares master subsystem 1 on "PROFIBUS(1)", the subnet name
		/// WriteProfibusBus declares, so both strings have to stay identical.
		/// </summary>
		private static void WriteMasterSubsystemProfibus(StringBuilder stringBuilder, string ioAdress, int cpuSlot, int subSlot)
		{
			WriteLineBreak(stringBuilder);
			stringBuilder.Append(Environment.NewLine + "RACK 0, SLOT " + cpuSlot + ", SUBSLOT " + subSlot + ", ");
			WriteInQuoteSign(stringBuilder, @"");
			stringBuilder.Append(", ");
			WriteInQuoteSign(stringBuilder, @"DP-Master");
			WriteAutoCreated(stringBuilder);
			stringBuilder.Append(Environment.NewLine + "MASTER DPSUBSYSTEM 1, ");
			WriteInQuoteSign(stringBuilder, "PROFIBUS(1)");
			stringBuilder.Append(", ");
			stringBuilder.Append(@"DPADDRESS " + ioAdress);
			WriteBegin(stringBuilder);
			WriteEnd(stringBuilder);
		}

		/// <summary>
		/// Delegates unchanged; the fieldbus interface entry is the same for both master kinds.
		/// </summary>
		private static void WriteMasterSubsystemProfibusEt200(StringBuilder stringBuilder, string ioAdress, int cpuSlot, int pbSubSlot)
		{
			WriteMasterSubsystemProfibus(stringBuilder, ioAdress, cpuSlot, pbSubSlot);
		}

		/// <summary>
		/// Declares the controller side of IO subsystem 100 on "Ethernet(1)", the subnet
		/// WriteProfinetBus creates, with the controller's IP address and subnet mask inside its
		/// block.
		/// </summary>
		private static void WriteMasterSubsystemProfinet(StringBuilder stringBuilder, string hexIp, string subnetMask, int subSlot, int cpuSlot)
		{
			WriteLineBreak(stringBuilder);
			stringBuilder.Append(Environment.NewLine + "RACK 0, SLOT " + cpuSlot + ", SUBSLOT " + subSlot + ", ");
			WriteInQuoteSign(
			                 stringBuilder,
			                 @"_S7H_HSP_IO_CONTROLLER_315_2EH14_FW32_CT");
			stringBuilder.Append(", ");
			WriteInQuoteSign(stringBuilder, @"PN-IO");
			WriteAutoCreated(stringBuilder);
			stringBuilder.Append(Environment.NewLine + "CONTROLLER IOSUBSYSTEM 100, ");
			WriteInQuoteSign(stringBuilder, @"Ethernet(1)");
			stringBuilder.Append(", ");
			stringBuilder.Append("IOADDRESS 0");
			WriteBegin(stringBuilder);
			stringBuilder.Append(Environment.NewLine + "IPADDRESS ");
			WriteInQuoteSign(stringBuilder, hexIp);
			stringBuilder.Append(Environment.NewLine + "SUBNETMASK ");
			WriteInQuoteSign(stringBuilder, subnetMask);
			WriteEnd(stringBuilder);
		}

		/// <summary>
		/// Differs from WriteMasterSubsystemProfinet only in its empty type string and in writing
		/// no SUBNETMASK line.
		/// </summary>
		private static void WriteMasterSubsystemProfinetEt200(StringBuilder stringBuilder, string hexIp, int cpuSlot, int pnSubSlot)
		{
			WriteLineBreak(stringBuilder);
			stringBuilder.Append(Environment.NewLine + "RACK 0, SLOT " + cpuSlot + ", SUBSLOT " + pnSubSlot + ", ");
			WriteInQuoteSign(
			                 stringBuilder,
			                 @"");
			stringBuilder.Append(", ");
			WriteInQuoteSign(stringBuilder, @"PN-IO");
			WriteAutoCreated(stringBuilder);
			stringBuilder.Append(Environment.NewLine + "CONTROLLER IOSUBSYSTEM 100, ");
			WriteInQuoteSign(stringBuilder, @"Ethernet(1)");
			stringBuilder.Append(", ");
			stringBuilder.Append("IOADDRESS 0");
			WriteBegin(stringBuilder);
			stringBuilder.Append(Environment.NewLine + "IPADDRESS ");
			WriteInQuoteSign(stringBuilder, hexIp);
			WriteEnd(stringBuilder);
		}

		/// <summary>
		/// Inserts a white space at the fourth position of this mlfb.
		/// Example: pMlfb = "6ES7515-2FM23-0AB0" --> "6ES7 515-2FM23-0AB0"
		/// </summary>
		public static string WriteMlfb(string mlfb)
		{
			// Throws ArgumentOutOfRangeException when mlfb is shorter than four characters, and a
			// null mlfb throws as well.
			return mlfb.Insert(4, @" ");
		}

		/// <summary>
		/// The rack number comes from the caller's counter, and the quoted name is the device type
		/// id rather than the device name.
		/// </summary>
		public static void WriteNewRack(StringBuilder stringBuilder, string rackMlfb, Device device, int rackCounter)
		{
			WriteLineBreak(stringBuilder);
			stringBuilder.Append(Environment.NewLine + "RACK " + rackCounter + ", ");
			WriteInQuoteSign(stringBuilder, FormatMlfb(rackMlfb));
			stringBuilder.Append(", ");
			WriteInQuoteSign(stringBuilder, device.DeviceTypeId);
			WriteBegin(stringBuilder);
			WriteEnd(stringBuilder);
		}

		private static void WriteProfibusBus(StringBuilder stringBuilder)
		{
			WriteLineBreak(stringBuilder);
			stringBuilder.Append("SUBNET PROFIBUS, ");
			WriteInQuoteSign(stringBuilder, "PROFIBUS(1)");
			WriteBegin(stringBuilder);
			WriteEnd(stringBuilder);
		}

		private static void WriteProfinetBus(StringBuilder stringBuilder)
		{
			WriteLineBreak(stringBuilder);
			stringBuilder.Append(@"SUBNET INDUSTRIAL_ETHERNET , ");
			WriteInQuoteSign(stringBuilder, @"Ethernet(1)");
			WriteBegin(stringBuilder);
			WriteEnd(stringBuilder);
		}

		public static void WriteS7Master(StringBuilder stringBuilder, Device device, bool hasProfinet, bool hasProfibus, IPAddress hexIp,
		                                 IPAddress subnetMask, string rackMlfb, int i, string ioAdress,
		                                 Module cpu, ISolutionGraph graph, int pbSubSlot, int pnSubSlot, int cpuSlot)
		{
			// The device family is fetched from the product service for the device type id; the
			// same DeviceType is built again for WriteMasterRack below.
			WriteMaster(stringBuilder, new DeviceType(device.DeviceTypeId, ProductService.GetDeviceFamily(device.DeviceTypeId)), device);

			stringBuilder.Append(Environment.NewLine);

			WriteBus(stringBuilder, hasProfinet, hasProfibus);

			// The CPU slot name comes from where the solution graph places the cpu module, while
			// cpuSlot below only positions the interface subslots.
			WriteMasterRack(stringBuilder, device, cpu.Mlfb, ArticleHelper.GetSlot(graph, cpu).Name, rackMlfb,
			                new DeviceType(device.DeviceTypeId, ProductService.GetDeviceFamily(device.DeviceTypeId)), ProductService);

			WriteLineBreak(stringBuilder);

			if (hasProfinet)
			{
				// Both addresses are turned into text and upper-cased before being quoted into the
				// IPADDRESS and SUBNETMASK lines.
				WriteMasterSubsystemProfinet(stringBuilder, hexIp.ToString("{0:x2}").ToUpper(),
				                             subnetMask.ToString("{0:x2}").ToUpper(), pnSubSlot, cpuSlot);
			}

			if (hasProfibus)
			{
				WriteMasterSubsystemProfibus(stringBuilder, ioAdress, cpuSlot, pbSubSlot);
			}
			WriteLineBreak(stringBuilder);
		}

		public static void WriteSlave(StringBuilder stringBuilder, Device slave, Article interfaceModule,
		                              string iMName,
		                              int pnSubSystemCount, int dpSubSystemCount, int ioAdress, int pbSubSlot, bool hasProfinet,
		                              bool hasProfibus, string hexIp, int subSlot, IProductService productService)
		{
			// The configuration control flag is read once and handed to both subsystem writers;
			// fieldbus is written before Ethernet, each with its own subsystem counter.
			string enableConfigurationControlstring = slave.Properties.GetKeyValue("ConfigurationControl") as string;

			WriteLineBreak(stringBuilder);

			if (hasProfibus)
			{
				WriteSlaveProfibusSubsystem(stringBuilder, dpSubSystemCount, slave, interfaceModule, ioAdress, enableConfigurationControlstring, pbSubSlot,
				                            productService);
			}
			if (hasProfinet)
			{
				WriteSlaveProfinetSubsystem(stringBuilder, pnSubSystemCount, slave, interfaceModule, ioAdress, enableConfigurationControlstring, hexIp, subSlot,
				                            productService);
			}
		}

		public static void WriteSlaveProfibusSubsystem(StringBuilder stringBuilder, int subSystemCount, Device slave,
		                                               Article interfaceModule, int ioAdress,
		                                               string enableConfigurationControlstring, int pbSubSlot, IProductService productService)
		{
			// The first block names the master system, e.g. subSystemCount 1 gives "PROFIBUS(1):
			// DP-Mastersystem (1)"; the second places the slave at its DP address.
			stringBuilder.Append(Environment.NewLine + "DPSUBSYSTEM " + subSystemCount + ", ");
			WriteInQuoteSign(stringBuilder, "PROFIBUS(1): DP-Mastersystem (" + subSystemCount + ")");
			WriteBegin(stringBuilder);
			WriteEnd(stringBuilder);

			WriteLineBreak(stringBuilder);

			stringBuilder.Append(Environment.NewLine + "DPSUBSYSTEM " + subSystemCount + ", ");
			stringBuilder.Append(@"DPADDRESS " + ioAdress + ", ");

			bool isHwConfigMlfb;
			// The helper reports through isHwConfigMlfb whether it swapped in a replacement
			// number, and that flag is passed on so the interface module writer does not resolve
			// the number again.
			string et200Mlfb = HwConfigExportHelper.GetHwConfigMlfb(interfaceModule.Mlfb, productService, out isHwConfigMlfb);

			WriteEt200ArticleInterfaceModule(stringBuilder, et200Mlfb, slave, isHwConfigMlfb);

			WriteBegin(stringBuilder);
			WriteEnd(stringBuilder);
			WriteLineBreak(stringBuilder);
		}

		public static void WriteSlaveProfinetSubsystem(StringBuilder stringBuilder, int subSystemCount, Device slave,
		                                               Article interfaceModule, int ioAdress,
		                                               string enableConfigurationControl, string hexIp, int subSlot, IProductService productService)
		{
			// Writes four entries under the same subsystem number: the IO system declaration, the
			// station with its resolved number, the head module at slot 0 with its IP address, and
			// the Ethernet interface at the given subslot of slot 0.
			stringBuilder.Append(Environment.NewLine + "IOSUBSYSTEM " + subSystemCount + ", ");
			WriteInQuoteSign(stringBuilder, "Ethernet(1): PROFINET-IO-System (" + subSystemCount + ")");
			WriteBegin(stringBuilder);
			WriteEnd(stringBuilder);

			WriteLineBreak(stringBuilder);

			stringBuilder.Append(Environment.NewLine + "IOSUBSYSTEM " + subSystemCount + ", ");
			stringBuilder.Append(@"IOADDRESS " + ioAdress + ", ");

			bool isHwConfigMlfb;
			string et200Mlfb = HwConfigExportHelper.GetHwConfigMlfb(interfaceModule.Mlfb, productService, out isHwConfigMlfb);

			WriteEt200ArticleInterfaceModule(stringBuilder, et200Mlfb, slave, isHwConfigMlfb);

			WriteBegin(stringBuilder);
			WriteEnd(stringBuilder);
			WriteLineBreak(stringBuilder);

			stringBuilder.Append(Environment.NewLine + "IOSUBSYSTEM " + subSystemCount + ", ");
			stringBuilder.Append(@"IOADDRESS " + ioAdress + ", ");
			stringBuilder.Append("SLOT 0, ");

			// Here the raw interface module number is passed with isHwConfigMlfb left false, so
			// this entry is resolved through GetMlfbToWrite even when the station entry above used
			// a replacement.
			WriteEt200ArticleInterfaceModule(stringBuilder, interfaceModule.Mlfb, slave);

			WriteAutoCreated(stringBuilder);
			WriteBegin(stringBuilder);
			stringBuilder.Append(Environment.NewLine + "IPADDRESS ");
			WriteInQuoteSign(stringBuilder, hexIp);

			// Configuration control is written only into the head module's block, after its IP
			// address.
			if (enableConfigurationControl == bool.TrueString)
			{
				WriteEnableConfigurationControl(slave, stringBuilder);
			}

			WriteEnd(stringBuilder);
			WriteLineBreak(stringBuilder);

			stringBuilder.Append(Environment.NewLine + "IOSUBSYSTEM " + subSystemCount + ", ");
			stringBuilder.Append(@"IOADDRESS " + ioAdress + ", ");
			stringBuilder.Append("SLOT 0, ");
			stringBuilder.Append("SUBSLOT " + subSlot + ", ");
			// Fixed interface type string; the name "PN-IO" matches the one the controller
			// interface entries use.
			WriteInQuoteSign(
			                 stringBuilder, "_S7H_IO_NORM_INTERFACE_CT");
			stringBuilder.Append(", ");
			WriteInQuoteSign(stringBuilder, @"PN-IO");
			WriteAutoCreated(stringBuilder);
			WriteBegin(stringBuilder);
			WriteEnd(stringBuilder);
			WriteLineBreak(stringBuilder);
		}

		#endregion Public Methods
	}
	#endregion Public Static Classes
}
