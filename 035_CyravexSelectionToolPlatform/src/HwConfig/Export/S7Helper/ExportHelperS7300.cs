/*
 * Writes one S7-300-type device into the HwConfig text. If the device is a master of the given
 * network, WriteS7Master writes the CPU part using only the device's interfaces on the passed
 * networks. Every rack and its modules follow, leaving out the CPU that call returned. Otherwise
 * the device goes through HwConfigExportHelper.WriteDevice. When neither a network nor a network
 * list is given, a standalone master is written as well, after that WriteDevice call. It consists
 * of a master header and a master rack around the first CPU in the first rack, followed by all
 * racks.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.SelectionTool.Platform.HwConfig.Export.S7Helper
{
    public static class ExportHelperS7300
    {
        public static void ExportDevice(StringBuilder stringBuilder, Device device, HwConfigNetwork hwConfigNetwork,
            IEnumerable<HwConfigNetwork> networks, int ioAdress, ISolutionGraph solutionGraph, IProductService productService)
        {
            // This stays null when no network list is passed and is then handed on to
            // WriteS7Master as null.
            IList<NetworkInterface> allInterfacesForNetworks = null;
            if (networks != null)
            {
                List<Cyravex.Business.SelectionTool.Model.Network.Network> hwConfigNetworks = networks.Select(net => net.Network).ToList();
                // Interfaces with no network, or whose network is not among the passed ones, are
                // dropped.
                allInterfacesForNetworks = NetworkHelper.GetNetworkInterfaces(solutionGraph, device).Select(networkInterface => new { networkInterface, findingNetwork = NetworkHelper.GetNetwork(solutionGraph, networkInterface) }).Where(a => (null != a.findingNetwork && (hwConfigNetworks.Contains(a.findingNetwork)))).Select(a => a.networkInterface).ToList();
            }
            if (hwConfigNetwork != null && hwConfigNetwork.Masters.Contains(device))
            {
                Module networkCpu = HwConfigExportHelper.WriteS7Master(stringBuilder, device, allInterfacesForNetworks, networks, solutionGraph,productService);
                // Index 0 is the main rack written together with the master. Each later rack first
                // gets a WriteNewRack header with its index, and that index is passed for every
                // module in the rack.
                int rackCounter = 0;
                foreach (Rack rack in DeviceHelper.GetRacks(solutionGraph, device))
                {
                    if (rackCounter > 0)
                    {
                        HwConfigWriter.WriteNewRack(stringBuilder, rack.Mlfb, device, rackCounter);
                    }
                    // The CPU is skipped by Id because WriteS7Master already wrote it.
                    foreach (Module module in RackHelper.GetPluggedModules(solutionGraph, rack).Where(m => m.Id != networkCpu.Id))
                    {
                        if (null == module)
                        {
                            continue;
                        }
                        string rackSlot = ArticleHelper.GetSlot(solutionGraph, module).Name;
                        HwConfigWriter.WriteArticleInRack(stringBuilder, module, rackSlot, device, productService,rackCounter);
                    }
                    rackCounter++;
                }
            }
            else
            {
                HwConfigExportHelper.WriteDevice(stringBuilder, device, ioAdress, solutionGraph,productService);
            }
            // This block is reached only with both arguments null, and in that case the else
            // branch above has already run WriteDevice.
            if (hwConfigNetwork == null && networks == null)
            {
                IEnumerable<Rack> racks = DeviceHelper.GetRacks(solutionGraph, device);
                // Only the first rack is searched for a CPU, taking the first module in the "Cpu"
                // article group. Without one, nothing more is written.
                Module cpu = RackHelper.GetPluggedModules(solutionGraph, racks.FirstOrDefault()).FirstOrDefault(mod =>  productService.IsMemberOfArticleGroup(mod.Mlfb, "Cpu"));
                if (null == cpu)
                {
                    return;
                }
                // The output is built in order: the master header, a newline, the master rack with
                // the CPU article, the CPU slot and the first rack's article, then two line breaks
                // before the racks.
                HwConfigWriter.WriteMaster(stringBuilder, new DeviceType(device.DeviceTypeId, productService.GetDeviceFamily(device.DeviceTypeId)), device);
                stringBuilder.Append(System.Environment.NewLine);
                HwConfigWriter.WriteMasterRack(stringBuilder, device,
                    cpu.Mlfb,
                    ArticleHelper.GetSlot(solutionGraph, cpu).Name,
                    racks.FirstOrDefault().Mlfb,
                    new DeviceType(device.DeviceTypeId, productService.GetDeviceFamily(device.DeviceTypeId)), productService);
                HwConfigWriter.WriteLineBreak(stringBuilder);
                HwConfigWriter.WriteLineBreak(stringBuilder);
                // This is the same rack loop as above, but it excludes the CPU found here instead
                // of the one from WriteS7Master.
                int rackCounter = 0;
                foreach (Rack rack in racks)
                {
                    if (rackCounter > 0)
                    {
                        HwConfigWriter.WriteNewRack(stringBuilder, rack.Mlfb, device, rackCounter);
                    }
                    foreach (Module module in RackHelper.GetPluggedModules(solutionGraph, rack).Where(mod => mod.Id != cpu.Id))
                    {
                        if (null == module)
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
