/*
 * Supplies printable property data for a Device. CanPrint accepts only Device targets, and
 * GetPrintData wraps the sequence from CreateDevicePrintObjects under the "DevicePropertiesData"
 * key. That sequence starts with one overview block holding the editor, notes, creation time and
 * last-change time with localized labels. When the product service returns property definitions
 * for the device's family and type, those definitions are appended after their values are
 * overwritten with the device's stored values. The text, product and solution-graph services are
 * resolved from the global service locator in the constructor.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Printing;
using Cyravex.Base.SelectionTool.Printing;
using Cyravex.Base.SelectionTool.Printing.ValueObjects;
using Cyravex.Base.Text;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.PropertyGrid;
using Cyravex.ServiceLocation;
using Cyravex.Text;

namespace Cyravex.SelectionTool.Product.Modules.ProjectDeviceProperies.Printing
{
    internal class DevicePropertiesPrintProvider : ISingleContentPrintProvider
    {
        private IProductService _productService;

        private ITextAppComponent _textAppComponent;

        private ISolutionGraph _solutionGraph;

        public DevicePropertiesPrintProvider()
        {
            DefineServices();
        }

        public string ProviderId
        {
            get { return "DeviceProperties"; }
        }

        /// <summary>
        /// The device block is ordered after the project provider, whose Sorting is 1.
        /// </summary>
        public int Sorting
        {
            get { return 2; }
        }

        public bool CanPrint(object printTarget)
        {
            return printTarget is Device;
        }

        /// <summary>
        /// The result is the overview block alone when the product service has no property list for
        /// the device. Otherwise it is the overview followed by the converted properties. Union
        /// keeps the overview first and drops any later element equal to one already yielded.
        /// </summary>
        public IEnumerable<DevicePropertiesPrintObject> CreateDevicePrintObjects(Device currentDevice)
        {
            IEnumerable<DevicePropertiesPrintObject> basisDeviceOptions = GetBasisDeviceOptions(currentDevice);

            DeviceFamily deviceFamily = _productService.GetDeviceFamily(currentDevice.DeviceTypeId);
            DeviceType deviceType = new DeviceType(currentDevice.DeviceTypeId, deviceFamily);
            IList<PropertyGridItem> deviceProperties =
                _productService.GetDeviceProperties(deviceFamily, deviceType);

            if (deviceProperties == null)
            {
                return basisDeviceOptions;
            }

            // Device values must be written into the grid items before conversion, or the print
            // would show the values the product service returned instead of the device's own.
            CopyPropertiesValuesFromDevice(currentDevice, deviceProperties);

            IEnumerable<DevicePropertiesPrintObject> devicePropertiesPrintObjects =
                PrintHelper.ConvertDeviceProperties(deviceProperties, _textAppComponent);

            return basisDeviceOptions.Union(devicePropertiesPrintObjects);
        }

        /// <summary>
        /// This changes the items in the list it is given. Each device property is matched to the
        /// first grid item whose SettingName equals its key, and properties without a match are
        /// ignored. For example, a device entry "Speed" = 5 against an item with SettingName
        /// "Speed" and CurrentValue "3" sets CurrentValue to "5".
        /// </summary>
        private static void CopyPropertiesValuesFromDevice(IBusinessObject currentDevice,
                                                           IList<PropertyGridItem> deviceProperties)
        {
            foreach (var currentDeviceProperty in currentDevice.Properties)
            {
                PropertyGridItem devicePropertyGridItem =
                    deviceProperties.FirstOrDefault(item => item.SettingName == currentDeviceProperty.Key);

                if (devicePropertyGridItem != null && devicePropertyGridItem.CurrentValue != currentDeviceProperty.Value.ToString())
                {
                    devicePropertyGridItem.CurrentValue = currentDeviceProperty.Value.ToString();
                }
            }
        }

        private void DefineServices()
        {
            _textAppComponent = ServiceLocator.Current.GetInstance<ITextAppComponent>();
            _productService = ServiceLocator.Current.GetInstance<IProductService>();
            _solutionGraph = ServiceLocator.Current.GetInstance<ISolutionGraph>();
        }

        /// <summary>
        /// "Editor" and "ItemNotes" values that are not strings come out as null through the as
        /// cast. Both timestamps use the date format of the text component's current culture.
        /// Enumerable.Repeat with a count of 1 yields a one-element sequence, so the overview can
        /// be united with the property objects.
        /// </summary>
        private IEnumerable<DevicePropertiesPrintObject> GetBasisDeviceOptions(Device device)
        {
            string editor = device.Properties.GetKeyValue("Editor") as string;
            string notes = device.Properties.GetKeyValue("ItemNotes") as string;
            string createTime = device.CreationTime.ToString(_textAppComponent.CurrentCulture.DateTimeFormat);
            string lastWriteTime = device.LastWriteTime.ToString(_textAppComponent.CurrentCulture.DateTimeFormat);

            string deviceOverview = _textAppComponent.GetText("DeviceOverview.Properties");
            string identifiableText = _textAppComponent.GetText("DeviceSettings") + ": " +
                                      PrintingHelper.GetIdentifiableText(device, _solutionGraph);

            return Enumerable.Repeat(new DevicePropertiesPrintObject
                                     {
                                         Title = deviceOverview,
                                         IdentifiableText = identifiableText,
                                         DevicePropertiesObjects =
                                         {
                                             new DevicePropertiesObject(_textAppComponent.GetText("PDO.OV.User"), editor),
                                             new DevicePropertiesObject(_textAppComponent.GetText("PDO.OV.Note"), notes),
                                             new DevicePropertiesObject(_textAppComponent.GetText("PDO.OV.CreateTime"), createTime),
                                             new DevicePropertiesObject(_textAppComponent.GetText("PDO.OV.LastChangeTime"), lastWriteTime) 
                                         }
                                     }, 1);
        }

        /// <summary>
        /// A target that is not a Device yields null rather than empty print data.
        /// </summary>
        public PrintData GetPrintData(object printTarget)
        {
            Device currentDevice = printTarget as Device;
            if (currentDevice == null)
            {
                return null;
            }
            return new PrintData(CreateDevicePrintObjects(currentDevice), "DevicePropertiesData");
        }

        public bool IsDefaultSelected()
        {
            return true;
        }
    }
}
