/*
 * Builds an ET200_ECOPN device from one imported hardware-configuration device. The device is
 * added to the project and given a rack with a single slot, and then at most one imported module
 * is turned into either a device accessory or a module in that slot. The module used is the first
 * one that has an IPADDRESS property, or else the first module in the list. Its MLFB is mapped
 * with HwConfigImportHelper.GetMlfbToRead and checked with MlfbIsInSelectionTool before anything
 * is created; a failure is logged and the device comes back without a module. When a module is
 * created, its network is connected and the 10AInfeed import property decides whether a terminal
 * module accessory is added.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Collections.Generic;
using Cyravex.Logging;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ServiceLocation;

namespace Cyravex.SelectionTool.Platform.HwConfig.Import.ET200ImportHelper
{
    /// <summary>
    /// HwConfigEt200EcoPnImportHelper.cs
    /// </summary>
    public static class HwConfigEt200EcoPnImportHelper
    {
        /// <summary>
        /// Key in importPropertyDataList whose value, with commas removed and trimmed, must parse
        /// as a bool; true adds the terminal module accessory to the created module.
        /// </summary>
        private const string Prop10AInfeed = "10AInfeed";

        /// <summary>
        /// Accessory MLFB attached to the created module when the 10AInfeed property is true.
        /// </summary>
        private const string TerminalModuleWith10AInFeedMlfb = "6ES7194-6CA00-0AA0";

        /// <summary>
        /// Creates the rack et200 eco pn.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <param name="productService">The product service.</param>
        /// <returns>The created rack.</returns>
        public static Rack CreateRackEt200EcoPn(Device device, ISolutionGraph solutionGraph, IProductService productService)
        {
            // Takes the first rack MLFB the product service lists for ET200_ECOPN; if none is
            // listed, mlfb is null and is passed to CreateRack unchanged.
            string mlfb = Mlfbs.GetRacksForDeviceType("ET200_ECOPN", productService).FirstOrDefault();

            var newRack = solutionGraph.CreateRack(device, mlfb);
            newRack.ProposedOrderQuantity = 0;
            var slotIdListBaseUnit = new List<string>();
            // Runs once, for index 0, so the rack gets exactly one slot, named "0".
            for (var index = 0; index <= 0; index++)
            {
                slotIdListBaseUnit.Add(string.Format("{0:d}", index));
            }

            solutionGraph.CreateSlots(newRack, slotIdListBaseUnit);

            return newRack;
        }

        /// <summary>
        /// Imports the device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <param name="productService">The product service.</param>
        /// <param name="project">The project.</param>
        /// <param name="importPropertyDataList">The import property data list.</param>
        /// <param name="unknownGsdFiles">The unknown gsd files.</param>
        /// <returns>The created device.</returns>
        public static Device ImportDevice(HwConfigImportDevice device, ISolutionGraph solutionGraph, IProductService productService,
 Project project, IKeyValueContainer<string, object> importPropertyDataList, out List<string> unknownGsdFiles)
        {
            List<string> accessoryGroupNames = new List<string> { "Accessory" };

            var newDevice = new Device(string.Empty, "ET200_ECOPN");
            // Nothing in this method adds to unknownGsdFiles, so callers always receive an empty
            // list.
            unknownGsdFiles = new List<string>();

            newDevice.Name = device.DeviceName.Trim();
            HwConfigImportHelper.GetNetworkSlots(device);

            ProjectHelper.AddDevice(solutionGraph, project, newDevice);
            var newRack = CreateRackEt200EcoPn(newDevice, solutionGraph, productService);

            var accessoryOffset = 0;

            // Module always in Slot 1 -> We need first Module in Device.
            if (device.Modules.Any())
            {
                var importModule = device.Modules.FirstOrDefault(mod => mod.Properties.ContainsKey("IPADDRESS")) ?? device.Modules.First();

                // A missing SLOT counts as 0, and a non-numeric SLOT makes int.Parse throw
                // FormatException; accessoryOffset is still 0 at this point, so nothing is
                // subtracted.
                int slotModuleStartPosition = int.Parse(importModule.Properties.GetKeyValue("SLOT") as string ?? "0") - accessoryOffset;
                string importModuleMlfb = importModule.Properties.GetKeyValue("MLFB") as string;

                if (importModuleMlfb != null)
                {
                    // Commas are removed from the raw MLFB text before it is mapped to a catalog
                    // MLFB.
                    importModuleMlfb = importModuleMlfb.Replace(",", "");
                    string mlfbToRead = HwConfigImportHelper.GetMlfbToRead(new DeviceType(newDevice.DeviceTypeId, productService.GetDeviceFamily(newDevice.DeviceTypeId)), importModuleMlfb, productService);

                    if (mlfbToRead == null)
                    {
                        ServiceLocator.Current.GetInstance<ILogger>().Info("MLFB == null! HwConfigMlfb=" + importModuleMlfb +
                                     ", ET200EcoPn", "HwConfigEt200EcoPnImportHelper");
                    }
                    else
                    {
                        if (!HwConfigImportHelper.MlfbIsInSelectionTool(mlfbToRead, productService))
                        {
                            ServiceLocator.Current.GetInstance<ILogger>().Info("MLFB == " + mlfbToRead + "not in Selection Tool, ET200EcoPn",
                                "HwConfigEt200EcoPnImportHelper");
                            // The device is returned with an empty rack; no accessory or module is
                            // created.
                            return newDevice;
                        }
                        
                        var articleGroupNames = productService.GetArticleGroupNames(mlfbToRead);

                        if (articleGroupNames != null)
                        {
                            // If any of the article's groups is also in accessoryGroupNames, the
                            // article becomes a device-level accessory instead of a module in the
                            // slot.
                            if (articleGroupNames.Any(accessoryGroupNames.Contains))
                            {
                                solutionGraph.CreateAccessory(newDevice, mlfbToRead);
                                accessoryOffset += 1;
                            }
                            else
                            {
                                Slot newSlot = solutionGraph.GetSlot(newRack, slotModuleStartPosition);
                                Module module = solutionGraph.CreateModule(newSlot, mlfbToRead);
                                module.SetNetworkInterfacesAndPortsToArticle(solutionGraph, productService);

                                // The value is read before ConnectNetwork and evaluated after it;
                                // bool.Parse ignores case and surrounding whitespace, and throws
                                // on anything other than true or false, such as an empty string.
                                var properties = importPropertyDataList.Properties.GetKeyValue(Prop10AInfeed).ToString().Replace(",", "").Trim();

                                HwConfigImportHelper.ConnectNetwork(device, module, solutionGraph);

                                if (bool.Parse(properties))
                                {
                                    solutionGraph.CreateAccessory(module, TerminalModuleWith10AInFeedMlfb);
                                }
                            }
                        }
                    }
                }
            }

            return newDevice;
        }
    }
}
