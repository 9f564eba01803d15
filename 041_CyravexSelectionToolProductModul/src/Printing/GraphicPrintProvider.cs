/*
 * Builds device-graphic print data for a Device, with one print object per rack that holds at
 * least one module. Device types listed by DeviceTypes.IndustrialCommunication.GetAllScalance get
 * a single picture of the whole rack. Other devices get one picture per slot, from the first slot
 * up to the last occupied one, including empty slots in between. CanPrint uses the same gate as
 * the details provider: the device needs plugged modules plus a "ModularDeviceConfigurator" entry
 * for the device or for a plugged article. GetPrintData labels the result and wraps it under
 * "DeviceGraphicsData".
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Printing;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
using Cyravex.Base.SelectionTool.Printing;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Printing.ValueObjects;
using Cyravex.Windows;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Printing
{
    internal class GraphicPrintProvider : ISingleContentPrintProvider
    {
        public string ProviderId => "GraphicPrint";

        public int Sorting => 6;

        /// <summary>
        /// Returns true for the first plugged article whose module list contains
        /// "ModularDeviceConfigurator".
        /// </summary>
        private static bool CanArticlePrint(Device device)
        {
            return DeviceHelper.GetArticlesPluggedInRacks(ServiceHelper.SolutionGraph, device)
                .Any(article => ServiceHelper.ProductApplicationService.GetModules(article.Mlfb, false)
                    .Contains("ModularDeviceConfigurator"));
        }

        public bool CanPrint(object printTarget)
        {
            if (!(printTarget is Device))
            {
                return false;
            }

            var device = (Device)printTarget;
            // The device-level list is fetched before the emptiness check, but its result only
            // matters when modules are present.
            var hasModularDeviceConfigurator =
                ServiceHelper.ProductApplicationService.GetModules(device, ServiceHelper.SolutionGraph)
                    .Contains("ModularDeviceConfigurator");

            var hasAnyModules = DeviceHelper.GetModulesPluggedInRacks(ServiceHelper.SolutionGraph, device).Any();
            if (!hasAnyModules)
            {
                return false;
            }
            // The per-article scan runs only if the device-level check failed.
            return hasModularDeviceConfigurator || CanArticlePrint(device);
        }

        /// <summary>
        /// Racks for which GetPrintObject returns null are dropped. Each kept object receives the
        /// same identifiableText.
        /// </summary>
        public IEnumerable<DeviceGraphicPrintObject> CreateDeviceGraphicsPrintObjects(Device device,
            string identifiableText)
        {
            var racks = DeviceHelper.GetRacks(ServiceHelper.SolutionGraph, device, false).ToList();
            var devicePrintObjects = new List<DeviceGraphicPrintObject>();

            foreach (var rack in racks)
            {
                // The device type decides between whole-rack and per-slot rendering.
                var printObject = GetPrintObject(device.DeviceTypeId, rack);
                if (printObject != null)
                {
                    printObject.IdentifiableText = identifiableText;
                    devicePrintObjects.Add(printObject);
                }
            }

            return devicePrintObjects;
        }

        private DeviceGraphicPrintObject GetPrintObject(string deviceType, Rack rack)
        {
            var slots = RackHelper.GetSlots(ServiceHelper.SolutionGraph, rack).OrderBy(slot => slot.SlotPositionInRack).ToList();
            // A rack whose slots are all empty yields null and is left out of the print.
            if (!slots.Any(slot => SlotHelper.HasModule(ServiceHelper.SolutionGraph, slot)))
            {
                return null;
            }

            // Device types in this list bypass per-slot pictures and are rendered as one rack
            // image.
            if (DeviceTypes.IndustrialCommunication.GetAllScalance().Contains(deviceType))
            {
                return CreateRackPrintObject(rack);
            }

            return CreateSlotsPrintObject(slots);
        }

        /// <summary>
        /// Renders the whole rack as one GraphicObject tagged with the rack name, without article
        /// properties.
        /// </summary>
        private static DeviceGraphicPrintObject CreateRackPrintObject(Rack rack)
        {
            var metaInfo = new GraphicMetaInfos(ServiceHelper.SolutionGraph, ServiceHelper.ProductService,
                ServiceHelper.Logger, ImageTypes.DeviceView);
            var graphicObjects = new List<GraphicObject>();

            var graphicPresenter = GraphicPresenterFactory.GetGraphicPresenter(rack, metaInfo, null);
            var graphicHeight = ProviderHelper.GetHeight(graphicPresenter);
            var graphicObject = new GraphicObject(
                graphicPresenter.AreaSize.Item1,
                graphicHeight,
                () => graphicPresenter.ExportImage(ImageEncoders.Png, ImageExportFormats.Bitmap, 96) as byte[]
            )
            {
                Slot = rack.Name
            };
            graphicObjects.Add(graphicObject);

            // Scaling uses the same 1D call and limit 550 as the per-slot path.
            return new DeviceGraphicPrintObject(ProviderHelper.GetScaledGraphics1D(graphicObjects, 550));
        }

        private static DeviceGraphicPrintObject CreateSlotsPrintObject(List<Slot> slots)
        {
            var metaInfo = new GraphicMetaInfos(ServiceHelper.SolutionGraph, ServiceHelper.ProductService,
                ServiceHelper.Logger, ImageTypes.DeviceView);
            var graphicObjects = new List<GraphicObject>();
            foreach (var slot in slots)
            {
                // The loop stops at the first empty slot with no occupied slot after it. With
                // slots 1 to 5 and modules in 1 and 3, slots 1, 2 and 3 are pictured, and the loop
                // breaks at 4. Leading and inner gaps stay, and trailing empty slots are cut off.
                if (!slots.Where(item => item.SlotPositionInRack > slot.SlotPositionInRack)
                        .Any(item => SlotHelper.HasModule(ServiceHelper.SolutionGraph, item)) && !SlotHelper.HasModule(ServiceHelper.SolutionGraph, slot))
                {
                    break;
                }
                // Empty slots that pass the check also get a presenter, so gaps appear in the
                // picture.
                var graphicPresenter = GraphicPresenterFactory.GetGraphicPresenter(slot, metaInfo, null);
                var graphicHeight = ProviderHelper.GetHeight(graphicPresenter);
                // Export is deferred until the delegate runs, and each closure holds its own
                // iteration's presenter.
                var graphicObject = new GraphicObject(
                    graphicPresenter.AreaSize.Item1,
                    graphicHeight,
                    () => graphicPresenter.ExportImage(ImageEncoders.Png, ImageExportFormats.Bitmap, 96) as byte[]
                )
                {
                    Slot = slot.Name
                };
                graphicObjects.Add(graphicObject);
            }

            return new DeviceGraphicPrintObject(ProviderHelper.GetScaledGraphics1D(graphicObjects, 550));
        }

        public PrintData GetPrintData(object printTarget)
        {
            // A target that is not a Device yields null.
            var device = printTarget as Device;
            if (device == null)
            {
                return null;
            }

            // The label reads "<localized DeviceGraphics>: <device identifier>".
            var identifiableText =
                $"{ServiceHelper.LocaleText.GetText("DeviceGraphics")}: {PrintingHelper.GetIdentifiableText(device, ServiceHelper.SolutionGraph)}";

            return new PrintData(CreateDeviceGraphicsPrintObjects(device, identifiableText), "DeviceGraphicsData");
        }

        /// <summary>
        /// This provider is always preselected.
        /// </summary>
        public bool IsDefaultSelected()
        {
            return true;
        }
    }
}
