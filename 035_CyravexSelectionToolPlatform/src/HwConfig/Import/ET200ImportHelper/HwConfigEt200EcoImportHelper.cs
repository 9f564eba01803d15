/*
 * Builds the selection-tool model of an ET 200eco station from one imported HW Config device. It
 * adds an ET200_ECO device to the project and gives it a rack with a single slot, then looks only
 * at the first imported module. That module's MLFB is mapped to a catalog article. An accessory
 * article is hung on the device. Any other article is plugged into the slot, connected to the
 * network and given a terminal block chosen by the ConnectionTechnology import property.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.Logging;
using Cyravex.ServiceLocation;

namespace Cyravex.SelectionTool.Platform.HwConfig.Import.ET200ImportHelper
{
    public static class HwConfigEt200EcoImportHelper
    {
        private const string ConnectionTechnology = "ConnectionTechnology";
        private const string ECOFAST = "ECOFAST";
        private const string M12 = "M12";
        private const string M12TerminalblockMlfb = "6ES7194-3AA00-0BA0";
        private const string ECOFASTTerminalblockMlfb = "6ES7194-3AA00-0AA0";

        /// <summary>
        /// Creates the rack with exactly one slot, named "0" because "{0:d}" formats 0 as "0". The
        /// loop bound of 1 sets the slot count.
        /// </summary>
        public static Rack CreateRackEt200Eco(Device device, ISolutionGraph solutionGraph)
        {
            var rack = solutionGraph.CreateRack(device, "ET-200eco-Rack");
            rack.ProposedOrderQuantity = 0;

            var slotList = new List<string>();
            for(var slot = 0; slot < 1; slot++)
            {
                slotList.Add(string.Format("{0:d}", slot));
            }

            solutionGraph.CreateSlots(rack, slotList);
            return rack;
        }

        public static Device ImportDevice(HwConfigImportDevice device, ISolutionGraph solutionGraph, IProductService productService, Project project, 
            IKeyValueContainer<string, object> importPropertyDataList, out List<string> unknownGsdFiles)
        {
            var accessoryGroups = new List<string> { "Accessory" };

            var currentDevice = new Device(string.Empty, "ET200_ECO");

            unknownGsdFiles = new List<string>();

            currentDevice.Name = device.DeviceName.Trim();

            HwConfigImportHelper.GetNetworkSlots(device);

            // The device is added to the project before any module check, so every early return
            // below still leaves the device and its rack in the project.
            ProjectHelper.AddDevice(solutionGraph, project, currentDevice);

            var rack = CreateRackEt200Eco(currentDevice, solutionGraph);
            var slotCounter = 0;

            // With no imported modules the device keeps its single empty slot.
            if (!device.Modules.Any())
            {
                return currentDevice;
            }

            var currentModule = device.Modules.First();

            // A missing SLOT entry counts as "00", which parses to slot 0, and int.Parse throws if
            // the text isn't a number. slotCounter is still 0 at this point, so slotNumber is just
            // the parsed value.
            var slotString = currentModule.Properties.GetKeyValue("SLOT") as string ?? "00";
            var slotNumber = int.Parse(slotString) - slotCounter;
            var mlfb = currentModule.Properties.GetKeyValue("MLFB") as string;
            if (mlfb == null)
            {
                return currentDevice;
            }

            // Commas are stripped before the lookup, so "A,B" becomes "AB".
            mlfb = mlfb.Replace(",", "");
            var deviceType = new DeviceType(currentDevice.DeviceTypeId, productService.GetDeviceFamily(currentDevice.DeviceTypeId));
            // GetMlfbToRead maps the HW Config MLFB to the article number used for this device
            // family. A null result is logged and ends the import, leaving the module out.
            var mlfbToRead = HwConfigImportHelper.GetMlfbToRead(deviceType, mlfb, productService);

            if (mlfbToRead == null)
            {
                ServiceLocator.Current.GetInstance<ILogger>().Info("MLFB == null! HwConfigMlfb=" + mlfb + ", ET200Eco", "HwConfigEt200EcoImportHelper");
                return currentDevice;
            }

            if (!HwConfigImportHelper.MlfbIsInSelectionTool(mlfbToRead, productService))
            {
                ServiceLocator.Current.GetInstance<ILogger>().Info("MLFB == " + mlfbToRead + "not in Selection Tool, ET200Eco", "HwConfigEt200EcoImportHelper");
                return currentDevice;
            }

            var moduleArticleGroups = productService.GetArticleGroupNames(mlfbToRead);

            if (moduleArticleGroups == null)
            {
                return currentDevice;
            }

            // A module whose article groups include "Accessory" is attached to the device as an
            // accessory instead of being plugged into the slot.
            if (moduleArticleGroups.Any(accessoryGroups.Contains))
            {
                solutionGraph.CreateAccessory(currentDevice, mlfbToRead);
                slotCounter++;
            }
            else
            {
                var slot = solutionGraph.GetSlot(rack, slotNumber);
                var module = solutionGraph.CreateModule(slot, mlfbToRead);
                SolutionProductHelper.SetNetworkInterfacesAndPortsToArticle(module, solutionGraph, productService);
                // The ConnectionTechnology property is turned into text, stripped of commas and
                // trimmed. Only the exact value "M12" picks the M12 terminal block, and every
                // other value picks the ECOFAST one.
                var connectionTechnology = importPropertyDataList.Properties.GetKeyValue(ConnectionTechnology).ToString().Replace(",", "").Trim();
                HwConfigImportHelper.ConnectNetwork(device, module, solutionGraph);
                if (connectionTechnology == M12)
                {
                    solutionGraph.CreateAccessory(module, M12TerminalblockMlfb);
                }
                else
                {
                    solutionGraph.CreateAccessory(module, ECOFASTTerminalblockMlfb);
                }
            }
            return currentDevice;
        }
    }
}
