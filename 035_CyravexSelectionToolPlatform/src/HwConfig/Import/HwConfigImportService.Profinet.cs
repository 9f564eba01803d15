using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model.Network;

namespace Cyravex.SelectionTool.Platform.HwConfig.Import
{
    public partial class HwConfigImportService
    {
        /// <summary>
        /// Assigns every imported IO device on an Ethernet network to the IO controller on the same
        /// network, as the hardware configuration's PROFINET IO system did. A network without a
        /// controller interface keeps its devices unassigned; the first controller found is used.
        /// </summary>
        private void CreateProfinetConnections(ISolutionGraph solutionGraph)
        {
            foreach (Network network in NetworkHelper.GetNetworks(solutionGraph, "Ethernet").ToList())
            {
                var networkInterfaces = solutionGraph.GetConnectedNetworkInterfaces(network).ToList();
                NetworkInterface controllerInterface = networkInterfaces.FirstOrDefault(ni => ni.RunningMode == "IoController");
                Device ioController = controllerInterface == null ? null : solutionGraph.GetParent<Device>(controllerInterface);
                if (ioController == null)
                {
                    continue;
                }

                foreach (NetworkInterface deviceInterface in networkInterfaces.Where(ni => ni.RunningMode == "IoDevice"))
                {
                    Device ioDevice = solutionGraph.GetParent<Device>(deviceInterface);
                    if (ioDevice == null || ioDevice == ioController)
                    {
                        continue;
                    }

                    IoControllerHelper.SetIoDevice(solutionGraph, _productService, ioDevice, true);
                    IoControllerHelper.SetIoController(solutionGraph, _productService, ioDevice, ioController);
                }
            }
        }
    }
}
