/*
 * Builds the hardware-configuration text for one device with an ET 200SP-style rack and appends it
 * to a shared StringBuilder. ExportDevice finds the device's interface module and its PROFINET or
 * PROFIBUS interface, then writes the station header through WriteSlaveProfibus or
 * WriteSlaveProfinet. After that it writes one record per plugged module, a server module record
 * for a free or added slot, and finally records for the modules whose device type is ET200_AL. The
 * writers only append, so the order of calls in ExportDevice is the order of records in the
 * output. A legacy-integration flag is worked out once and passed to every writer as isHsp.
 */
namespace Cyravex.SelectionTool.Platform.HwConfig.Export.ET200Helper
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Net;
    using System.Text;
    using Cyravex.Business.SelectionTool.Helper;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Business.SelectionTool.Model.Network;
    using Cyravex.Business.SelectionTool.Services;
    using Cyravex.Collections.Generic;
    using Cyravex.Net;

    /// <summary>
    /// Exporthelper für die ET200
    /// </summary>
    public static class ExportHelperEt200Sp
    {
        /// <summary>
        /// DE
        /// </summary>
        public const string ProfibusHighFeature = "6ES7155-6BU00-0CN0";

        /// <summary>
        /// Exportiert das Device in hwconfig.
        /// </summary>
        /// <param name="stringBuilder">The string builder.</param>
        /// <param name="device">The device.</param>
        /// <param name="hwConfigNetwork">The hw configuration network.</param>
        /// <param name="networks">All networks.</param>
        /// <param name="ioAdress">The io adress.</param>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <param name="productService">The product service.</param>
        /// <param name="hwConfigIntegrationEngineeringSystemResult">The hw configuration integration engineering system result.</param>
        public static void ExportDevice(
            StringBuilder stringBuilder,
            Device device,
            HwConfigNetwork hwConfigNetwork,
            IEnumerable<HwConfigNetwork> networks,
            int ioAdress,
            ISolutionGraph solutionGraph,
            IProductService productService,
            string hwConfigIntegrationEngineeringSystemResult)
        {
            // Takes the first plugged module in the "Interfacemodule" article group. Without one
            // the method returns before appending anything, so the builder is left unchanged.
            Module accordingModule = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Interfacemodule", solutionGraph, productService).FirstOrDefault();
            if (null == accordingModule)
            {
                return;
            }

            // Legacy integration is on if either the passed result string or the device's own
            // IntegrationToEngineeringSystem property asks for it. The flag changes which
            // identifiers the writers resolve and whether a GSD file name is written.
            bool useLegacyIntegration = hwConfigIntegrationEngineeringSystemResult == "IntegrationToEngineeringSystem.IntegrationOverStep7V5xNativeOrHsp" || device.Properties.GetKeyValue("IntegrationToEngineeringSystem") as string == "IntegrationOverStep7V5xNativeOrHsp";
            IEnumerable<NetworkInterface> deviceNetworkInterfaces = NetworkHelper.GetConnectedNetworkInterfaces(solutionGraph, device);

            var profinetNetworkInterface = deviceNetworkInterfaces.FirstOrDefault(p => p.NetworkType == "Profinet");
            string subnetAdress = null == profinetNetworkInterface ? "0.0.0.0" : profinetNetworkInterface.Address;

            // A PROFINET interface can still have a null Address. Mapping it to "0" keeps
            // IPAddress.Parse from receiving null, which would throw ArgumentNullException.
            if (subnetAdress == null)
            {
                subnetAdress = "0";
            }

            // IPAddress.Parse throws FormatException on an address it cannot read, which aborts
            // the whole export part-way through.
            IPAddress networkAddress = IPAddress.Parse(subnetAdress);

            var profibusNetworkInterface = deviceNetworkInterfaces.FirstOrDefault(p => p.NetworkType == "Profibus");

            // The PROFIBUS address stays a string here and is converted with Convert.ToInt32 at
            // each use. "0" is the default when there is no PROFIBUS interface, and a non-numeric
            // address throws there.
            string dpAdress = null == profibusNetworkInterface ? "0" : profibusNetworkInterface.Address;

            // The subslot defaults to 1 when the device has neither interface.
            string subSlot = "1";

            if (profinetNetworkInterface != null)
            {
                // For PROFINET the subslot is the product's HwConfigSubSlot plus one. For example,
                // a stored value of 1 becomes "2".
                subSlot = ((productService
                                        .GetNetworkInterfaceProperties(ArticleHelper.GetArticle(solutionGraph, profinetNetworkInterface).Mlfb, profinetNetworkInterface, device.DeviceTypeId)
                                        .HwConfigSubSlot)
                           + 1)
                    .ToString();
            }

            if (profibusNetworkInterface != null)
            {
                // This runs after the PROFINET branch. When both interfaces exist, the PROFIBUS
                // value is used as stored, without the +1, and replaces the PROFINET one.
                subSlot = productService.GetNetworkInterfaceProperties(ArticleHelper.GetArticle(solutionGraph, profibusNetworkInterface).Mlfb, profibusNetworkInterface, device.DeviceTypeId).HwConfigSubSlot.ToString();
            }

            // Only one header is written. PROFIBUS is chosen first and uses subsystem 1; PROFINET
            // is used only when there is no PROFIBUS interface and uses subsystem 100.
            if (profibusNetworkInterface != null)
            {
                WriteSlaveProfibus(stringBuilder, device, accordingModule, 1, Convert.ToInt32(dpAdress), Convert.ToInt32(subSlot), productService, useLegacyIntegration);
            }
            else if (profinetNetworkInterface != null)
            {
                // The formatted address is upper-cased and passed as the IP text written after
                // IPADDRESS in the header.
                WriteSlaveProfinet(stringBuilder, device, accordingModule, 100, ioAdress, networkAddress.ToString("{0:x2}").ToUpper(), Convert.ToInt32(subSlot), useLegacyIntegration);
            }

            // First pass: modules none of whose device types is named ET200_AL. The remaining
            // modules are written later with the GSD-aware PROFINET writer.
            foreach (Module mod in DeviceHelper.GetModulesPluggedInRacks(solutionGraph, device).Where(mod => productService.GetDeviceTypesForArticle(mod.Mlfb, EditionsFilterMode.AllEditions).All(dt => dt.Name != "ET200_AL")))
            {
                if (null == mod)
                {
                    continue;
                }

                List<string> articleGroupNames = productService.GetArticleGroupNames(mod.Mlfb).ToList();
                // Interface and power-supply modules get no record here. The interface module is
                // already covered by the station header.
                if (articleGroupNames.Contains("Interfacemodule") || articleGroupNames.Contains("PowerSupply"))
                {
                    continue;
                }

                // The slot name is written as it stands after SLOT, so it must already be in the
                // form the output expects.
                string slot = ArticleHelper.GetSlot(solutionGraph, mod).Name;

                // Unlike the header, module records are written for both interfaces when both are
                // present, so each module can produce two records.
                if (profinetNetworkInterface != null)
                {
                    HwConfigWriter.WriteEt200ArticleInRackProfinet(stringBuilder, mod, ioAdress, slot, device, null, useLegacyIntegration);
                }

                if (profibusNetworkInterface != null)
                {
                    WriteEt200SpArticleInRackProfibus(stringBuilder, mod, Convert.ToInt32(dpAdress), slot, device, productService, useLegacyIntegration);
                }
            }

            // The server module exists only to produce an output record. It is created from its
            // article number and is not looked up in the solution graph.
            var server = new Module("6ES7193-6PA00-0AA0");

            // The server goes into the empty slot with the lowest SlotPositionInRack in the first
            // rack whose RackType is not "Extension".
            Slot serverSlot =
                RackHelper.GetSlots(solutionGraph,
                        DeviceHelper.GetRacks(solutionGraph, device, false).FirstOrDefault(ra => ra.RackType != "Extension"))
                    .Where(sl => SlotHelper.GetModule(solutionGraph, sl) == null).OrderBy(slotty => slotty.SlotPositionInRack).FirstOrDefault();

            string slotForServerModule = string.Empty;

            if (serverSlot == null)
            {
                // With no empty slot, the server goes after the last slot of the first rack,
                // whatever its type. This works only if that slot's name is an integer: a slot
                // named "7" gives "8".
                Slot lastSlot =
                    RackHelper.GetSlots(solutionGraph,
                            DeviceHelper.GetRacks(solutionGraph, device, false).FirstOrDefault())
                        .OrderBy(slotty => slotty.SlotPositionInRack).LastOrDefault();
                if (lastSlot != null)
                {
                    int number = 0;
                    // A non-numeric last slot name, or a rack with no slots, leaves the slot
                    // empty, and then no server record is written.
                    if (int.TryParse(lastSlot.Name, out number))
                    {
                        slotForServerModule = (number + 1).ToString(CultureInfo.InvariantCulture);
                    }
                }
            }
            else
            {
                slotForServerModule = serverSlot.Name;
            }

            if (!string.IsNullOrEmpty(slotForServerModule))
            {
                WriteServermodul(stringBuilder, accordingModule, server, ioAdress, Convert.ToInt32(dpAdress), slotForServerModule, device, productService, profinetNetworkInterface, profibusNetworkInterface, useLegacyIntegration);
            }

            // Second pass: a module is added once for every device type whose ProductType is
            // ET200_AL. A module with several matching types is therefore listed, and written,
            // more than once.
            IEnumerable<Module> allModules = DeviceHelper.GetModulesPluggedInRacks(solutionGraph, device);
            List<Module> et200SPModules = new List<Module>();
            foreach (var module in allModules)
            {
                foreach (var deviceType in productService.GetDeviceTypesForArticle(module.Mlfb, EditionsFilterMode.AllEditions).ToList())
                {
                    if (deviceType.ProductType == "ET200_AL")
                    {
                        et200SPModules.Add(module);
                    }
                }
            }

            // These modules use the local PROFINET writer, which puts the device's GSD file name
            // in front of the identifier. The first pass used HwConfigWriter's writer instead.
            foreach (Module mod in et200SPModules)
            {
                if (null == mod)
                {
                    continue;
                }

                List<string> articleGroupNames = productService.GetArticleGroupNames(mod.Mlfb).ToList();
                if (articleGroupNames.Contains("Interfacemodule") || articleGroupNames.Contains("PowerSupply"))
                {
                    continue;
                }

                string slot = ArticleHelper.GetSlot(solutionGraph, mod).Name;

                if (profinetNetworkInterface != null)
                {
                    WriteEt200SpArticleInRackProfinet(stringBuilder, mod, ioAdress, slot, device, productService, null, useLegacyIntegration);
                }

                if (profibusNetworkInterface != null)
                {
                    WriteEt200SpArticleInRackProfibus(stringBuilder, mod, Convert.ToInt32(dpAdress), slot, device, productService, useLegacyIntegration);
                }
            }
        }

        /// <summary>
        /// Appends one PROFIBUS module record: DPSUBSYSTEM 1, the DP address, the slot, the quoted
        /// identifier, an empty quoted string, then an empty begin/end block.
        /// </summary>
        private static void WriteEt200SpArticleInRackProfibus(
            StringBuilder stringBuilder,
            Module module,
            int dpAdress,
            string slot,
            Device device,
            IProductService productService,
            bool isHsp)
        {
            stringBuilder.Append(Environment.NewLine + "DPSUBSYSTEM 1, ");
            stringBuilder.Append("DPADDRESS " + dpAdress + ", ");
            stringBuilder.Append("SLOT " + slot + ", ");

            // The identifier is looked up in order: the ET 200SP PROFIBUS GSD id, then the generic
            // PROFIBUS GSD id, then the resolved article number. A null or empty value moves on to
            // the next source.
            string gsd = productService.GetArticlePropertyValue(module.Mlfb, "GsdIdEt200SpProfiBus").AsString(null, false);
            if (string.IsNullOrEmpty(gsd))
            {
                gsd = productService.GetArticlePropertyValue(module.Mlfb, "GsdIdProfibus").AsString(null, false);
            }

            if (string.IsNullOrEmpty(gsd))
            {
                gsd = HwConfigWriter.GetMlfbToWrite(module.Mlfb, device.DeviceTypeId, true, isHsp, false);
            }

            HwConfigWriter.WriteInQuoteSign(stringBuilder, gsd);
            stringBuilder.Append(", ");

            // 9_spaces
            stringBuilder.Append("\"\"");
            HwConfigWriter.WriteBegin(stringBuilder);
            HwConfigWriter.WriteEnd(stringBuilder);
            HwConfigWriter.WriteLineBreak(stringBuilder);
        }

        /// <summary>
        /// Writes et200 sp article profinet.
        /// </summary>
        /// <param name="stringBuilder">The string builder.</param>
        /// <param name="module">The product.</param>
        /// <param name="ioAdress">The io adress.</param>
        /// <param name="slot">The slot.</param>
        /// <param name="parameter">The parameter.</param>
        public static void WriteEt200SpArticleInRackProfinet(
            StringBuilder stringBuilder,
            Module module,
            int ioAdress,
            string slot,
            Device device,
            IProductService productService,
            string parameter = null,
            bool isHsp = false)
        {
            // Mirrors the PROFIBUS writer but with IOSUBSYSTEM 100 and the IO address. It also
            // puts the device's GSD file name in front of the identifier.
            stringBuilder.Append(Environment.NewLine + "IOSUBSYSTEM 100, ");
            stringBuilder.Append("IOADDRESS " + ioAdress + ", ");
            stringBuilder.Append("SLOT " + slot + ", ");
            // The fallback order is the ET 200SP GSD id, then the current GSD id, then the
            // resolved article number.
            var gsd = productService.GetArticlePropertyValue(module.Mlfb, "GsdIdEt200Sp").AsString(null, false);
            if (string.IsNullOrEmpty(gsd))
            {
                gsd = productService.GetArticlePropertyValue(module.Mlfb, "GsdIdCurrent").AsString(null, false);
            }

            if (string.IsNullOrEmpty(gsd))
            {
                gsd = HwConfigWriter.GetMlfbToWrite(module.Mlfb, device.DeviceTypeId, true, isHsp, false);
            }

            string gsdFile = productService.GetGsdFile(device.DeviceTypeId, false).Trim();
            if (!string.IsNullOrEmpty(gsdFile))
            {
                // Wraps the identifier in angle brackets after the file name. For example, file
                // "F" and id "X" give "F<X>". An empty file name leaves the id unwrapped.
                gsd = gsdFile + "<" + gsd.Trim() + ">";
            }

            // The optional parameter text is appended as it is, directly before the quoted
            // identifier, with no separator added.
            if (parameter != null)
            {
                stringBuilder.Append(parameter);
            }

            HwConfigWriter.WriteInQuoteSign(stringBuilder, gsd);
            stringBuilder.Append(", ");

            // 9_spaces
            stringBuilder.Append("\"\"");
            HwConfigWriter.WriteBegin(stringBuilder);
            HwConfigWriter.WriteEnd(stringBuilder);
            HwConfigWriter.WriteLineBreak(stringBuilder);
        }

        /// <summary>
        /// Writes the server module record. The prefix prefers PROFINET, but the identifier prefers
        /// PROFIBUS, resolved with the last flag set to true. With neither interface, the record
        /// has no prefix and an empty quoted identifier.
        /// </summary>
        private static void WriteServermodul(StringBuilder stringBuilder, Module interfaceModule, Module serverModule, int ioAdress, int dpAdress, string slot, Device device, IProductService productService, NetworkInterface profinetNetworkport, NetworkInterface profibusNetworkInterface, bool isHsp = false)
        {
            if (profinetNetworkport != null)
            {
                stringBuilder.Append(Environment.NewLine + "IOSUBSYSTEM 100, ");
                stringBuilder.Append("IOADDRESS " + ioAdress + ", ");
                stringBuilder.Append("SLOT " + slot + ", ");
            }
            else if (profibusNetworkInterface != null)
            {
                stringBuilder.Append(Environment.NewLine + "DPSUBSYSTEM 1, ");
                stringBuilder.Append("DPADDRESS " + dpAdress + ", ");
                stringBuilder.Append("SLOT " + slot + ", ");
            }

            string gsd = string.Empty;
            if (profibusNetworkInterface != null)
            {
                gsd = HwConfigWriter.GetMlfbToWrite(serverModule.Mlfb, device.DeviceTypeId, true, isHsp, true);
            }
            else if (profinetNetworkport != null)
            {
                gsd = HwConfigWriter.GetMlfbToWrite(serverModule.Mlfb, device.DeviceTypeId, false, isHsp, false);
            }

            HwConfigWriter.WriteInQuoteSign(stringBuilder, gsd);
            stringBuilder.Append(", ");

            // 9_spaces
            stringBuilder.Append("\"\"");
            HwConfigWriter.WriteBegin(stringBuilder);
            HwConfigWriter.WriteEnd(stringBuilder);
            HwConfigWriter.WriteLineBreak(stringBuilder);
        }

        /// <summary>
        /// Writes the PROFIBUS station header as two records: the DP master system line, then the
        /// slave line with the DP address, an optional GSD file name, the interface identifier and
        /// an optional configuration-control block.
        /// </summary>
        private static void WriteSlaveProfibus(StringBuilder stringBuilder, Device device, Module interfaceModule, int subSystemCount, int dpAdress, int ioAdress, IProductService productService, bool isHsp)
        {
            // Configuration control is switched on only when the property's text exactly equals
            // bool.TrueString, "True". Any other casing, or a non-string value, leaves it off.
            var configControl = device.Properties.GetKeyValue("ConfigurationControl") as string;
            stringBuilder.Append(Environment.NewLine + "DPSUBSYSTEM " + subSystemCount + ", ");
            HwConfigWriter.WriteInQuoteSign(stringBuilder, "PROFIBUS(1): DP-Mastersystem (" + subSystemCount + ")");
            HwConfigWriter.WriteBegin(stringBuilder);
            HwConfigWriter.WriteEnd(stringBuilder);
            HwConfigWriter.WriteLineBreak(stringBuilder);

            // 1_file_2_Zeile
            stringBuilder.Append(Environment.NewLine + "DPSUBSYSTEM " + subSystemCount + ", ");

            // 1_file_3_zeile
            stringBuilder.Append("DPADDRESS " + dpAdress + ", ");

            string mlfb = interfaceModule.Mlfb;

            // Under legacy integration, this one interface article is written as the
            // ProfibusHighFeature article instead. The original number is still used if no
            // HwConfig number is found below.
            if (isHsp && interfaceModule.Mlfb == "6ES7155-6BA00-0CN0")
            {
                mlfb = ProfibusHighFeature;
            }

            // 1_file_4_Zeile
            if (!isHsp)
            {
                // Without legacy integration the quoted GSD file name comes before the interface
                // identifier. With it, the identifier is written alone.
                string gsd = productService.GetGsdFile(device.DeviceTypeId, true).Trim();

                HwConfigWriter.WriteInQuoteSign(stringBuilder, gsd);
                stringBuilder.Append(", ");
            }

            bool isMlfb;
            var hwConfigMlfb = HwConfigExportHelper.GetHwConfigMlfb(mlfb, productService, out isMlfb);

            // The looked-up HwConfig number is used only when GetHwConfigMlfb reports one.
            // Otherwise the identifier is resolved from the original module.
            var interfaceMlfb = !isMlfb
                ? HwConfigWriter.GetMlfbToWrite(interfaceModule.Mlfb, device.DeviceTypeId, true, isHsp, false)
                : hwConfigMlfb;

            HwConfigWriter.WriteInQuoteSign(stringBuilder, interfaceMlfb);

            // 1_file_7_zeile (9_spaces)
            HwConfigWriter.WriteBegin(stringBuilder);
            if (configControl == true.ToString())
            {
                HwConfigWriter.WriteEnableConfigurationControl(device, stringBuilder);
            }

            HwConfigWriter.WriteEnd(stringBuilder);
            HwConfigWriter.WriteLineBreak(stringBuilder);
        }

        /// <summary>
        /// Writes the PROFINET station header as four records, all in the given subsystem and IO
        /// address. They are the IO system line, the station line, the slot 0 line carrying
        /// IPADDRESS, and the slot 0 interface subslot line with its MRP configuration.
        /// </summary>
        private static void WriteSlaveProfinet(StringBuilder stringBuilder, Device device, Module interfaceModule, int subSystemCount, int ioAdress, string hexIp, int subSlot, bool isHsp = false)
        {
            // 1_file_1_zeile
            var configControl = device.Properties.GetKeyValue("ConfigurationControl") as string;
            stringBuilder.Append(Environment.NewLine + "IOSUBSYSTEM " + subSystemCount + ", ");
            HwConfigWriter.WriteInQuoteSign(stringBuilder, "Ethernet(1): PROFINET-IO-System (" + subSystemCount + ")");
            HwConfigWriter.WriteBegin(stringBuilder);
            HwConfigWriter.WriteEnd(stringBuilder);
            HwConfigWriter.WriteLineBreak(stringBuilder);
            stringBuilder.Append(Environment.NewLine + "IOSUBSYSTEM " + subSystemCount + ", ");
            stringBuilder.Append("IOADDRESS " + ioAdress + ", ");

            string mlfb = interfaceModule.Mlfb;
            if (interfaceModule.Mlfb == "6ES7155-6AA00-0BN0")
            {
                // Spezialbehandlung für IM155-6PN BA, die sind nur in der HSP vorhanden und haben keine eigene HWconfig-Datei
                mlfb = "6ES7155-6AU00-0BN0";
            }

            // 1_file_2_zeile (9_spaces)
            HwConfigWriter.WriteEt200ArticleInterfaceModule(stringBuilder, mlfb, device, false, isHsp);
            // The station line carries only an empty begin/end block. The IP address and
            // configuration control go into the slot 0 record below.
            HwConfigWriter.WriteBegin(stringBuilder);
            HwConfigWriter.WriteEnd(stringBuilder);
            HwConfigWriter.WriteLineBreak(stringBuilder);

            // 1_file_3_zeile
            stringBuilder.Append(Environment.NewLine + "IOSUBSYSTEM " + subSystemCount + ", ");
            stringBuilder.Append("IOADDRESS " + ioAdress + ", ");
            stringBuilder.Append("SLOT 0, ");

            // 1_file_4_zeile
            HwConfigWriter.WriteEt200ArticleInterfaceModule(stringBuilder, mlfb, device, false, isHsp);
            // The slot 0 record repeats the interface identifier and is marked as auto-created.
            HwConfigWriter.WriteAutoCreated(stringBuilder);

            // 1_file_5_zeile
            HwConfigWriter.WriteBegin(stringBuilder);
            stringBuilder.Append(Environment.NewLine + "IPADDRESS ");
            HwConfigWriter.WriteInQuoteSign(stringBuilder, hexIp);
            // This is the same exact "True" comparison as on the PROFIBUS path. The block is
            // written inside the slot 0 record, after the IP address.
            if (configControl == true.ToString())
            {
                HwConfigWriter.WriteEnableConfigurationControl(device, stringBuilder);
            }

            // 1_file_7_zeile (9_spaces)
            HwConfigWriter.WriteEnd(stringBuilder);
            HwConfigWriter.WriteLineBreak(stringBuilder);

            stringBuilder.Append(Environment.NewLine + "IOSUBSYSTEM " + subSystemCount + ", ");
            stringBuilder.Append("IOADDRESS " + ioAdress + ", ");
            stringBuilder.Append("SLOT 0, ");
            // The subslot is the value ExportDevice worked out from HwConfigSubSlot plus one, or 1
            // when there was no interface data.
            stringBuilder.Append("SUBSLOT " + subSlot + ", ");

            HwConfigWriter.WriteInQuoteSign(stringBuilder, "_S7H_IO_NORM_INTERFACE_CT");
            stringBuilder.Append(", ");
            HwConfigWriter.WriteInQuoteSign(stringBuilder, "PN-IO");
            HwConfigWriter.WriteAutoCreated(stringBuilder);

            // 9_spaces. Die Zeichenfolge \t wird dafür benutzt einen Tabulator zu schreiben um die Leertasten-Anzahl für eine Einrückung zu verschlucken
            HwConfigWriter.WriteBegin(stringBuilder);
            // The interface subslot record always gets the same fixed MRP domain entry, whatever
            // the device's settings.
            stringBuilder.Append(Environment.NewLine + "MRP_CONFIGURATION ");
            HwConfigWriter.WriteInQuoteSign(stringBuilder, "mrpdomain-1" + "\t0");
            HwConfigWriter.WriteEnd(stringBuilder);
            HwConfigWriter.WriteLineBreak(stringBuilder);
        }
    }
}
