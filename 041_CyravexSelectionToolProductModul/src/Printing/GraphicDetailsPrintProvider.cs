/*
 * Builds detailed device-graphic print data for a Device, producing one print object per rack that
 * holds at least one module. Each object pictures every occupied slot and lists the article text
 * and order number of its module and, when present, of a base or terminal accessory. CanPrint
 * accepts a device only if it has plugged modules and the string "ModularDeviceConfigurator"
 * appears among the modules reported for the device or for one of its plugged articles.
 * GetPrintData then builds a label and wraps the per-rack objects in PrintData. Every lookup goes
 * through the shared ServiceHelper.SolutionGraph and services.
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
    internal class GraphicDetailsPrintProvider : ISingleContentPrintProvider
    {
        public string ProviderId => "GraphicDetails";

        public int Sorting => 7;

        /// <summary>
        /// Returns true as soon as one article plugged in the device's racks reports
        /// "ModularDeviceConfigurator" among its modules.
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
            // A device with no module in any rack is rejected before the module lists are queried.
            if (!DeviceHelper.GetModulesPluggedInRacks(ServiceHelper.SolutionGraph, device).Any())
            {
                return false;
            }

            var hasModularDeviceConfigurator =
                ServiceHelper.ProductApplicationService.GetModules(device, ServiceHelper.SolutionGraph)
                    .Contains("ModularDeviceConfigurator");
            // Because || short-circuits, the per-article scan runs only when the device-level list
            // lacks the entry.
            return hasModularDeviceConfigurator || CanArticlePrint(device);
        }

        public PrintData GetPrintData(object printTarget)
        {
            var device = printTarget as Device;
            // A target that is not a Device yields null instead of PrintData.
            if (device == null)
            {
                return null;
            }

            // The label reads "<localized DeviceGraphicsDetails>: <device identifier>", and every
            // rack's print object shares it.
            var identifiableText = $"{ServiceHelper.LocaleText.GetText("DeviceGraphicsDetails")}: {PrintingHelper.GetIdentifiableText(device, ServiceHelper.SolutionGraph)}";

            return new PrintData(CreatePrintData(device, identifiableText), "DetailedDeviceGraphicsData");
        }

        private static IEnumerable<DeviceGraphicPrintObject> CreatePrintData(Device device, string identifiableText)
        {
            var racks = DeviceHelper.GetRacks(ServiceHelper.SolutionGraph, device, false).ToList();
            var devicePrintObjects = new List<DeviceGraphicPrintObject>();

            foreach (var rack in racks)
            {
                // Ordering by SlotPositionInRack keeps pictures in rack order. A rack whose slots
                // are all empty gets no object, so a device with one filled and one empty rack
                // yields a single print object.
                var slots = RackHelper.GetSlots(ServiceHelper.SolutionGraph, rack).OrderBy(slot => slot.SlotPositionInRack).ToList();
                if (slots.Any(slot => SlotHelper.HasModule(ServiceHelper.SolutionGraph, slot)))
                {
                    var devicePrintObject = CreateDevicePrintObject(slots);
                    devicePrintObject.IdentifiableText = identifiableText;
                    devicePrintObjects.Add(devicePrintObject);
                }
            }

            return devicePrintObjects;
        }

        private static DeviceGraphicPrintObject CreateDevicePrintObject(List<Slot> slots)
        {
            // A single meta-info instance serves every slot presenter of this rack.
            var metaInfo = new GraphicMetaInfos(ServiceHelper.SolutionGraph, ServiceHelper.ProductService, ServiceHelper.Logger, ImageTypes.DeviceView);
            var graphicObjects = new List<GraphicObject>();
            // Empty slots are skipped entirely. With slots 1 to 5 and modules in 1 and 3, only two
            // pictures are produced and the gap is not shown.
            foreach (var slot in slots.Where(slot => SlotHelper.HasModule(ServiceHelper.SolutionGraph, slot)))
            {
                var properties = GetModuleProperties(slot);
                var graphicPresenter = GraphicPresenterFactory.GetGraphicPresenter(slot, metaInfo, null);
                var graphicHeight = ProviderHelper.GetHeight(graphicPresenter);
                // The image is exported only when the delegate is invoked. Each iteration declares
                // its own graphicPresenter, so each closure renders its own slot. The "as byte[]"
                // cast gives null if the export returns another type.
                var graphicObject = new GraphicObject(graphicPresenter.AreaSize.Item1, graphicHeight, () => graphicPresenter.ExportImage(ImageEncoders.Png, ImageExportFormats.Bitmap, 96) as byte[])
                {
                    Properties = properties,
                    Slot = slot.Name
                };
                graphicObjects.Add(graphicObject);
            }

            // All graphics of the rack are scaled together by ProviderHelper with the limits 250
            // and 500.
            return new DeviceGraphicPrintObject(ProviderHelper.GetScaledGraphics2D(graphicObjects, 250, 500));
        }

        /// <summary>
        /// Returns the module's entry first, then optionally one accessory entry. Only the first
        /// accessory in the BaseUnit or Terminalmodule group is used, and any further matches are
        /// ignored.
        /// </summary>
        private static IEnumerable<PropertiesObject> GetModuleProperties(Slot slot)
        {
            // The caller only passes slots for which HasModule was true, so a module is expected
            // here.
            var module = SlotHelper.GetModule(ServiceHelper.SolutionGraph, slot);

            var name = ServiceHelper.ProductService.GetArticleText(module.Mlfb, ServiceHelper.CultureService.CurrentCulture, null);
            var mlfb = module.Mlfb;

            var moduleProperties = new PropertiesObject(name, mlfb);

            var baseArticle = ModuleHelper.GetAccessories(ServiceHelper.SolutionGraph, module)
                .FirstOrDefault(accessory => ServiceHelper.ProductService.IsMemberOfArticleGroup(accessory.Mlfb, "BaseUnit") || ServiceHelper.ProductService.IsMemberOfArticleGroup(accessory.Mlfb, "Terminalmodule"));
            if (baseArticle == null)
            {
                return new[] { moduleProperties };
            }

            var baseArticleProperties = new PropertiesObject(ServiceHelper.ProductService.GetArticleText(baseArticle.Mlfb, ServiceHelper.CultureService.CurrentCulture, null),
                baseArticle.Mlfb);

            return new[] { moduleProperties, baseArticleProperties };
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
