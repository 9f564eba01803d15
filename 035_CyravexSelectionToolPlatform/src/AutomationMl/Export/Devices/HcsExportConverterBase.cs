/*
 * Builds the AutomationML device-item tree for an HCS device. The first rack of the device becomes
 * a single rack item, and the filled slots of all its racks become child items numbered in the
 * order they are visited. The first filled slot becomes the HCS head module, whose network
 * interfaces come from the module in the following slot. The second becomes the CIM item, with one
 * child per directly attached accessory, and later slots become ordinary module items renamed by
 * position. Subclasses supply only the type digit, which is spliced into the device name and order
 * number.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections;
using Cyravex.SelectionTool.Platform.AutomationMl.Helpers;
using Cyravex.SelectionTool.Platform.AutomationMl.Model;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl;
using Device = Cyravex.Business.SelectionTool.Model.Device;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Export.Devices
{
    internal abstract class HcsExportConverterBase : ExportConverterBase
    {
        private const string HeadModuleName = "Head module for CIM-PN";
        private const string HeadModuleFirmwareVersion = "V2.0";
        private const string HeadModuleModuleName = "HeadModule";

        protected HcsExportConverterBase(
            ISolutionGraph solutionGraph,
            IProductService productService,
            ProfibusSystemCounter profibusSystemCounter
        ) : base(solutionGraph, productService, profibusSystemCounter)
        {
        }

        protected abstract string HcsTypeNumber { get; }

        /// <summary>
        /// Only filled slots are numbered. An empty slot is skipped without advancing slotCounter,
        /// and the counter keeps running across racks, so the third filled slot overall gets
        /// position 2 however many empty slots come before it. The collected list replaces the rack
        /// item's InternalElement, so callers must pass in the rack's existing elements to keep
        /// them.
        /// </summary>
        protected void AddDeviceItems(Device device, IEnumerable<Rack> racks, DeviceItem hcsRack,
            List<AutomationMlModelBase> rackElements)
        {
            var slotCounter = 0;
            foreach (var rack in racks)
            {
                foreach (var slot in RackHelper.GetSlots(SolutionGraph, rack))
                {
                    var module = SlotHelper.GetModule(SolutionGraph, slot);
                    if (null == module)
                    {
                        continue;
                    }

                    var item = CreateDeviceItem(device, module, slotCounter);
                    rackElements.Add(item);
                    ++slotCounter;
                }
            }
            hcsRack.InternalElement = rackElements.ToArray();
        }

        protected DeviceItem CreateCimModuleItem(Device device, Module module)
        {
            var cimModule = AutomationMlFactory.CreateDeviceItem(HeadModuleName);
            cimModule.PositionNumber = 1;
            cimModule.BuiltIn = true;
            // Creates one child per article directly attached to the module; with none,
            // InternalElement becomes an empty array.
            var moduleItems = ArticleHelper.GetDirectArticles(SolutionGraph, module)
                .Select(accessory => CreateAccessoryItem(device, accessory));
            cimModule.InternalElement = moduleItems.ToArray();
            return cimModule;
        }

        private DeviceItem CreateAccessoryItem(Device device, Article accessory)
        {
            // The localized article text is used only when Name is null; an empty name is kept as
            // it is.
            var item = AutomationMlFactory.CreateDeviceItem(accessory.Name ?? 
                ProductService.GetArticleText(accessory.Mlfb, CultureInfo.CurrentCulture, device.DeviceTypeId));
            var articleTypeIdentifier = AutomationMlStructureHelper.GetAmlArticleTypeIdentifier(accessory, ProductService);
            // Prefers the AML article type identifier and derives the order number from the Mlfb
            // only when that identifier is null or empty.
            string orderNumer = string.IsNullOrEmpty(articleTypeIdentifier)
                ? AutomationMlStructureHelper.GetOrderNumber(accessory.Mlfb)
                : articleTypeIdentifier;
            item.TypeIdentifier = $"OrderNumber:{orderNumer}";
            item.PositionNumber = 2;
            item.BuiltIn = false;
            // Every accessory gets position 2 and a firmware string made of a slash and the HCS
            // name, for example /HCS4200.
            item.FirmwareVersion = $"/{GetHcsName()}";
            return item;
        }

        /// <summary>
        /// Chooses the builder by position: 0 gives the HCS head module, 1 the CIM item, and
        /// anything higher an ordinary module item whose name suffix is replaced by the position.
        /// The final PositionNumber assignment overrides whatever position the builder set.
        /// </summary>
        protected DeviceItem CreateDeviceItem(Device device, Module module, int slotCounter)
        {
            DeviceItem item;
            switch (slotCounter)
            {
                case 0:
                    {
                        item = CreateHeadModule(device, module);
                        break;
                    }
                case 1:
                    {
                        item = CreateCimModuleItem(device, module);
                        break;
                    }
                default:
                    {
                        item = CreateModuleItem(device, module);
                        item.Name = GetCorrectName(slotCounter, item.Name);
                        break;
                    }
            }
            item.PositionNumber = slotCounter;
            return item;
        }

        protected DeviceItem CreateHeadModule(Device device, Module module)
        {
            // The name and type come from the HCS type alone, for example HCS4300 with
            // TypeIdentifier OrderNumber:6BK1943-1AA00-0AA*, and not from the module in the slot.
            var headModule = AutomationMlFactory.CreateDeviceItem(GetHcsName());
            headModule.BuiltIn = false;
            headModule.TypeIdentifier = GetHcsMlfb();
            headModule.TypeName = GetHcsName();
            headModule.PositionNumber = 0;
            headModule.DeviceItemType = HeadModuleModuleName;
            headModule.FirmwareVersion = HeadModuleFirmwareVersion;

            // Network interfaces are read from the module in the next slot rather than from this
            // slot's module, and are then attached as the head item's IO system.
            var cimModule = GetCimModule(module);
            var networkInterfaces = GetNetworkInterfaces(cimModule).ToList();
            AddModuleIoSystem(device, headModule, networkInterfaces);

            return headModule;
        }

        protected DeviceItem CreateRackItem(Device device, Article rack, int rackNumber)
        {
            var item = AutomationMlFactory.CreateDeviceItem(rack.Name);

            AutomationMlAttributesHelper.AddRackPropertyValues(ProductService, rack, rackNumber, item);
            // Rack attributes are written first, and the type identifier is then adjusted for the
            // device.
            ChangeRackTypeIdentifier(device, item);
            return item;
        }

        /// <summary>
        /// Returns null when the module has no slot or that slot has no successor; otherwise
        /// returns whatever module the successor slot holds.
        /// </summary>
        private Module GetCimModule(Module module)
        {
            var slot = SolutionGraph.GetSlot(module);
            if (null == slot)
            {
                return null;
            }
            var cimSlot = SlotHelper.GetSuccessorSlot(SolutionGraph, slot);
            if (null == cimSlot)
            {
                return null;
            }
            return SlotHelper.GetModule(SolutionGraph, cimSlot);
        }

        /// <summary>
        /// Keeps everything up to and including the last underscore and appends the position. For
        /// example, "Module_7" with 3 becomes "Module_3". With no underscore, LastIndexOf gives -1,
        /// the whole name is removed and the result is just "3". typeName must not be null.
        /// </summary>
        protected static string GetCorrectName(int newPositionNumber, string typeName)
        {
            int firstIndex = typeName.LastIndexOf("_", StringComparison.Ordinal) + 1;
            int lastIndex = typeName.Length;
            return $"{typeName.Remove(firstIndex, lastIndex - firstIndex)}{newPositionNumber}";
        }

        private string GetHcsMlfb()
        {
            return $"OrderNumber:6BK194{HcsTypeNumber}-1AA00-0AA*";
        }

        private string GetHcsName()
        {
            return $"HCS4{HcsTypeNumber}00";
        }

        protected override IEnumerable<DeviceItem> GetRackDeviceItems(Device device, bool exportAccessories)
        {
            // Every rack of the device is used for slot numbering, but only the first becomes the
            // exported rack item; with no racks, nothing is exported.
            var racks = DeviceHelper.GetArticles<Rack>(SolutionGraph, device, false).ToList();
            var rack = racks.FirstOrDefault();
            if (null == rack)
            {
                return Enumerable.Empty<DeviceItem>();
            }
            var hcsRack = CreateRackItem(device, rack, 0);
            // Starting from the rack item's existing elements makes AddDeviceItems append the
            // modules after them rather than discard them.
            var rackElements = hcsRack.Elements.ToList();

            AddDeviceItems(device, racks, hcsRack, rackElements);

            // Exactly one rack item is returned, however many racks the device has.
            return hcsRack.Yield();
        }
    }
}
