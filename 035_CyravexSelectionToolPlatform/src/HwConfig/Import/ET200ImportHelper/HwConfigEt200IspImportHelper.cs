/*
 * Builds an ET 200iSP station from an imported HW Config device. It adds an ET200_ISP device to
 * the project, creates a rack with slots 00, 02 and 04 to 35, and first plugs a fixed article with
 * a fixed accessory into slot 00. Each imported module is then mapped to a catalog article. It is
 * either attached to the device as an accessory or plugged into the slot of the same name. A
 * plugged module gets a terminal module chosen from the ConnectionTechnology property and a
 * network connection where its slot or group calls for one. Finally, device-level Failsafe and
 * Siplus properties are set from what was plugged.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.Logging;
using Cyravex.Collections.Generic;
using Cyravex.ServiceLocation;

namespace Cyravex.SelectionTool.Platform.HwConfig.Import.ET200ImportHelper
{
    public static class HwConfigEt200IspImportHelper
    {
        /// <summary>
        /// Slot names are two-digit. The list starts with "00" and "02", then the loop runs 32
        /// times with slot counting from 4 to 35, giving 34 slots in all. There is no slot "01" or
        /// "03".
        /// </summary>
        public static Rack CreateRackEt200Isp(Device device, ISolutionGraph solutionGraph)
        {
            var rack = solutionGraph.CreateRack(device, "6ES7390-1AE80-0AA0");
            rack.ProposedOrderQuantity = 0;
            rack.Properties.Add("RackLength", "Auto");

            var slotList = new List<string> { string.Format("{0:d2}", 0), string.Format("{0:d2}", 2) };
            var slot = 4;
            for (var i = 2; i < 34; i++)
            {
                slotList.Add(string.Format("{0:d2}", slot++));
            }

            solutionGraph.CreateSlots(rack, slotList);
            return rack;
        }

        public static Device ImportDevice(HwConfigImportDevice device, ISolutionGraph solutionGraph, IProductService productService, 
            Project project, IKeyValueContainer<string, object> importPropertyDataList, out List<string> unknownGsdFiles)
        {
            var accessoryGroups = new List<string> { "Accessory" };
            var currentDevice = new Device(string.Empty, "ET200_ISP");

            unknownGsdFiles = new List<string>();

            currentDevice.Name = device.DeviceName.Trim();

            var networkSlots = HwConfigImportHelper.GetNetworkSlots(device);

            ProjectHelper.AddDevice(solutionGraph, project, currentDevice);

            var rack = CreateRackEt200Isp(currentDevice, solutionGraph);
            // slotNumber holds the name of the last slot a module was plugged into. "-1" matches
            // no real slot name, so the first module is never skipped. The value is only updated
            // in the non-accessory branch.
            var slotNumber = "-1";
            var slotCounter = 0;

            // First throws if no slot is named "00", but CreateRackEt200Isp always creates that
            // slot.
            var cpuSlot = solutionGraph.GetSlots(rack).First(slot => slot.Name == "00");
            var cpu = solutionGraph.CreateModule(cpuSlot, "6ES7138-7EA01-0AA0");
            solutionGraph.CreateAccessory(cpu, "6ES7193-7DA20-0AA0");

            foreach (var currentModule in device.Modules)
            {
                // A missing SLOT entry defaults to slot 2. The number is reformatted to two
                // digits, so "5" becomes "05" and matches the rack's slot names.
                var slotName = string.Format("{0:d2}", int.Parse(currentModule.Properties.GetKeyValue("SLOT") as string ?? "02"));

                var mlfb = currentModule.Properties.GetKeyValue("MLFB") as string;
                if (mlfb == null)
                {
                    continue;
                }

                mlfb = mlfb.Replace(",", "");
                var deviceType = new DeviceType(currentDevice.DeviceTypeId, productService.GetDeviceFamily(currentDevice.DeviceTypeId));
                var mlfbToRead = HwConfigImportHelper.GetMlfbToRead(deviceType, mlfb, productService);

                if (mlfbToRead == null)
                {
                    ServiceLocator.Current.GetInstance<ILogger>().Info("MLFB == null! HwConfigMlfb=" + mlfb + ", ET200Isp", "HwConfigEt200IspImportHelper");
                    continue;
                }

                if (!HwConfigImportHelper.MlfbIsInSelectionTool(mlfbToRead, productService))
                {
                    ServiceLocator.Current.GetInstance<ILogger>().Info("MLFB == " + mlfbToRead + "not in Selection Tool, ET200Isp", "HwConfigEt200IspImportHelper");
                    continue;
                }

                // A module whose slot name equals that of the previously plugged module is
                // skipped. Only the first of consecutive entries for one slot is imported.
                if (slotNumber != slotName)
                {
                    var moduleArticleGroups = productService.GetArticleGroupNames(mlfbToRead).ToList();

                    if (moduleArticleGroups.Any(accessoryGroups.Contains))
                    {
                        solutionGraph.CreateAccessory(currentDevice, mlfbToRead);
                        slotCounter++;
                    }
                    else
                    {
                        // If no rack slot has this name, for example "03" or a number above 35,
                        // the module is created on the device itself instead of in a slot.
                        var slot = solutionGraph.GetSlots(rack).FirstOrDefault(sloty => sloty.Name == slotName);
                        var module = (null != slot) ? solutionGraph.CreateModule(slot, mlfbToRead) : solutionGraph.CreateModule(currentDevice, mlfbToRead);

                        SolutionProductHelper.SetNetworkInterfacesAndPortsToArticle(module, solutionGraph, productService);

                        // A missing or non-string ConnectionTechnology value becomes null, which
                        // later selects the spring-contact group.
                        var connectionTechnology = importPropertyDataList.Properties.GetKeyValue("ConnectionTechnology") as string;
                        connectionTechnology = connectionTechnology?.Replace(",", "").Trim();
                        // The network is connected for modules in slots listed by GetNetworkSlots,
                        // or for any interface module, even one created on the device without a
                        // slot. Slot names are compared without leading zeros, so "04" becomes
                        // "4".
                        if ((null != slot && networkSlots.Contains(slot.Name.TrimStart('0'))) || moduleArticleGroups.Contains("Interfacemodule"))
                        {
                            HwConfigImportHelper.ConnectNetwork(device, module, solutionGraph);
                        }
                        if (!moduleArticleGroups.Contains("Interfacemodule"))
                        {
                            // The terminal module is the first article found in both
                            // TerminalModuleInterfaceElectronic and the screw or spring group. An
                            // empty intersection adds no terminal module.
                            var terminalModule = productService.GetArticleGroupMembers("ET200_ISP", EditionsFilterMode.SelectionTool, "TerminalModuleInterfaceElectronic")
                                .Intersect(productService.GetArticleGroupMembers("ET200_ISP", EditionsFilterMode.SelectionTool, GetConnectionTechnolgyTerminalModuleGroup(connectionTechnology)))
                                .FirstOrDefault();
                            if (terminalModule != null)
                            {
                                solutionGraph.CreateAccessory(module, terminalModule);
                            }
                        }
                        slotNumber = slotName;
                    }
                }
            }
            SetDeviceProperties(currentDevice, solutionGraph, productService);
            return currentDevice;
        }

        /// <summary>
        /// The two checks are independent, so a device can get both the Failsafe and the
        /// SiplusCatalog property.
        /// </summary>
        private static void SetDeviceProperties(Device currentDevice, ISolutionGraph solutionGraph, IProductService productService)
        {
            if (SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(currentDevice, "Failsafe", solutionGraph, productService).Any())
            {
                currentDevice.Properties.SetKeyValue("Failsafe", "StandardAndFailsafe");
            }

            if (SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(currentDevice, "Siplus", solutionGraph, productService).Any())
            {
                currentDevice.Properties.SetKeyValue("SiplusCatalog", bool.TrueString);
            }
        }

        /// <summary>
        /// Only the exact text "ScrewContacts" selects screw contacts. Null, empty or any other
        /// value gives the spring-contact group.
        /// </summary>
        private static string GetConnectionTechnolgyTerminalModuleGroup(string connectionTechnology)
        {
            return connectionTechnology == "ScrewContacts" ? "TerminalModuleScrewContacts" : "TerminalModuleSpringContacts";
        }
    }
}
