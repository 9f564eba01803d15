/*
 * Builds an ET200SP device in the solution graph from an imported hardware-configuration device.
 * ImportDevice creates the rack and slots through Et200SpHelper and records configuration control
 * on the device when the import enables it. It then resolves each module's MLFB the same way for
 * every entry. Accessories go onto the device and shift later SLOT numbers down by one each.
 * Articles that also belong to device type ET200_AL open an extension rack on first use, and their
 * first module is connected to a BA-Send module. Other non-interface modules get a base unit from
 * GetBaseUnit and are skipped without one.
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
    /// Helper for importing ET200SP
    /// </summary>
    public static partial class HwConfigEt200SpImportHelper
    {
        /// <summary>
        /// Upper bound for slot names in the ET200AL extension rack created below.
        /// </summary>
        private const int SlotCount = 16;

        private const string DigitalAuxTerminal = "DigitalAuxTerminal";
        private const string TemperatureCapture = "TemperatureCapture";
        private const string AnalogAuxTerminal = "AnalogAuxTerminal";

        /// <summary>
        /// Yields TemperatureCapture and then AnalogAuxTerminal, freshly on each enumeration.
        /// </summary>
        private static IEnumerable<string> AnalogProperties
        {
            get
            {
                yield return TemperatureCapture;
                yield return AnalogAuxTerminal;
            }
        }

        /// <summary>
        /// Returns the created device; unknownGsdFiles is always handed back as a new empty list by
        /// this method.
        /// </summary>
        public static Device ImportDevice(HwConfigImportDevice device, ISolutionGraph solutionGraph, 
            IProductService productService, Project project, IKeyValueContainer<string, object> importPropertyDataList, 
            CultureInfo currentCulture, out List<string> unknownGsdFiles)
        {
            var accessoryList = new List<string> { "Accessory" };
            Device currentDevice = new Device("", "ET200_SP");
            unknownGsdFiles = new List<string>();
            // Becomes true once a module in both the Profibus and Interfacemodule groups is
            // placed, after which GSD ids are resolved with the blanked lookup.
            var orderSelect = false;

            currentDevice.Name = device.DeviceName.Trim();
            // Read Slots with Network Modules
            List<string> networkSlots = HwConfigImportHelper.GetNetworkSlots(device);
            ProjectHelper.AddDevice(solutionGraph, project, currentDevice);

            Rack rack = Et200SpHelper.CreateRackAndSlots(currentDevice, solutionGraph);
            var currentSlotPosition = -1;
            // Number of device accessories added so far, subtracted from each SLOT because
            // accessories occupy no slot in the rack.
            var slotOffset = 0;
            // Stays null until the first ET200AL article is found, so at most one extension rack
            // is created per device.
            Rack secondRack = null;

            // Configuration control counts as on only when the device property is exactly "1".
            var cableIsOnline = device.Properties.ContainsKey("configuration control") &&
                                device.Properties.GetKeyValue("configuration control") as string == "1";

            if (cableIsOnline)
            {
                currentDevice.Properties.Add(new KeyValuePair<string, object>("ConfigurationControl", bool.TrueString));
            }

            foreach (var module in device.Modules)
            {
                var deviceName = string.Empty;
                var mlfb = string.Empty;
                var isOnlineModule = false;
                var isSecondRack = false;
                try
                {
                    // Example: after one accessory has been added, a module with SLOT 5 is placed
                    // at position 4. A non-numeric SLOT makes Convert.ToInt32 throw, which the
                    // catch below logs.
                    var slotPositionCorrectedByBaseUnit = Convert.ToInt32(module.Properties.GetKeyValue("SLOT") as string ?? "0") - slotOffset;
                    // The uncorrected SLOT is used only for naming the slots of the extension
                    // rack.
                    var slotPosition = Convert.ToInt32(module.Properties.GetKeyValue("SLOT") as string ?? "0");

                    var slotMlfb = module.Properties.GetKeyValue("MLFB") as string;
                    if (slotMlfb == null)
                        continue;

                    // Identifiers accepted by Mlfbs.Check in either mode are formatted as order
                    // numbers; anything else is treated as a GSD id.
                    if (Mlfbs.Check(slotMlfb.Trim(), true) || Mlfbs.Check(slotMlfb.Trim(), false))
                    {
                        mlfb = HwConfigImportHelper.FormatMlfbForTst(slotMlfb.Trim());
                    }
                    else
                    {
                        if (orderSelect)
                        {
                            mlfb = productService.GetMlfbByGsdIdBlanked(currentDevice.DeviceTypeId, slotMlfb);
                        }
                        else if (slotMlfb.Contains("Servermodule"))
                        {
                            // Identifiers containing "Servermodule" map directly to this fixed
                            // article number, with no product-service lookup.
                            mlfb = "6ES7193-6PA00-0AA0";
                        }
                        else
                        {
                            // deviceName is still empty here, so the raw identifier is looked up;
                            // when that yields null, the identifier with spaces removed is used.
                            mlfb = productService.GetMlfbByGsdId(currentDevice.DeviceTypeId,
                                string.IsNullOrEmpty(deviceName) ? slotMlfb : deviceName)
                                ?? slotMlfb.Replace(" ", "");
                        }
                    }

                    if (mlfb == null)
                    {
                        var logger = ServiceLocator.Current.GetInstance<ILogger>();
                        logger.Info("MLFB == null! GSID=" + deviceName + ", ET200Sp", "HwConfigEt200SpImportHelper");
                    }
                    else
                    {
                        if (!HwConfigImportHelper.MlfbIsInSelectionTool(mlfb, productService))
                        {
                            var logger = ServiceLocator.Current.GetInstance<ILogger>();
                            logger.Info("MLFB == " + mlfb + "not in Selection Tool, ET200Sp", "HwConfigEt200SpImportHelper");
                        }
                        else
                        {
                            // Compares corrected positions, so consecutive entries that map to the
                            // same slot after accessories are subtracted are skipped.
                            if (currentSlotPosition != slotPositionCorrectedByBaseUnit)
                            {
                                var article_groups = productService.GetArticleGroupNames(mlfb).ToList();
                                if (article_groups.Any())
                                {
                                    if (article_groups.Any(accessoryList.Contains))
                                    {
                                        // The fixed article number used for server modules is
                                        // neither added as an accessory nor counted in slotOffset.
                                        if (mlfb != "6ES7193-6PA00-0AA0")
                                        {
                                            solutionGraph.CreateAccessory(currentDevice, mlfb);
                                            slotOffset = slotOffset + 1;
                                        }
                                    }
                                    else
                                    {
                                        // if the DeviceType is ET200AL create a new rack
                                        var deviceTypeOfModule = productService.GetDeviceTypesForArticle(mlfb).Any(dt => dt.Name == "ET200_AL");
                                        // Articles assigned to device type ET200_AL are placed
                                        // without a base unit and move the import onto the
                                        // extension rack.
                                        if (deviceTypeOfModule)
                                        {
                                            isOnlineModule = true;
                                            if (null == secondRack)
                                            {
                                                // The extension rack is not proposed for ordering
                                                // and is created only for the first such article.
                                                secondRack = new Rack("ET-200AL-Rack")
                                                {
                                                    IsOrder = false,
                                                    ProposedOrderQuantity = 0,
                                                    RackType = "Extension"
                                                };

                                                List<Slot> createdSlots = new List<Slot>();
                                                
                                                // Example: if the first ET200AL article has SLOT 12,
                                                // slots named "12" to "15" are created; with SLOT 16
                                                // or more the rack gets no slots and the module is
                                                // dropped.
                                                for (var i = slotPosition; i < HwConfigEt200SpImportHelper.SlotCount; i++)
                                                {
                                                    createdSlots.Add(SolutionFactory.CreateSlot(Convert.ToString(i)));
                                                }

                                                RackHelper.AddSlot(solutionGraph, secondRack, createdSlots.ToArray());
                                                // The rack is attached at index 0, and all later
                                                // modules of the device go into it because rack is
                                                // reassigned.
                                                DeviceHelper.AddRack(solutionGraph, currentDevice, secondRack, 0);
                                                rack = secondRack;
                                                isSecondRack = true;
                                            }
                                        }

                                        // The slot is looked up by the corrected position; no slot
                                        // there drops the module without updating
                                        // currentSlotPosition.
                                        Slot slot = solutionGraph.GetSlot(rack, slotPositionCorrectedByBaseUnit);
                                        if (null == slot)
                                        {
                                            continue;
                                        }

                                        var createModule = solutionGraph.CreateModule(slot, mlfb);
                                        SolutionProductHelper.SetNetworkInterfacesAndPortsToArticle(createModule, solutionGraph, productService);

                                        // Modules in a slot listed as a network slot, or in the
                                        // Interfacemodule group, are connected to the imported
                                        // network.
                                        if (networkSlots.Contains(slot.Name) || article_groups.Contains("Interfacemodule"))
                                        {
                                            HwConfigImportHelper.ConnectNetwork(device, createModule, solutionGraph);
                                            if (article_groups.Contains("Profibus") && article_groups.Contains("Interfacemodule"))
                                            {
                                                orderSelect = true;
                                            }
                                        }

                                        if (!article_groups.Contains("Interfacemodule") && !isOnlineModule)
                                        {
                                            // Every module that is neither an interface module nor
                                            // an ET200AL article gets a base unit chosen from the
                                            // import settings and its article groups.
                                            var baseUnit = GetBaseUnit(currentDevice, createModule, slot, article_groups.ToList(), importPropertyDataList, productService,
                                                solutionGraph,
                                                currentCulture);

                                            // Without a base unit the module stays plugged but
                                            // gets no base unit accessory, and currentSlotPosition
                                            // is not updated.
                                            if (string.IsNullOrEmpty(baseUnit))
                                            {
                                                continue;
                                            }

                                            solutionGraph.CreateAccessory(createModule, baseUnit);
                                        }

                                        if (isSecondRack)
                                        {
                                            // Only the first ET200AL module is connected, from the
                                            // first plugged module in the BA-Send group if there
                                            // is one.
                                            var sendModule = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(currentDevice, "BA-Send",
                                                    solutionGraph, productService).FirstOrDefault();

                                            if (null != sendModule)
                                            {
                                                var connection = SolutionFactory.CreateEt200AlConnection("0", "0");
                                                connection.SetBooleanProperty("AutoGenerate", false);
                                                ConnectionHelper.Add(solutionGraph, connection, sendModule, createModule);
                                            }
                                            isSecondRack = false;
                                        }

                                        // Records the corrected position of the module just placed
                                        // for the duplicate check of the next entry.
                                        currentSlotPosition = slotPositionCorrectedByBaseUnit;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The exception and a summary line are both logged at info level, and the loop
                    // continues with the next module.
                    var logger = ServiceLocator.Current.GetInstance<ILogger>();
                    logger.Info(ex,ex);
                    logger.Info("MLFB == null! GSID=" + deviceName + ", ET200Sp", "HwConfigEt200SpImportHelper");
                }
            }
            
            return currentDevice;
        }
    }
}
