/*
 * Fills in the attribute values of AutomationML export objects from selection-tool articles,
 * devices and the solution graph. These objects are device items, devices, racks, communication
 * interfaces and subnets. Each public Add method writes names, type names, type identifiers,
 * position numbers and built-in flags onto the object it is given, and returns nothing. Display
 * names come from GetEncodingModuleName, which looks up the product service's English text for an
 * order code and filters it. Type identifiers are built by putting an "OrderNumber:",
 * "System:Device." or "System:Rack." prefix before a looked-up value. Module positions come from
 * slots in the solution graph, and network-transition devices take their identifier from the
 * device's first module.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Platform.AutomationMl.Model;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl;
using Device = Cyravex.Business.SelectionTool.Model.Device;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Helpers
{
    internal static class AutomationMlAttributesHelper
    {
        #region Properties

        private const string DefaultLanguage = "en";
        /// <summary>
        /// Greedy pattern that captures everything between the first '[' and the last ']';
        /// Regex.Split keeps the captured text as its own element in the result.
        /// </summary>
        private const string HeadModuleTypeNamePattern = @"\[(.*)\]";

        #endregion

        #region Methods

        public static void AddAccessoryPropertyValues(ISolutionGraph solutionGraph, IProductService productService, IDeviceItem accessoryItem, Article article, int position)
        {
            accessoryItem.Name = GetEncodingModuleName(productService, article.Mlfb);
            string amlTypeIdentifier = AutomationMlStructureHelper.GetAmlArticleTypeIdentifier(article, productService);
            // Uses the AML type identifier from the structure helper, or the article's order
            // number when that is null or empty; the bus adapter and module methods use the same
            // fallback.
            string typeIdentifier = string.IsNullOrEmpty(amlTypeIdentifier) ? AutomationMlStructureHelper.GetOrderNumber(article.Mlfb) : amlTypeIdentifier;

            accessoryItem.TypeIdentifier = string.Format("{0}{1}", "OrderNumber:", typeIdentifier);
            accessoryItem.PositionNumber = position;
            accessoryItem.DeviceItemType = "Accessory";
        }

        public static void AddBusAdapterPropertyValues(ISolutionGraph solutionGraph, IProductService productService, IDeviceItem moduleItem, Article article)
        {
            // Bus adapters get a fixed position number and, unlike modules, take no slot position
            // from the solution graph.
            moduleItem.PositionNumber = AutomationMlConstants.Attributes.Values.DefaultBusAdapterPositionNumber;
            moduleItem.Name = GetEncodingModuleName(productService, article.Mlfb);
            moduleItem.TypeName = GetEncodingModuleName(productService, article.Mlfb);
            moduleItem.BuiltIn = false;
            string amlTypeIdentifier = AutomationMlStructureHelper.GetAmlArticleTypeIdentifier(article, productService);
            string typeIdentifier = string.IsNullOrEmpty(amlTypeIdentifier) ? AutomationMlStructureHelper.GetOrderNumber(article.Mlfb) : amlTypeIdentifier;
            moduleItem.TypeIdentifier = string.Format("{0}{1}", "OrderNumber:", typeIdentifier);
        }

        public static void AddCommunicationPropertyValues(ICommunicationInterface communicationInterface, NetworkInterface networkInterface)
        {
            communicationInterface.BuiltIn = true;
            communicationInterface.Label = string.Format("{0}", networkInterface.Name);
        }

        public static void AddDevicePropertyValues(IDevice device, string deviceType)
        {
            // A device type counts as IPC when it is one of the IPC import mapping keys; an IPC
            // identifier is used as stored, while any other gets the "System:Device." prefix.
            bool isIpc = AutomationMlMappings.IpcImportTypes.Select(p => p.Key).Any(p => p.Equals((deviceType)));
            string deviceTypeIdentifierValue = GetDeviceTypeIdentifierValue(deviceType, isIpc);
            // A device type with no mapping leaves the device's TypeIdentifier unchanged.
            if (string.IsNullOrEmpty(deviceTypeIdentifierValue))
            {
                return;
            }

            string systemDevice = !isIpc ? "System:Device." + deviceTypeIdentifierValue : deviceTypeIdentifierValue;
            device.TypeIdentifier = string.IsNullOrEmpty(deviceTypeIdentifierValue) ? null : systemDevice;
        }

        public static void AddHeadModulePropertyValues(IProductService productService, Device device, IDeviceItem deviceItem, Article article)
        {
            if (AutomationMlStructureHelper.IsImModule(productService, article))
            {
                deviceItem.DeviceItemType = "HeadModule";
            }

            // When an article is both an IM and a CPU module, this check runs second, so "CPU" is
            // the type that remains.
            if (AutomationMlStructureHelper.IsCpuModule(productService, article))
            {
                deviceItem.DeviceItemType = "CPU";
            }


            // For a device name such as "ET200 [IM155]", the split gives "ET200 ", "IM155" and an
            // empty string, so Name becomes "ET200 " with its trailing space and TypeName becomes
            // "IM155". Without brackets, the whole device name is used and TypeName comes from the
            // article's order-code text.
            if (Regex.IsMatch(device.Name, HeadModuleTypeNamePattern))
            {
                List<string> splittedName = Regex.Split(device.Name, HeadModuleTypeNamePattern).ToList();

                if (splittedName.Any())
                {
                    deviceItem.Name = splittedName[0];
                }

                if (splittedName.Count >= 2)
                {
                    deviceItem.TypeName = splittedName[1];
                }
            }
            else
            {
                deviceItem.Name = device.Name;
                deviceItem.TypeName = GetEncodingModuleName(productService, article.Mlfb);
            }
        }

        public static void AddModulePropertyValues(ISolutionGraph solutionGraph, IProductService productService, IDeviceItem moduleItem, Article article)
        {
            var slot = solutionGraph.GetSlot(article);
            if (null != slot)
            {
                // Slot names that parse as integers give the position directly, and otherwise the
                // slot's rack position is used. For example, slot "4" for a module whose text is
                // "DI16" gives Name and TypeName "DI16_4".
                int position = TryParseSlotNameAsPostion(slot);
                moduleItem.PositionNumber = position;
                moduleItem.Name = string.Format("{0}_{1}", GetEncodingModuleName(productService, article.Mlfb), position);
                moduleItem.TypeName = string.Format("{0}_{1}", GetEncodingModuleName(productService, article.Mlfb), position);
            }
            else
            {
                // Articles with no slot get position 0 and a name with no position suffix.
                moduleItem.PositionNumber = 0;
                moduleItem.Name = string.Format("{0}", GetEncodingModuleName(productService, article.Mlfb));
                moduleItem.TypeName = string.Format("{0}", GetEncodingModuleName(productService, article.Mlfb));
            }
            moduleItem.BuiltIn = false;
            string amlTypeIdentifier = AutomationMlStructureHelper.GetAmlArticleTypeIdentifier(article, productService);
            string typeIdentifier = string.IsNullOrEmpty(amlTypeIdentifier) ? AutomationMlStructureHelper.GetOrderNumber(article.Mlfb) : amlTypeIdentifier;
            // The "DeviceTag" property is copied only when it is a string; a value of any other
            // type gives null.
            moduleItem.PlantDesignation = article.GetProperty("DeviceTag") as string;
            moduleItem.TypeIdentifier = string.Format("{0}{1}", "OrderNumber:", typeIdentifier);
        }

        public static void AddNetworkTransitionPropertyValues(IProductService productService, ISolutionGraph solutionGraph, IDevice device, Device tstDevice)
        {
            string amlNetworkTransitionIdentifier = GetAmlNetworkTransitionIdentifier(productService, solutionGraph, tstDevice);
            string systemDevice = "System:Device." + amlNetworkTransitionIdentifier;
            device.TypeIdentifier = string.IsNullOrEmpty(systemDevice)
                                        ? null
                                        : systemDevice;
        }

        public static void AddNetworkTransitionRackPropertyValues(IProductService productService, ISolutionGraph solutionGraph, Device device, Rack rack, int rackNumber,DeviceItem rackItem)
        {
            rackItem.Name = string.Format("{0}_{1}", GetEncodingModuleName(productService, rack.Mlfb), rackNumber);

            // The rack reuses the device's network transition identifier with a "System:Rack."
            // prefix, then gets the common rail defaults.
            rackItem.TypeIdentifier = "System:Rack." + GetAmlNetworkTransitionIdentifier(productService, solutionGraph, device);

            AddRackPropertyValues(rackNumber, rackItem);
        }

        public static void AddRackPropertyValues(IProductService productService, Article rack, int rackNumber, IDeviceItem rackItem)
        {
            rackItem.Name = string.Format("{0}_{1}", GetEncodingModuleName(productService, rack.Mlfb), rackNumber);
            rackItem.TypeIdentifier = string.Format("{0}{1}", "OrderNumber:", AutomationMlStructureHelper.GetOrderNumber(rack.Mlfb));

            AddRackPropertyValues(rackNumber, rackItem);
        }

        /// <summary>
        /// Rail defaults shared by both rack variants: PositionNumber equals the rack number, and
        /// the callers add the "_rackNumber" suffix to the name.
        /// </summary>
        public static void AddRackPropertyValues(int rackNumber, IDeviceItem rackItem)
        {
            rackItem.TypeName = "Rail";
            rackItem.BuiltIn = false;
            rackItem.PositionNumber = rackNumber;
        }

        public static void AddSignalBoardPropertyValues(DeviceItem deviceItem)
        {
            deviceItem.PositionNumber = 3;
        }

        public static void AddSubnetPropertyValues(IProductService productService, ISubnet subnet)
        {
            // Replaces the subnet name with the filtered English text looked up for the current
            // name; a null or empty name becomes null.
            subnet.Name = string.Format("{0}", GetEncodingModuleName(productService, subnet.Name));
        }

        private static string GetAmlNetworkTransitionIdentifier(IProductService productService, ISolutionGraph solutionGraph, Device tstDevice)
        {
            // Only the first module returned for the device decides the identifier; a device with
            // no modules gives an empty string, so nothing follows the caller's prefix.
            var module = DeviceHelper.GetModules(solutionGraph, tstDevice, false).FirstOrDefault();

            if (null == module)
            {
                return string.Empty;
            }

            // Modules of device type "AsInterface" map to "LINKS/DPASi", and any other module maps
            // to "LINKS/IePb".
            if (!productService.IsMemberOfDeviceType(module.Mlfb, "AsInterface"))
            {
                return "LINKS/IePb";
            }

            return "LINKS/DPASi";
        }

        private static string GetDeviceTypeIdentifierValue(string deviceType, bool isIpc)
        {
            // Looks up the mapped value by exact key match; when no key matches, FirstOrDefault
            // gives a default pair whose Value is null.
            return isIpc
                       ? AutomationMlMappings.IpcExportTypes.FirstOrDefault(tiaPortalDeviceType => tiaPortalDeviceType.Key == deviceType).Value
                       : AutomationMlMappings.DeviceTypes.FirstOrDefault(tiaPortalDeviceType => tiaPortalDeviceType.Key == deviceType).Value;
        }

        public static string GetEncodingModuleName(IProductService productService, string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return null;
            }
            // The text is always requested in the English culture, whatever the current culture
            // is, and is then passed through the module-name filter.
            return AutomationMlEncoding.FilterModuleName(string.Format("{0}", productService.GetIdText(input, new System.Globalization.CultureInfo(DefaultLanguage), false)));
        }

        private static int TryParseSlotNameAsPostion(Slot slot)
        {
            int position;
            // Fallback example: a slot named "X1" does not parse, so its SlotPositionInRack is
            // returned.
            if (!int.TryParse(slot.Name, out position))
            {
                return slot.SlotPositionInRack;
            }
            return position;
        }

        #endregion
    }
}
