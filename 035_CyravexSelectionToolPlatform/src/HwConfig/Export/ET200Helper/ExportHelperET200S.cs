/*
 * Writes one ET200S-type device into the HwConfig text. It is written either as an S7 master built
 * around its first interface module or as an ordinary device at ioAdress. The bus types and the
 * hex form of the first Profinet address are read from the connected interfaces. The solution
 * graph is then cloned, and distance modules are removed only from the clone, so the writers work
 * on a graph without them.
 */
using System.Linq;
using System.Net;
using System.Text;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Net;

namespace Cyravex.SelectionTool.Platform.HwConfig.Export.ET200Helper
{
    public static class ExportHelperET200S
    {
        public static void ExportDevice(StringBuilder stringBuilder, Device device,HwConfigNetwork hwConfigNetwork,
            System.Collections.Generic.IEnumerable<HwConfigNetwork> networks , int ioAdress, ISolutionGraph solutionGraph, IProductService productService)
        {
            // When no Profinet interface is connected, the all-zero address is used, so Parse
            // below always gets valid text.
            string interfaceAddress = NetworkHelper.GetConnectedNetworkInterfaces(solutionGraph, device).Where(p => p.NetworkType == "Profinet").Select(i => i.Address).FirstOrDefault() ?? "0.0.0.0";
            IPAddress address = IPAddress.Parse(interfaceAddress);
            string hexAddress = address.ToString("{0:x2}").ToUpper();
            bool useProfinet = NetworkHelper.GetConnectedNetworkInterfaces(solutionGraph, device).Any(p => p.NetworkType == "Profinet");
            bool useProfibus = NetworkHelper.GetConnectedNetworkInterfaces(solutionGraph, device).Any(p => p.NetworkType == "Profibus");
            System.Collections.Generic.IEnumerable<Module> modules = DeviceHelper.GetModulesPluggedInRacks(solutionGraph, device);
            // Without a graph nothing is written, since the clone below needs it.
            if (solutionGraph == null)
            {
                return;
            }
            SolutionGraph clonedSolutionGraph = (SolutionGraph)solutionGraph.Clone();
            if (modules != null)
            {
                // Modules are matched by article group name, so every plugged module in the
                // "DistanceModule" group is removed.
                clonedSolutionGraph.Remove(modules.Where(module => productService.GetArticleGroupNames(module.Mlfb).Contains("DistanceModule")));
            }

            // The master path is taken when no network is given at all, or when this device is one
            // of the network's masters. Every other device goes through WriteDevice.
            if (hwConfigNetwork == null || hwConfigNetwork.Masters.Contains(device))
            {
                // The interface module is searched in the clone, and its article number is passed
                // to the master writer, with 0 in the position where the other path passes
                // ioAdress.
                Module interfaceModule = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Interfacemodule", clonedSolutionGraph,productService).FirstOrDefault();
                if (null == interfaceModule)
                {
                    return;
                }
                HwConfigExportHelper.WriteDeviceAsS7Master(stringBuilder, device, 0, useProfinet, useProfibus, clonedSolutionGraph, productService,hexAddress, interfaceModule.Mlfb);
            }
            else
            {
                HwConfigExportHelper.WriteDevice(stringBuilder, device, ioAdress, clonedSolutionGraph,productService);
            }
        }
    }
}
