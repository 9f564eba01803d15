/*
 * Builds a new solution graph from imported hardware-configuration devices. It creates one
 * solution and one time-stamped project, then adds networks from the devices' master networks.
 * Each device is then routed by its detected type to a family-specific helper that adds it to the
 * project. Names of devices whose type matched no case, plus any names the helpers report back,
 * are returned as unknown GSD files. Devices left with unset timestamps get the current time, and
 * Profinet connections are created last, once every device is in the graph.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.SelectionTool.Platform.HwConfig.Import.ET200ImportHelper;
using Cyravex.SelectionTool.Platform.HwConfig.Import.S7ImportHelper;

namespace Cyravex.SelectionTool.Platform.HwConfig.Import
{


    public partial class HwConfigImportService : IHwConfigImportService
    {
        /// <summary>
        /// Replaced on every Import call, so it holds only the graph built most recently.
        /// </summary>
        private ISolutionGraph _solutionGraph;
        private readonly IProductService _productService;
        private readonly ILocaleAppComponent _localeAppComponent;

        public HwConfigImportService(IProductService productService, ILocaleAppComponent localeAppComponent)
        {
            _productService = productService;
            _localeAppComponent = localeAppComponent;
        }

        /// <summary>
        /// Returns the collected unknown names in the order found: first per device, then whatever
        /// each helper reports for that device.
        /// </summary>
        public IEnumerable<string> CreateSolutionGraphObjects(ISolutionGraph solutionGraph, IEnumerable<HwConfigImportDevice> devices
                , KeyValueContainer<string, IKeyValueContainer<string, object>> importPropertyDataList)
        {
            List<string> unknownGsdFiles = new List<string>();

            var solution = solutionGraph.CreateSolution("HW Config Import");
            // The name uses the current culture's short date and time with dots and colons swapped
            // for underscores, so a date written day.month.year becomes day_month_year and a time
            // hh:mm becomes hh_mm.
            var project = solutionGraph.CreateProject(solution, "HwConfig_Import_" + DateTime.Now.ToShortDateString().Replace(".", "_") + "_" + DateTime.Now.ToShortTimeString().Replace(":", "_"));
            // Networks get their own pass so that every network is in the graph before the first
            // device is imported.
            foreach (var device in devices)
            {
                if (device.MasterNetworks.Any())
                {
                    CreateNetworks(solutionGraph, solution, device.MasterNetworks);
                }
            }

            foreach (var device in devices)
            {
                // Stays null for the default case, so the AddRange below is skipped for
                // unrecognized devices.
                List<string> deviceUnknownGsdFiles = null;

                // The type string chooses the helper and is also the key for that helper's
                // property data in importPropertyDataList; some helpers also receive the current
                // culture and others do not.
                switch (HwConfigImportHelper.GetDeviceTypeForHwConfigImportDevice(device, _productService))
                {
                    case "ET200_AL":
                        HwConfigEt200AlImportHelper.ImportDevice(device, solutionGraph, _productService, project, importPropertyDataList.Properties.GetKeyValue("ET200_AL"), _localeAppComponent.CurrentCulture, out deviceUnknownGsdFiles);
                        break;
                    case "ET200_S":
                        HwConfigEt200SImportHelper.ImportDevice(device, solutionGraph, _productService, project, importPropertyDataList.Properties.GetKeyValue("ET200_S"), _localeAppComponent.CurrentCulture, out deviceUnknownGsdFiles);
                        break;
                    case "ET200_SP":
                        HwConfigEt200SpImportHelper.ImportDevice(device, solutionGraph, _productService, project, importPropertyDataList.Properties.GetKeyValue("ET200_SP"), _localeAppComponent.CurrentCulture, out deviceUnknownGsdFiles);
                        break;
                    case "ET200_PRO":
                        HwConfigEt200ProImportHelper.ImportDevice(device, solutionGraph, _productService, project, importPropertyDataList.Properties.GetKeyValue("ET200_PRO"), _localeAppComponent.CurrentCulture, out deviceUnknownGsdFiles);
                        break;
                    case "ET200_ISP":
                        HwConfigEt200IspImportHelper.ImportDevice(device, solutionGraph, _productService, project, importPropertyDataList.Properties.GetKeyValue("ET200_ISP"), out deviceUnknownGsdFiles);
                        break;
                    case "ET200_ECO":
                        HwConfigEt200EcoImportHelper.ImportDevice(device, solutionGraph, _productService, project, importPropertyDataList.Properties.GetKeyValue("ET200_ECO"), out deviceUnknownGsdFiles);
                        break;
                    case "ET200_ECOPN":
                        HwConfigEt200EcoPnImportHelper.ImportDevice(device, solutionGraph, _productService, project, importPropertyDataList.Properties.GetKeyValue("ET200_ECOPN"), out deviceUnknownGsdFiles);
                        break;
                    case "ET200_MP":
                        HwConfigEt200MpImportHelper.ImportDevice(device, solutionGraph, _productService, project, importPropertyDataList.Properties.GetKeyValue("ET200_MP"), out deviceUnknownGsdFiles);
                        break;
                    case "ET200_M":
                        HwConfigEt200MImportHelper.ImportDevice(device, solutionGraph, _productService, project, importPropertyDataList.Properties.GetKeyValue("ET200_M"), _localeAppComponent.CurrentCulture, out deviceUnknownGsdFiles);
                        break;
                    case "S7_300":
                        HwConfigS7300ImportHelper.ImportDevice(device, solutionGraph, _productService, project, importPropertyDataList.Properties.GetKeyValue("S7_300"), _localeAppComponent.CurrentCulture, out deviceUnknownGsdFiles);
                        break;

                    case "S7_400":
                        HwConfigS7400ImportHelper.ImportDevice(device, solutionGraph, _productService, project, importPropertyDataList.Properties.GetKeyValue("S7_400"), _localeAppComponent.CurrentCulture, out deviceUnknownGsdFiles);
                        break;

                    default:
                        // For a type no case handles, the device name itself is recorded as
                        // unknown.
                        unknownGsdFiles.Add(device.DeviceName);
                        break;
                }

                if (deviceUnknownGsdFiles != null)
                {
                    unknownGsdFiles.AddRange(deviceUnknownGsdFiles);
                }

            }

            // Covers every device in the graph, including those the helpers created, and
            // overwrites only timestamps still at default(DateTime).
            foreach (var device in solutionGraph.GetDevices())
            {
                if (device.CreationTime == default(DateTime))
                {
                    device.CreationTime = DateTime.Now;
                }
                if (device.LastWriteTime == default(DateTime))
                {
                    device.LastWriteTime = DateTime.Now;
                }
            }

            // Runs after all devices are imported, so the connections can see every device the
            // import added.
            CreateProfinetConnections(solutionGraph);

            return unknownGsdFiles;
        }

        /// <summary>
        /// Adds an Ethernet or Profibus network for a master network, but only while the graph
        /// holds no network of that kind yet.
        /// </summary>
        private static void CreateNetworks(ISolutionGraph solutionGraph, Solution solution, IEnumerable<HwConfigImportNetwork> masterNetworks)
        {
            foreach (var masterNetwork in masterNetworks)
            {
                Cyravex.Business.SelectionTool.Model.Network.Network network = null;
                // The IOSUBSYSTEM test comes first; if an Ethernet network already exists, the
                // else branch is still tried, so a master network with both IOSUBSYSTEM and
                // PROFIBUS keys can yield a Profibus network.
                if (masterNetwork.Properties.Keys.Any(k => k.Contains("IOSUBSYSTEM")) &&
                    !NetworkHelper.GetNetworks(solutionGraph, "Ethernet").Any())
                {
                    // The name is the second property key with commas and double quotes removed,
                    // so a key written as "PN-IO", becomes PN-IO; ElementAt throws
                    // ArgumentOutOfRangeException if there are fewer than two keys.
                    network = new Cyravex.Business.SelectionTool.Model.Network.Network("Ethernet") { Name = masterNetwork.Properties.Keys.ElementAt(1).Replace(",", "").Replace("\"", "") };
                }
                else if (masterNetwork.Properties.Keys.Any(k => k.Contains("DPSUBSYSTEM")) ||
                         masterNetwork.Properties.Keys.Any(k => k.Contains("PROFIBUS")))
                {
                    if (!NetworkHelper.GetNetworks(solutionGraph, "Profibus").Any())
                    {
                        network = new Cyravex.Business.SelectionTool.Model.Network.Network("Profibus") { Name = masterNetwork.Properties.Keys.ElementAt(1).Replace(",", "").Replace("\"", "") };
                    }
                }

                // Stays null when no branch matched or when a network of the matching kind already
                // exists.
                if (null != network)
                {
                    SolutionHelper.AddNetwork(solutionGraph, solution, network);
                }
            }
        }

        public ISolutionGraph Import(string filename, IEnumerable<HwConfigImportDevice> hwConfigImportDevices, KeyValueContainer<string, IKeyValueContainer<string, object>> importPropertyDataList,
                                     CultureInfo currentCulture, out IEnumerable<string> unknownGsdFiles)
        {
            // A fresh graph per call, so repeated imports never mix devices from earlier files.
            _solutionGraph = new SolutionGraph();
            unknownGsdFiles = CreateSolutionGraphObjects(_solutionGraph, hwConfigImportDevices, importPropertyDataList);
            return _solutionGraph;
        }

    }
}
