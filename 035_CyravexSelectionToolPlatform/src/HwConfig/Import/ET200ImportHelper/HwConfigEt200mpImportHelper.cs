/*
 * Builds an ET200_MP device by walking all imported modules in order and mapping each one to a
 * catalog article. Each module's MLFB text is resolved in one of two ways. If the text holds a GSD
 * id between angle brackets, that id is looked up. Otherwise the whole text is passed to a blanked
 * lookup. Both paths apply a few text rewrites first, and a failed GSD-id lookup is retried once
 * with a shortened id. Articles in the Accessory group become device accessories, and other
 * articles become modules in the rack slot named by SLOT. After an entry containing
 * "Leistungsstatus" has been seen, later SLOT values are shifted down by one. The
 * ConnectionTechnology import property picks the front connector group from which a terminal
 * accessory is attached to ordinary modules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Collections.Generic;
using Cyravex.Logging;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Specific.IoSystems.Mp;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ServiceLocation;

namespace Cyravex.SelectionTool.Platform.HwConfig.Import.ET200ImportHelper
{
    /// <summary>
    /// HwConfigEt200MpImportHelper.cs
    /// </summary>
    public static class HwConfigEt200MpImportHelper
    {
        private const string TmCount2C = "TMCount2 C";

        /// <summary>
        /// Any GSD id or MLFB text containing this name is replaced by TmCount2C before lookup, so
        /// both variants resolve to the same article.
        /// </summary>
        private const string TmCount2M = "TMCount2 M";

        /// <summary>
        /// Imports the Device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <param name="productService">The product service.</param>
        /// <param name="project">The project.</param>
        /// <param name="importPropertyDataList">The ImportPropertyDataList includes Frequency, Power Supply.</param>
        /// <param name="unknownGsdFiles"> List of Gsd-Ids as to be developed in the selection tool</param>
        /// <returns>The imported device.</returns>
        public static Device ImportDevice(HwConfigImportDevice device, ISolutionGraph solutionGraph, IProductService productService,
 Project project, IKeyValueContainer<string, object> importPropertyDataList, out List<string> unknownGsdFiles)
        {
            // Set once an entry's MLFB mentions "Leistungsstatus"; after that, each later module
            // looks up the slot whose name is its SLOT minus one.
            var leistungsstatusCreated = false;

            var accessoryGroupNames = new List<string> { "Accessory" };

            var newDevice = new Device(string.Empty, "ET200_MP");
            unknownGsdFiles = new List<string>();

            newDevice.Name = device.DeviceName.Trim();
            // Slot names whose modules are connected to the network after they are created.
            List<string> networkslots = HwConfigImportHelper.GetNetworkSlots(device);

            ProjectHelper.AddDevice(solutionGraph, project, newDevice);
            Rack newRack = Cyravex.Business.SelectionTool.Specific.IoSystems.Mp.Helper.CreateRackEt200Mp(newDevice, solutionGraph);

            // Name of the last slot that received a module; a later entry that resolves to the
            // same slot is skipped, so the first entry for a slot wins.
            string lastSlotWithModule = "-1";
            int accessoryOffset = 0;

            foreach (HwConfigImportModule importModule in device.Modules)
            {
                // Entries without a SLOT value are skipped before any lookup.
                var slotPositionString = importModule.Properties.GetKeyValue("SLOT") as string;
                if (string.IsNullOrEmpty(slotPositionString))
                {
                    continue;
                }

                var importModuleMlfb = importModule.Properties.GetKeyValue("MLFB") as string;
                if (importModuleMlfb == null)
                {
                    continue;
                }

                // These entries create nothing themselves; they only switch on the slot shift for
                // the entries after them.
                if (importModuleMlfb.Contains("Leistungsstatus"))
                {
                    leistungsstatusCreated = true;
                    continue;
                }

                // The greedy pattern captures from the first "<" to the last ">", e.g. "X <IM 155
                // QI>" gives "<IM 155 QI>"; without a match, ToString yields an empty string.
                string gsdId = System.Text.RegularExpressions.Regex.Match(importModuleMlfb, "(?<GsdId>\\<.+\\>)").ToString();

                gsdId = gsdId.Replace("<", string.Empty).Replace(">", string.Empty);

                // A trailing "QI" is cut off and the space before it stays, e.g. "IM 155 QI"
                // becomes "IM 155 ".
                if (gsdId.EndsWith("QI"))
                {
                    gsdId = gsdId.Substring(0, gsdId.Length - 2);
                }
                else if (gsdId.Contains(TmCount2M))
                {
                    gsdId = TmCount2C;
                }

                string mlfbToRead = string.Empty;
                // With no bracketed id, the raw MLFB text is normalised the same way and looked up
                // with GetMlfbByGsdIdBlanked.
                if (string.IsNullOrEmpty(gsdId))
                {
                    if (importModuleMlfb.EndsWith("QI"))
                    {
                        importModuleMlfb = importModuleMlfb.Substring(0, importModuleMlfb.Length - 2);
                    }
                    else if (importModuleMlfb.Contains(TmCount2M))
                    {
                        importModuleMlfb = TmCount2C;
                    }
                    else if (importModuleMlfb.Contains("Leistungsstatus"))
                    {
                        leistungsstatusCreated = true;
                        continue;
                    }
                    else if (importModuleMlfb.Contains("IM-Kopfmodul"))
                    {
                        // This text is replaced by a fixed GSD name before the blanked lookup.
                        importModuleMlfb = "IM 155-5 DP ST V2.0";
                    }

                    mlfbToRead = productService.GetMlfbByGsdIdBlanked(newDevice.DeviceTypeId, importModuleMlfb);
                }
                else
                {
                    mlfbToRead = productService.GetMlfbByGsdId(newDevice.DeviceTypeId, gsdId);
                }

                if (mlfbToRead == null)
                {
                    // The retry only applies when a GSD id was found, because gsdId is empty
                    // otherwise. A trailing "MSI" drops four characters, e.g. "CPU 1511 MSI"
                    // becomes "CPU 1511", and a trailing "S " drops two.
                    string cutCpuMlfb = string.Empty;
                    if (gsdId.EndsWith("MSI"))
                    {
                        cutCpuMlfb = gsdId.Substring(0, gsdId.Length - 4);
                    }

                    if (gsdId.EndsWith("S "))
                    {
                        cutCpuMlfb = gsdId.Substring(0, gsdId.Length - 2);
                    }

                    if (!string.IsNullOrEmpty(cutCpuMlfb))
                    {
                        mlfbToRead = productService.GetMlfbByGsdId(newDevice.DeviceTypeId, cutCpuMlfb);
                    }
                    
                    if (mlfbToRead == null)
                    {
                        // Entries that cannot be resolved even after the retry are logged and
                        // skipped.
                        ServiceLocator.Current.GetInstance<ILogger>().Info("MLFB == null! GSID=" + gsdId +
                                     ", ET200Mp", "HwConfigEt200MpImportHelper");
                        continue;
                    }
                }

                if (!HwConfigImportHelper.MlfbIsInSelectionTool(mlfbToRead, productService))
                {
                    ServiceLocator.Current.GetInstance<ILogger>().Info("MLFB == " + mlfbToRead + "not in Selection Tool, ET200Mp",
                        "HwConfigEt200MpImportHelper");
                    continue;
                }

                Slot newSlot = null;
                if (leistungsstatusCreated)
                {
                    // With the shift active, SLOT "5" looks for the slot named "4"; a non-numeric
                    // SLOT makes Convert.ToInt32 throw here.
                    var decrementSlotPosition = Convert.ToInt32(slotPositionString) - 1;
                    newSlot = solutionGraph.GetSlots(newRack).FirstOrDefault(sl => sl.Name == decrementSlotPosition.ToString());
                }
                else
                {
                    newSlot = solutionGraph.GetSlots(newRack).FirstOrDefault(sl => sl.Name == slotPositionString);
                }

                // The entry is skipped when no slot has that name or when the previous module
                // already went into that slot.
                if (null == newSlot || lastSlotWithModule == newSlot.Name)
                {
                    continue;
                }

                var articleGroupNames = productService.GetArticleGroupNames(mlfbToRead).ToList();
                // Articles without any article group are skipped.
                if (!articleGroupNames.Any())
                {
                    continue;
                }

                if (articleGroupNames.Any(accessoryGroupNames.Contains))
                {
                    solutionGraph.CreateAccessory(newDevice, mlfbToRead);
                    accessoryOffset += 1;
                }
                else
                {
                    // Commas are removed and the value is trimmed; it is used only to choose the
                    // front connector group below.
                    var connectionTechnology = importPropertyDataList.Properties.GetKeyValue("ConnectionTechnology").ToString().Replace(",", "").Trim();

                    Module module = solutionGraph.CreateModule(newSlot, mlfbToRead);
                    module.SetNetworkInterfacesAndPortsToArticle(solutionGraph, productService);

                    // The module is connected when its slot is in networkslots or the article is
                    // an interface module.
                    if (networkslots.Contains(newSlot.Name) || articleGroupNames.Contains("Interfacemodule"))
                    {
                        HwConfigImportHelper.ConnectNetwork(device, module, solutionGraph);
                    }

                    // Modules outside the interface, power supply, power module, communication
                    // module and communication processor groups get a front connector. The first
                    // MLFB of the chosen group across all editions is used, and nothing is
                    // attached if the group has no members.
                    if (!articleGroupNames.Contains("Interfacemodule") &&
                        !articleGroupNames.Contains("PowerSupply") &&
                        !articleGroupNames.Contains("Powermodule") &&
                        !articleGroupNames.Contains("CommunicationModule") &&
                        !articleGroupNames.Contains("CommunicationProcessor"))
                    {
                        var terminalModuleMlfb = productService.GetArticleGroupMembers("ET200_MP", EditionsFilterMode.AllEditions,
                                                  new[] { GetConnectionTechnolgyTerminalModuleGroup
                                                  (connectionTechnology) }).FirstOrDefault();
                        if (terminalModuleMlfb != null)
                        {
                            solutionGraph.CreateAccessory(module, terminalModuleMlfb);
                        }
                    }

                    // Updated only when a module is created, so accessories do not block their
                    // slot for later entries.
                    lastSlotWithModule = newSlot.Name;
                }
            }

            return newDevice;
        }

        /// <summary>
        /// Any value other than exactly "ScrewContacts", null included, selects the push-in front
        /// connector group.
        /// </summary>
        private static string GetConnectionTechnolgyTerminalModuleGroup(string connectionTechnology)
        {
            return (connectionTechnology == "ScrewContacts") ? "FrontConnectorScrewContacts" : "FrontConnectorPushIn";
        }
    }
}
