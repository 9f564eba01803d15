/*
 * Writes one S7-400-type device into the HwConfig text, in the same three ways as the S7-300
 * export. A master of the given network gets WriteS7Master, limited to its interfaces on the
 * passed networks, followed by its racks without that CPU. Other devices go through WriteDevice.
 * With neither a network nor a network list given, a standalone master with its master rack and
 * all racks is appended after that WriteDevice output. Unlike the S7-300 path, the master rack
 * loop drops a module that repeats the one just written. The standalone path also returns early
 * when the device has no racks.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.SelectionTool.Platform.HwConfig.Export.S7Helper
{
    public static class ExportHelperS7400
    {
        public static void ExportDevice(StringBuilder stringBuilder, Device device, HwConfigNetwork hwConfigNetwork,
            IEnumerable<HwConfigNetwork> networks, int ioAdress, ISolutionGraph solutionGraph, IProductService productService)
        {
            // This stays null without a network list. Otherwise it holds only the interfaces whose
            // network is found and is one of the passed networks.
            IList<NetworkInterface> allInterfacesForNetworks = null;
            if (networks != null)
            {
                List<Cyravex.Business.SelectionTool.Model.Network.Network> hwConfigNetworks = networks.Select(net => net.Network).ToList();
                allInterfacesForNetworks = NetworkHelper.GetNetworkInterfaces(solutionGraph, device).Select(networkInterface => new { networkInterface, findingNetwork = NetworkHelper.GetNetwork(solutionGraph, networkInterface) }).Where(a => (null != a.findingNetwork && (hwConfigNetworks.Contains(a.findingNetwork)))).Select(a => a.networkInterface).ToList();
            }
            // Only a master of this network takes this path, and it needs WriteS7Master to return
            // a module, whose Id is used to skip the CPU.
            if (hwConfigNetwork != null && hwConfigNetwork.Masters.Contains(device))
            {
                Module networkCpu = HwConfigExportHelper.WriteS7Master(stringBuilder, device, allInterfacesForNetworks, networks, solutionGraph,productService);
                // Rack 0 is written with the master. Each later rack gets a WriteNewRack header,
                // and its index is passed for every module in it.
                int rackCounter = 0;
                foreach (Rack rack in DeviceHelper.GetRacks(solutionGraph, device))
                {
                    // lastModule is reset for each rack and only compares a module with the one
                    // written just before it. For example, Ids A, A, B write A and B, while A, B,
                    // A write all three.
                    Module lastModule = new Module("");
                    if (rackCounter > 0)
                    {
                        HwConfigWriter.WriteNewRack(stringBuilder, rack.Mlfb, device, rackCounter);
                    }
                    foreach (Module module in RackHelper.GetPluggedModules(solutionGraph, rack).Where(m => m.Id != networkCpu.Id))
                    {
                        if (null == module || lastModule.Id == module.Id)
                        {
                            continue;
                        }
                        // The slot name is taken from the graph and written as given.
                        string rackSlot = ArticleHelper.GetSlot(solutionGraph, module).Name;
                        HwConfigWriter.WriteArticleInRack(stringBuilder, module, rackSlot, device, productService,rackCounter);
                        // Only modules that were actually written become the comparison point for
                        // the next one.
                        lastModule = module;
                    }
                    rackCounter++;
                }
            }
            else
            {
                HwConfigExportHelper.WriteDevice(stringBuilder, device, ioAdress, solutionGraph,productService);
            }
            // This block is reached only when both arguments are null, after the else branch has
            // already called WriteDevice.
            if (hwConfigNetwork == null && networks == null)
            {
                IEnumerable<Rack> racks = DeviceHelper.GetRacks(solutionGraph, device);
                // The early return matters because the CPU lookup and racks.FirstOrDefault().Mlfb
                // below both need a first rack.
                if (racks == null || !racks.Any())
                {
                    return;
                }
                // The CPU is the first module in the "Cpu" article group in the first rack.
                // Without one, only the WriteDevice output remains.
                Module cpu = RackHelper.GetPluggedModules(solutionGraph, racks.FirstOrDefault()).FirstOrDefault(mod =>  productService.IsMemberOfArticleGroup(mod.Mlfb, "Cpu"));
                if (null == cpu)
                {
                    return;
                }
                // The master header, a newline, the master rack with the CPU and first rack
                // articles, and two line breaks are written before the rack loop.
                HwConfigWriter.WriteMaster(stringBuilder, new DeviceType(device.DeviceTypeId, productService.GetDeviceFamily(device.DeviceTypeId)), device);
                stringBuilder.Append(System.Environment.NewLine);
                HwConfigWriter.WriteMasterRack(stringBuilder, device,
                    cpu.Mlfb,
                    ArticleHelper.GetSlot(solutionGraph, cpu).Name,
                    racks.FirstOrDefault().Mlfb,
                    new DeviceType(device.DeviceTypeId, productService.GetDeviceFamily(device.DeviceTypeId)), productService);
                HwConfigWriter.WriteLineBreak(stringBuilder);
                HwConfigWriter.WriteLineBreak(stringBuilder);
                // Later racks get a WriteNewRack header with their index. Unlike the master loop
                // above, repeated modules are not filtered here.
                int rackCounter = 0;
                foreach (Rack rack in racks)
                {
                    if (rackCounter > 0)
                    {
                        HwConfigWriter.WriteNewRack(stringBuilder, rack.Mlfb, device, rackCounter);
                    }
                    // The CPU is filtered out here, since it is already written in the master
                    // rack.
                    foreach (Module module in RackHelper.GetPluggedModules(solutionGraph, rack))
                    {
                        // Null entries are skipped as well as the CPU, and the comparison is by
                        // Id.
                        if (null == module || module.Id == cpu.Id)
                        {
                            continue;
                        }
                        string rackSlot = ArticleHelper.GetSlot(solutionGraph, module).Name;
                        HwConfigWriter.WriteArticleInRack(stringBuilder, module, rackSlot, device, productService, rackCounter);
                    }
                    rackCounter++;
                }
            }
        }
    }
}
