/*
 * Decides whether a selected device can get a potential distribution printout, and builds that
 * printout as one group of slot images per rack. The constructor pulls every service from the
 * global service locator, so CanPrint and GetPrintData both rely on those fields being set there.
 * CanPrint checks the device's plugged modules and module list. GetPrintData walks each rack's
 * occupied slots, renders each slot as a PNG image, and collects the bytes into
 * PotentialPrintObject values.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Printing;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
using Cyravex.Base.SelectionTool.Printing;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;
using Cyravex.ServiceLocation;
using Cyravex.SelectionTool.Product.PotentialDistribution.Printing.ValueObjects;
using Cyravex.Windows;

namespace Cyravex.SelectionTool.Product.PotentialDistribution.Printing
{
    public class PotentialDistributionPrintProvider : ISingleContentPrintProvider
    {
        private ILogger _logger;
        private IProductService _productService;
        private ISolutionGraph _solutionGraph;
        private IProductApplicationService _productApplicationService;
        private ITextAppComponent _textAppComponent;

        public PotentialDistributionPrintProvider()
        {
            // Services are resolved once here, and all later methods read these fields without
            // resolving them again.
            DefineServices();
        }

        public string ProviderId
        {
            get { return "PotentialDistribution"; }
        }

        public int Sorting
        {
            get { return 5; }
        }

        public bool CanPrint(object printTarget)
        {
            // device selected and any graph with potential distribution
            if (!(printTarget is Device))
                return false;

            var device = (Device) printTarget;
            IEnumerable<string> moduleList = _productApplicationService.GetModules(device, _solutionGraph);
            IEnumerable<Module> modules = DeviceHelper.GetModulesPluggedInRacks(_solutionGraph, device);

            // Both lookups run before this check, so a device with no modules plugged into its
            // racks is rejected even if its module list names PotentialDistribution.
            if (modules.Any() == false) return false;

            return moduleList.Contains("PotentialDistribution");
        }

        private IEnumerable<PotentialPrintObject> CreatePotentialsPrintData(Device device)
        {
            IEnumerable<Rack> racks = DeviceHelper.GetRacks(_solutionGraph, device, false);

            // All slot images in this printout share this one GraphicMetaInfos, which is set up
            // for the cross-section image type.
            GraphicMetaInfos graphicMetaInfos = new GraphicMetaInfos(
                _solutionGraph, _productService, _logger, ImageTypes.CrossSection);

            var printText = _textAppComponent.GetText("PotentialDistribution");
            // Every rack's print object gets this same label: the text returned for
            // PotentialDistribution, a colon and a space, then the device's identifiable text.
            string deviceIdText = printText + ": " + PrintingHelper.GetIdentifiableText(device, _solutionGraph);
            var result = new List<PotentialPrintObject>();

            foreach (Rack rack in racks)
            {
                // A rack whose slots are all empty still adds an object to the result, with an
                // empty Graphics list.
                var singlePotentialData = new PotentialPrintObject() {IdentifiableText = deviceIdText};

                // Slots without a module are filtered out, so each graphic stands for a slot that
                // holds a module.
                IEnumerable<Slot> slots = RackHelper.GetSlots(_solutionGraph, rack).Where(slot => SlotHelper.HasModule(_solutionGraph, slot));
                foreach (Slot slot in slots)
                {
                    IGraphicPresenterArea maingraphic = GraphicPresenterFactory.GetGraphicPresenter(slot, graphicMetaInfos, null);
                    // The export result is cast to a byte array and stored together with the
                    // slot's name.
                    byte[] bytes = maingraphic.ExportImage(ImageEncoders.Png, ImageExportFormats.Width, 96d) as byte[];

                    singlePotentialData.AddGraphic(bytes, slot.Name);
                }

                result.Add(singlePotentialData);
            }

            return result;
        }

        private void DefineServices()
        {
            _solutionGraph = ServiceLocator.Current.GetInstance<ISolutionGraph>();
            _productService = ServiceLocator.Current.GetInstance<IProductService>();
            _logger = ServiceLocator.Current.GetInstance<ILogger>();
            _productApplicationService = ServiceLocator.Current.GetInstance<IProductApplicationService>();
            _textAppComponent = ServiceLocator.Current.GetInstance<ITextAppComponent>();
        }

        public PrintData GetPrintData(object printTarget)
        {
            var device = printTarget as Device;
            // A target that is not a Device gets null rather than print data, which matches the
            // type check in CanPrint.
            if (device == null)
                return null;

            // The per-rack list is built in full before it is wrapped under the "PotentialsData"
            // key.
            return new PrintData(CreatePotentialsPrintData(device), "PotentialsData");
        }

        public bool IsDefaultSelected()
        {
            return true;
        }
    }
}
