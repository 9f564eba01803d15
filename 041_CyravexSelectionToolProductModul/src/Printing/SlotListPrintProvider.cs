/*
 * Builds the device parts list print content. It applies to a Device whose racks hold articles and
 * which is tied to the "ModularDeviceConfigurator" module, either itself or through one of those
 * articles. Each rack's slots are walked in position order. Each module gets one row, each direct
 * accessory of that module gets one row, and each empty slot with no filled slot after it gets one
 * row. Localized texts come from services resolved once in the constructor, while rack and slot
 * lookups also use the static ServiceHelper.
 */
namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Printing
{
    using System.Collections.Generic;
    using System.Linq;
    using Base.Text;
    using Business.SelectionTool.Model;
    using Business.SelectionTool.Services;
    using Core;
    using ServiceLocation;
    using ValueObjects;
    using Base.Printing;
    using Base.SelectionTool.Printing;
    using Collections.Generic;
    using Text;
    internal class SlotListPrintProvider : ISingleContentPrintProvider
    {
        private IProductService _productService;
        private ISolutionGraph _solutionGraph;
        private ITextAppComponent _textAppComponent;

        /// <summary>
        /// Services are resolved here, so CanPrint and the row builders depend on the
        /// ServiceLocator being configured before construction.
        /// </summary>
        public SlotListPrintProvider()
        {
            DefineServices();
        }

        public string ProviderId => "SlotList";

        public int Sorting => 8;

        /// <summary>
        /// True when any article plugged into the device's racks is itself assigned to the
        /// "ModularDeviceConfigurator" module; CanPrint falls back to this when the device as a
        /// whole is not.
        /// </summary>
        private static bool CanArticlePrint(Device device)
        {
            return DeviceHelper.GetArticlesPluggedInRacks(ServiceHelper.SolutionGraph, device)
                               .Any(article => ServiceHelper.ProductApplicationService.GetModules(article.Mlfb, false).Contains("ModularDeviceConfigurator"));
        }

        public bool CanPrint(object printTarget)
        {
            if (!(printTarget is Device))
            {
                return false;
            }

            var device = (Device)printTarget;

            // A device with no plugged articles is rejected before any module lookup, even if the
            // device itself is assigned to the configurator.
            if (!DeviceHelper.GetArticlesPluggedInRacks(_solutionGraph, device).Any())
            {
                return false;
            }

            return ServiceHelper.ProductApplicationService.GetModules(device, ServiceHelper.SolutionGraph).Contains("ModularDeviceConfigurator") || CanArticlePrint(device);
        }

        private SlotListPrintObject CreateSlotListPrintObjects(Device device, string identifiableText)
        {
            var racks = DeviceHelper.GetRacks(ServiceHelper.SolutionGraph, device, false).ToList();
            var slotListPrintObject = new SlotListPrintObject
            {
                RackHeader = _textAppComponent.GetText("MDC.CO.Rack"),
                SlotHeader = _textAppComponent.GetText("MDC.CO.Slot"),
                ArticleTextHeader = _textAppComponent.GetText("CA.AL.ArticleText"),
                ArticleNumberHeader = _textAppComponent.GetText("MDC.CO.Mlfb"),
                IdentifiableText = identifiableText
            };

            // Rack number starting at 1, advanced after every rack; it is used only to name racks
            // whose Name is empty.
            var counter = 1;
            foreach (var rack in racks)
            {
                // Slots are walked by position so the skip below can rely on order.
                var slots = RackHelper.GetSlots(ServiceHelper.SolutionGraph, rack).OrderBy(slot => slot.SlotPositionInRack).ToList();

                // Example: positions 1 filled, 2 empty, 3 filled, 4 empty and 5 empty give rows
                // for 1, 3, 4 and 5; slot 2 is dropped because slot 3 has a module.
                foreach (var slot in slots)
                {
                    // Skips each empty slot that has a filled slot after it; so empty slots are
                    // listed only when nothing follows them, and later modules in that rack are
                    // still listed.
                    if (slots.Where(slotItem => slotItem.SlotPositionInRack > slot.SlotPositionInRack).Any(slotItem => SlotHelper.HasModule(_solutionGraph, slotItem)) &&
                        !SlotHelper.HasModule(_solutionGraph, slot))
                    {
                        continue;
                    }

                    var slotObjects = CreateSlotObjects(rack, slot, counter);
                    slotListPrintObject.SlotsData.AddRange(slotObjects);
                }

                counter++;
            }

            return slotListPrintObject;
        }

        private IEnumerable<SlotObject> CreateSlotObjects(Rack rack, Slot slot, int counter)
        {
            // An empty slot yields one row with empty article number and text and the rack's own
            // Name, without the numbered fallback.
            if (!SlotHelper.HasModule(_solutionGraph, slot))
            {
                return Enumerable.Repeat(new SlotObject(string.Empty, string.Empty, rack.Name, slot.Name), 1);
            }

            var module = SlotHelper.GetModule(_solutionGraph, slot);
            var moduleArticleText = _productService.GetArticleText(module.Mlfb, _textAppComponent.CurrentCulture, null);

            var rackName = rack.Name;
            if (string.IsNullOrEmpty(rackName))
            {
                // E.g. the second rack with an empty name becomes the localized rack label
                // followed by "_2".
                rackName = _textAppComponent.GetText("MDC.CO.Rack") + "_" + counter;
            }

            var slotObjects = new List<SlotObject>
                              {
                                  new SlotObject(
                                      module.Mlfb, moduleArticleText, rackName, slot.Name)
                              };

            // Only direct Accessory children of the module are listed. Each follows the module
            // row, with its text prefixed by the localized "SlotObject.Accessory" text and a
            // colon.
            foreach (var accessory in _solutionGraph.GetDirectChildren<Accessory>(module, false))
            {
                var appendix = _textAppComponent.GetText("SlotObject.Accessory") + ": " + _productService.GetArticleText(accessory.Mlfb, _textAppComponent.CurrentCulture, null);

                slotObjects.Add(new SlotObject(accessory.Mlfb, appendix, rackName, slot.Name));
            }

            return slotObjects;
        }

        private void DefineServices()
        {
            _textAppComponent = ServiceLocator.Current.GetInstance<ITextAppComponent>();
            _solutionGraph = ServiceLocator.Current.GetInstance<ISolutionGraph>();
            _productService = ServiceLocator.Current.GetInstance<IProductService>();
        }

        public PrintData GetPrintData(object printTarget)
        {
            // A non-Device target yields null here instead of an exception.
            var device = printTarget as Device;
            if (device == null)
            {
                return null;
            }

            // Heading shared by the whole list: the localized "DevicePartsList" text, a colon and
            // the device's identifiable text.
            var identifiableText = ServiceHelper.LocaleText.GetText("DevicePartsList") + ": " + PrintingHelper.GetIdentifiableText(device, ServiceHelper.SolutionGraph);

            return new PrintData(CreateSlotListPrintObjects(device, identifiableText), "SlotListData");
        }

        public bool IsDefaultSelected()
        {
            return true;
        }
    }
}
