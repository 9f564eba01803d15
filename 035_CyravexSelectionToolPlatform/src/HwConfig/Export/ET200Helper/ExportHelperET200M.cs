/*
 * Writes one ET200M-type device as a slave into the HwConfig text held in the StringBuilder.
 * ExportDevice first finds the device's first plugged interface module and checks the connected
 * network interfaces to decide whether Profinet, Profibus or both apply. It hands the interface
 * address, subslot and bus address to HwConfigWriter.WriteSlave, then writes the remaining rack
 * modules with the Profinet or the Profibus rack writer. The interface module's article number may
 * be swapped for the export, and the finally block puts it back even if a writer throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Net;
using System.Net;
using Cyravex.Collections.Generic;


namespace Cyravex.SelectionTool.Platform.HwConfig.Export.ET200Helper
{
    public static class ExportHelperET200M
    {
        public static void ExportDevice(StringBuilder stringBuilder, Device device, HwConfigNetwork hwConfigNetwork,
            IEnumerable<HwConfigNetwork> networks, int ioAdress, ISolutionGraph solutionGraph, IProductService productService)
        {
            Module interfaceModule = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Interfacemodule", solutionGraph,productService).FirstOrDefault();
            // Without an interface module nothing is written for this device, not even the slave
            // header.
            if (null == interfaceModule)
            {
                return;
            }
            // This interface module article is exported under a different article number. The
            // assignment changes the module object itself, not a copy, so the original number is
            // put back once the export is done.
            string originalMlfb = interfaceModule.Mlfb;
            if (interfaceModule.Mlfb == "6ES7153-2AR04-0XA0")
            {
                interfaceModule.Mlfb = "6ES7153-2BA10-0XB0";
            }
            try
            {
            //Determine if Profinet or Profibus will be used
            IEnumerable<NetworkInterface> networkInterfaces = NetworkHelper.GetConnectedNetworkInterfaces(solutionGraph, device);
            bool useProfinet = networkInterfaces.Any(p => p.NetworkType == "Profinet");
            bool useProfibus = networkInterfaces.Any(p => p.NetworkType == "Profibus");

            //Writing Device
            NetworkInterface interfaceProfinet = networkInterfaces.FirstOrDefault(p => p.NetworkType == "Profinet");
            // These defaults keep IPAddress.Parse and Convert.ToInt32 below fed with parseable
            // text when no Profinet interface is connected.
            string slotName = "1";
            string interfaceAddress = "0.0.0.0";
            if (null != interfaceProfinet)
            {
                interfaceAddress = interfaceProfinet.Address;
                // The subslot comes from the product data for the interface's article, the
                // interface and the device type, not from the interface object itself.
                slotName = productService.GetNetworkInterfaceProperties(ArticleHelper.GetArticle(solutionGraph, interfaceProfinet).Mlfb, interfaceProfinet, device.DeviceTypeId).HwConfigSubSlot.ToString();
            }
            IPAddress address = IPAddress.Parse(interfaceAddress);
            // The first Profibus address is used as the bus address, and ioAdress is used when
            // there is none. For example, address "5" gives 5, and with no Profibus interface and
            // ioAdress 3 the result is 3. int.Parse throws if the stored text is not a whole
            // number.
            int intWinCcAddress = int.Parse(networkInterfaces.Where(p => p.NetworkType == "Profibus").Select(p => p.Address).FirstOrDefault() ?? ioAdress.ToString());
            // The same subslot number is passed in two argument positions.
            HwConfigWriter.WriteSlave(stringBuilder, device, interfaceModule, "\"\"", 100, 1, intWinCcAddress, Convert.ToInt32(slotName), useProfinet, useProfibus, address.ToString("{0:x2}").ToUpper(), Convert.ToInt32(slotName), productService);
            List<Module> plugInModules = new List<Module>();
            // The property is compared against bool.ToString(), so only the exact text "True"
            // enables it. In that case the last interface module found is put at the front of the
            // list, ahead of the ordinary modules.
            if (device.Properties.GetKeyValue("RedundantInterfacemodule") as string == true.ToString())
            {
                plugInModules.Add(SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Interfacemodule", solutionGraph, productService).Last());
            }
            // Interface modules and power supplies are excluded here; the remaining modules keep
            // the order DeviceHelper returns.
            plugInModules.AddRange(DeviceHelper.GetModulesPluggedInRacks(solutionGraph, device).Where(mod => !productService.IsMemberOfArticleGroup(mod.Mlfb, "Interfacemodule") && !productService.IsMemberOfArticleGroup(mod.Mlfb, "PowerSupply")));
            foreach (Module module in plugInModules)
            {
                string rackSlot = ArticleHelper.GetSlot(solutionGraph, module).Name;
                // When both bus types are connected, the Profinet writer is the one used.
                if (networkInterfaces.Any(p => p.NetworkType == "Profinet"))
                {
                    HwConfigWriter.WriteEt200ArticleInRackProfinet(stringBuilder, module, ioAdress, rackSlot, device);
                }
                else
                {
                    // The Profibus interface is looked up again for each module. A missing
                    // interface or a non-numeric address leaves the address at 0, because
                    // TryParse's result is ignored.
                    NetworkInterface networkInterfaceProfibus = NetworkHelper.GetConnectedNetworkInterfaces(solutionGraph, device).FirstOrDefault(p => p.NetworkType == "Profibus");
                    int profibusInterfaceAddress = 0;
                    if (networkInterfaceProfibus != null) { int.TryParse(networkInterfaceProfibus.Address, out profibusInterfaceAddress); }
                    HwConfigWriter.WriteEt200ArticleInRackProfibus(stringBuilder, module, ioAdress, profibusInterfaceAddress, rackSlot, device, productService);
                }
            }
            }
            finally
            {
                // This runs on every exit after the swap, so the shared module object ends with
                // the article number it had on entry.
                interfaceModule.Mlfb = originalMlfb;
            }
        }
    }
}
