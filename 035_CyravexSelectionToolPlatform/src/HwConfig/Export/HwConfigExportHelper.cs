/*
 * Appends hardware configuration text for one device to a shared StringBuilder, using racks,
 * plugged modules and connected network interfaces from the solution graph and article data from
 * the product service. Each Write method finds what heads the device, which is an interface module
 * or a network interface. It takes Profinet and Profibus subslots from the interface properties,
 * defaulting to "1", and writes the head entry through HwConfigWriter. The two device methods then
 * walk the rack modules and append one entry each, so the head entry always comes before its
 * modules. GetHwConfigMlfb swaps an article number for a replacement stored as an article
 * property.
 */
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
using Cyravex.Net;

namespace Cyravex.SelectionTool.Platform.HwConfig.Export
{
    public static class HwConfigExportHelper
    {
        /// <summary>
        /// Writes the device as a slave station, then its rack modules. Nothing is appended when no
        /// module of the "Interfacemodule" group is plugged in its racks.
        /// </summary>
        public static void WriteDevice(StringBuilder stringBuilder, Device device, int ioAdress,
            ISolutionGraph solutionGraph, IProductService productService)
        {
            var interfaceModule =
                SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Interfacemodule", solutionGraph, productService).FirstOrDefault();
            if (null == interfaceModule)
                return;
            var networkInterfaces = NetworkHelper.GetConnectedNetworkInterfaces(solutionGraph, device);
            // Only the first connected interface of each network type is used for addressing and
            // subslots.
            var profinet = networkInterfaces.FirstOrDefault(p => p.NetworkType == "Profinet");
            var profibus = networkInterfaces.FirstOrDefault(p => p.NetworkType == "Profibus");

            bool hasProfinet = null != profinet;
            bool hasProfibus = null != profibus;
            IPAddress ip = IPAddress.Parse(null == profinet ? "0.0.0.0" : profinet.Address);
            var subslot = "1";
            var profibusSubslot = "1";
            if (hasProfinet)
            {
                // The subslot comes from the properties of the interface on the article that owns
                // it, looked up for this device type.
                subslot =
                    productService.GetNetworkInterfaceProperties(
                            ArticleHelper.GetArticle(solutionGraph, profinet).Mlfb, profinet, device.DeviceTypeId)
                        .HwConfigSubSlot.ToString();
            }

            // The slave address starts as ioAdress; the round trip through invariant text keeps
            // the value, e.g. 5 becomes "5" and then 5.
            var configSlaveAdress = int.Parse(ioAdress.ToString(CultureInfo.InvariantCulture), NumberStyles.Any,CultureInfo.InvariantCulture);
            if (hasProfibus)
            {
                profibusSubslot =
                 productService.GetNetworkInterfaceProperties(
                        ArticleHelper.GetArticle(solutionGraph, profibus).Mlfb, profibus, device.DeviceTypeId)
                    .HwConfigSubSlot.ToString();
                // With Profibus the slave address becomes the Profibus station address instead,
                // e.g. "3" gives 3; text that is not a number makes int.Parse throw.
                configSlaveAdress = int.Parse(profibus.Address, NumberStyles.Any, CultureInfo.InvariantCulture);
            }

            // The IP text is upper-cased before being written, and both subslot strings are turned
            // back into integers here.
            HwConfigWriter.WriteSlave(stringBuilder, device, interfaceModule, "\"\"", 100, ioAdress,
                Convert.ToInt32(configSlaveAdress), Convert.ToInt32(profibusSubslot), hasProfinet, hasProfibus, ip.ToString("{0:x2}").ToUpper(), Convert.ToInt32(subslot), productService);

            // Interface modules are skipped because the head entry already covers them.
            foreach (var module in DeviceHelper.GetModulesPluggedInRacks(solutionGraph, device))
            {
                if (null == module)
                    continue;
                if (productService.IsMemberOfArticleGroup(module.Mlfb, "Interfacemodule"))
                    continue;
                if (productService.IsMemberOfArticleGroup(module.Mlfb, "PowerSupply"))
                    continue; // Alle Netzteile werden nicht in den Hwconfig geschrieben
                var slot = solutionGraph.GetSlot(module).Name;
                // This gives the same answer on every pass, since it depends only on the
                // interfaces found above. Any Profinet interface sends every module down the
                // Profinet path, even when Profibus is also connected.
                var isProfinet = networkInterfaces.Any(p => p.NetworkType == "Profinet");
                if (isProfinet)
                {
                    HwConfigWriter.WriteEt200ArticleInRackProfinet(stringBuilder, module, ioAdress, slot, device, null, false);
                }
                else
                {
                    // On the Profibus path, station stays 0 when there is no Profibus interface or
                    // its address is not an integer, because TryParse leaves 0 on failure.
                    var profibusInterface = NetworkHelper.GetConnectedNetworkInterfaces(solutionGraph, device).FirstOrDefault(p => p.NetworkType == "Profibus");
                    int station = 0;
                    if (profibusInterface != null)
                        int.TryParse(profibusInterface.Address, out station);
                    HwConfigWriter.WriteEt200ArticleInRackProfibus(stringBuilder, module, ioAdress, station, slot, device, productService, null);
                }
            }
        }

        /// <summary>
        /// Writes the device as an S7-300 style master with its rack. The caller gives the network
        /// flags and the hex IP text; each flag decides whether that subslot is looked up from the
        /// first connected interface of its type.
        /// </summary>
        public static void WriteDeviceAsS7Master(StringBuilder stringBuilder, Device device, int ioAdress,
            bool hasProfinet, bool hasProfibus, ISolutionGraph solutionGraph, IProductService productService, string hexIp, string rackMlfb)
        {
            var interfaceModule =
                SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Interfacemodule", solutionGraph, productService).FirstOrDefault();
            if (null == interfaceModule)
                return;

            var networkInterfaces = NetworkHelper.GetConnectedNetworkInterfaces(solutionGraph, device);
            var profinet = networkInterfaces.FirstOrDefault(p => p.NetworkType == "Profinet");
            var profibus = networkInterfaces.FirstOrDefault(p => p.NetworkType == "Profibus");

            var subslot = "1";
            var profibusSubslot = "1";

            if (hasProfinet)
                subslot = productService.GetNetworkInterfaceProperties(
                            ArticleHelper.GetArticle(solutionGraph, profinet).Mlfb, profinet, device.DeviceTypeId)
                        .HwConfigSubSlot.ToString();
            if (hasProfibus)
                profibusSubslot = productService.GetNetworkInterfaceProperties(
                            ArticleHelper.GetArticle(solutionGraph, profibus).Mlfb, profibus, device.DeviceTypeId)
                        .HwConfigSubSlot.ToString();

            // The interface module's slot name must be numeric, since it is converted with
            // Convert.ToInt32 when the master entry is written.
            var slot = solutionGraph.GetSlot(interfaceModule).Name;

            HwConfigWriter.WriteEt200MasterAsS7300WithRack(stringBuilder, device, hasProfinet, hasProfibus, hexIp, 100, ioAdress, interfaceModule,
                Convert.ToInt32(profibusSubslot), Convert.ToInt32(subslot), Convert.ToInt32(slot));

            foreach (var module in DeviceHelper.GetModulesPluggedInRacks(solutionGraph, device))
            {
                if (null == module)
                    continue;
                if (productService.IsMemberOfArticleGroup(module.Mlfb, "Interfacemodule"))
                    continue;
                if (productService.IsMemberOfArticleGroup(module.Mlfb, "PowerSupply"))
                    continue; // Alle Netzteile werden nicht in den Hwconfig geschrieben
                var slotName = solutionGraph.GetSlot(module).Name;
                // In master mode every remaining rack module is written the same way, with no
                // network-specific branch.
                HwConfigWriter.WriteArticleInRack(stringBuilder, module, slotName, device, productService, 0);
            }
        }

        /// <summary>
        /// Returns the "HwConfigMlfb" property value when the article has one, else the given mlfb
        /// unchanged. The out flag tells the caller which case applied, e.g. an article without the
        /// property gives back its own mlfb and false.
        /// </summary>
        public static string GetHwConfigMlfb(string mlfb, IProductService productService, out bool isHwConfigMlfb)
        {
            var value = productService.GetArticlePropertyValue(mlfb, "HwConfigMlfb");
            isHwConfigMlfb = !value.IsNull;
            if (!isHwConfigMlfb)
                return mlfb;
            return value.AsString();
        }

        /// <summary>
        /// Writes the S7 master entry and returns the module that carries the first network
        /// interface. With no interfaces, nothing is written and an empty Module("") is returned.
        /// </summary>
        public static Module WriteS7Master(StringBuilder stringBuilder, Device device,
            IEnumerable<NetworkInterface> networkInterfaces, IEnumerable<HwConfigNetwork> networks,
            ISolutionGraph graph, IProductService productService)
        {
            // The first rack of type "Central" gives the rack article number passed to the writer
            // below.
            var centralRack = DeviceHelper.GetRacks(graph, device).FirstOrDefault(r => r.RackType == "Central");
            var profinetInterface = networkInterfaces.Where(p => p.NetworkType == "Profinet");
            string ipAdress = profinetInterface.Select(i => i.Address).FirstOrDefault();
            string subnetmaske = profinetInterface.Select(i => i.SubnetMask).FirstOrDefault();
            IPAddress ip = null;
            IPAddress sub = null;
            // ip and sub stay null unless both the address and the subnet mask of the first
            // Profinet interface are non-empty.
            if (!string.IsNullOrEmpty(ipAdress) && !string.IsNullOrEmpty(subnetmaske))
            {
                ip = IPAddress.Parse(ipAdress);
                sub = IPAddress.Parse(subnetmaske);
            }

            // The first interface of any type picks the module and slot written as the master.
            var networkInterface = networkInterfaces.FirstOrDefault();
            if (networkInterface != null)
            {
                var interfaceProfinet = networkInterfaces.FirstOrDefault(p => p.NetworkType == "Profinet");
                var interfaceProfibus = networkInterfaces.FirstOrDefault(p => p.NetworkType == "Profibus");
                var subslot = "1";
                var profibusSubslot = "1";
                if (null != interfaceProfinet)
                {
                    subslot =
                        productService.GetNetworkInterfaceProperties(ArticleHelper.GetArticle(graph, interfaceProfinet).Mlfb, interfaceProfinet,
                            device.DeviceTypeId).HwConfigSubSlot.ToString();
                }
                if (null != interfaceProfibus)
                {
                    profibusSubslot =
                        productService.GetNetworkInterfaceProperties(ArticleHelper.GetArticle(graph, interfaceProfibus).Mlfb, interfaceProfibus,
                            device.DeviceTypeId).HwConfigSubSlot.ToString();
                }


                var module = ArticleHelper.GetArticle(graph, networkInterface) as Module;
                var slot = graph.GetSlot(module);
                // A module without a slot is written as slot 2; otherwise the slot name must parse
                // as an integer.
                var name = slot == null ? 2 : Convert.ToInt32(slot.Name);
                HwConfigWriter.WriteS7Master(stringBuilder, device,
                    networkInterfaces.Any(p => p.NetworkType == "Profinet"),
                    networkInterfaces.Any(p => p.NetworkType == "Profibus"),
                    ip, sub, centralRack.Mlfb, 100, networkInterfaces.Where(p => p.NetworkType == "Profibus").Select(i => i.Address).FirstOrDefault(), module,
                    graph, Convert.ToInt32(profibusSubslot), Convert.ToInt32(subslot), name);
                // Callers receive the master module so they can use it after this entry is
                // written.
                return module;
            }
            return new Module("");
        }
    }
}
