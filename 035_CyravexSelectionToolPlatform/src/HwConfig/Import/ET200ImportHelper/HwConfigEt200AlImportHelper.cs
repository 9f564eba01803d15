/*
 * Builds an ET200AL device in the solution graph from an imported hardware-configuration device.
 * ImportDevice adds the device to the project and creates a central rack through
 * CreateRackEt200Al. It then walks the imported modules in order, resolves each MLFB, checks it
 * against the product service and plugs it into the slot named after its SLOT number. A module at
 * slot 18 switches all later modules to a newly created extension rack. Across modules the loop
 * carries the current rack, the slot of the last placed module, the last interface module and
 * whether GSD lookups use the blanked variant.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using static Cyravex.Business.SelectionTool.Model.Mlfbs;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific.IoSystems.M;
using Cyravex.Business.SelectionTool.Specific.IoSystems.Sp;
using Cyravex.Collections.Generic;
using Cyravex.Logging;
using Cyravex.ServiceLocation;
using Cyravex.SelectionTool.Platform.HwConfig.Import;

namespace Cyravex.SelectionTool.Platform.HwConfig.Import.ET200ImportHelper
{
    /// <summary>
    /// Helper for importing ET200AL
    /// </summary>
    public static class HwConfigEt200AlImportHelper
    {
        /// <summary>
        /// Creates a rack of 16 slots and attaches it to the device at rack index 0 for the central
        /// rack or 1 for an extension. Central slots are named 0 and 2 to 16, extension slots 19 to
        /// 34, and in both cases positionInRack runs from 0 to 15.
        /// </summary>
        private static Rack CreateRackEt200Al(Device currentDevice, ISolutionGraph solutionGraph, bool isExtension = false)
        {
            var slotOffset = isExtension ? 19 : 0;

            string typeHardwareIdRack = "ET-200AL-Rack";
            var rack = SolutionFactory.CreateRack(typeHardwareIdRack);
            // The rack itself is never proposed for ordering, and its order flag follows the
            // device.
            rack.ProposedOrderQuantity = 0;
            rack.IsOrder = currentDevice.IsOrder;
            DeviceHelper.AddRack(solutionGraph, currentDevice, rack, isExtension ? 1 : 0);

            var createdSlots = new List<Slot>();
            var positionInRack = 0;
            // Example: for an extension the loop runs i = 19..34, so the check for 1 never matches
            // and exactly 16 slots are created.
            var end = isExtension ? 35 : 17;
            for (var i = slotOffset; i < end; i++)
            {
                if (i == 1)
                {
                    continue;
                }

                createdSlots.Add(SolutionFactory.CreateSlot(Convert.ToString(i), positionInRack));
                positionInRack++;
            }

            RackHelper.AddSlot(solutionGraph, rack, createdSlots.ToArray());
            return rack;
        }

        /// <summary>
        /// Returns the created device; unknownGsdFiles is always handed back as a new empty list by
        /// this method.
        /// </summary>
        public static Device ImportDevice(HwConfigImportDevice device, ISolutionGraph solutionGraph, 
            IProductService productService, Project project, IKeyValueContainer<string, object> importPropertyDataList, 
            CultureInfo currentCulture, out List<string> unknownGsdFiles)
        {
            Device currentDevice = new Device("", "ET200_AL");
            unknownGsdFiles = new List<string>();
            // Becomes true once a module in both the Profibus and Interfacemodule groups is
            // placed, and stays true for the rest of the device.
            var orderSelect = false;

            currentDevice.Name = device.DeviceName.Trim();
            // Read Slots with Network Modules
            List<string> networkSlots = HwConfigImportHelper.GetNetworkSlots(device);
            ProjectHelper.AddDevice(solutionGraph, project, currentDevice);

            // Every module before a SLOT 18 entry lands in this central rack.
            Rack rack = CreateRackEt200Al(currentDevice, solutionGraph);
            rack.RackType = "Central";
            RackHelper.SetRackPosition(solutionGraph, rack, 0);

            // Slot of the last module actually placed; an entry with the same SLOT is skipped,
            // which drops consecutive entries for one slot.
            var currentSlotPosition = -1;
            Module interfaceModule = null;
            foreach (var module in device.Modules)
            {
                var deviceName = string.Empty;
                try
                {
                    // A missing SLOT counts as "0". A non-numeric value makes int.Parse throw,
                    // which the catch below logs before the next module is tried.
                    var slotPositonString = module.Properties.GetKeyValue("SLOT") as string ?? "0";
                    var slotPositon = int.Parse(slotPositonString);

                    // slotPositon 1 is for the Host-Module, skip it
                    // slotPositon 18 is for the 2nd Host-Module, skip it and create a new Rack which will be used for the extension
                    if (slotPositon == 1) continue;
                    if (slotPositon == 18)
                    {
                        // Later modules are matched against this rack's slot names 19 to 34, while
                        // the central rack stays attached to the device.
                        rack = CreateRackEt200Al(currentDevice, solutionGraph, true);
                        rack.RackType = "Extension";
                        continue;
                    }

                    var mlfb = module.Properties.GetKeyValue("MLFB") as string;
                    if (mlfb == null)
                        continue;

                    string mlfbToRead;
                    // Identifiers accepted by Mlfbs.Check in either mode are formatted as order
                    // numbers; anything else is treated as a GSD id.
                    if (Mlfbs.Check(mlfb.Trim(), true) || Mlfbs.Check(mlfb.Trim(), false))
                    {
                        mlfbToRead = HwConfigImportHelper.FormatMlfbForTst(mlfb.Trim());
                    }
                    else
                    {
                        if (orderSelect)
                        {
                            mlfbToRead = productService.GetMlfbByGsdIdBlanked(currentDevice.DeviceTypeId, mlfb);
                        }
                        else
                        {
                            // deviceName is still empty here, so the raw identifier is looked up;
                            // when that yields null, the identifier with spaces removed is used
                            // instead.
                            mlfbToRead = productService.GetMlfbByGsdId(currentDevice.DeviceTypeId,
                                               string.IsNullOrEmpty(deviceName) ? mlfb : deviceName)
                                           ?? mlfb.Replace(" ", "");
                        }
                    }

                    if (mlfbToRead == null)
                    {
                        var logger = ServiceLocator.Current.GetInstance<ILogger>();
                        logger.Info("MLFB == null! GSID=" + deviceName + ", ET200Al", "HwConfigEt200AlImportHelper");
                    }
                    else
                    {
                        if (!HwConfigImportHelper.MlfbIsInSelectionTool(mlfbToRead, productService))
                        {
                            var logger = ServiceLocator.Current.GetInstance<ILogger>();
                            logger.Info("MLFB == " + mlfbToRead + "not in Selection Tool, ET200Al", "HwConfigEt200AlImportHelper");
                        }
                        else
                        {
                            if (currentSlotPosition != slotPositon)
                            {
                                var article_groups = productService.GetArticleGroupNames(mlfbToRead).ToList();
                                if (article_groups.Any())
                                {
                                    // Slots are found by name, so a SLOT with no slot of that name
                                    // in the current rack, such as 17 in the central rack, drops
                                    // the module.
                                    var slot = solutionGraph.GetSlots(rack).FirstOrDefault(sl => sl.Name == Convert.ToString(slotPositon));
                                    if (null == slot)
                                    {
                                        continue;
                                    }

                                    var createModule = solutionGraph.CreateModule(slot, mlfbToRead);
                                    SolutionProductHelper.SetNetworkInterfacesAndPortsToArticle(createModule, solutionGraph, productService);

                                    // The module plugged last into a network slot or in the
                                    // Interfacemodule group becomes the source for the slot 2 and
                                    // slot 19 connections below.
                                    if (networkSlots.Contains(slot.Name) || article_groups.Contains("Interfacemodule"))
                                    {
                                        interfaceModule = createModule;
                                        HwConfigImportHelper.ConnectNetwork(device, createModule, solutionGraph);
                                        if (article_groups.Contains("Profibus") && article_groups.Contains("Interfacemodule"))
                                        {
                                            orderSelect = true;
                                        }
                                    }

                                    // create connection between the interface module and the module
                                    // for the GenericConfigurationValidator
                                    if (slotPositon == 2 || slotPositon == 19)
                                    {
                                        // Slot 2 opens the central rack and slot 19 the extension.
                                        // The first argument is "0" for the central rack and "1"
                                        // for the extension, and the connection runs from the
                                        // recorded interface module to the new module.
                                        var connection = SolutionFactory.CreateEt200AlConnection(slotPositon == 2 ? "0" : "1", "0");
                                        connection.SetBooleanProperty("AutoGenerate", true);
                                        ConnectionHelper.Add(solutionGraph, connection, interfaceModule, createModule);
                                    }

                                    // Updated only after a module was created, so skipped entries
                                    // do not block a later entry for the same slot.
                                    currentSlotPosition = slotPositon;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception is logged at info level and the loop continues with the next
                    // module rather than aborting the import.
                    var logger = ServiceLocator.Current.GetInstance<ILogger>();
                    logger.Info("MLFB == null! GSID=" + deviceName + ", ET200Sp", "HwConfigEt200SpImportHelper" + ex.Message);
                }
            }

            return currentDevice;
        }
    }
}
