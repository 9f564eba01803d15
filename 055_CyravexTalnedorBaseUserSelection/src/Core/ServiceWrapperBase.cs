/*
 * Holds the services that user-selection code shares, as settable properties, and turns ids into
 * display text: device types into short product text for the current culture, and program text ids
 * into text. The helpers read ProductService, LocaleAppComponent and TextAppComponent, so those
 * must be assigned before either helper is called.
 */
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Base.Text;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;
using Cyravex.Windows.Prism.Popup;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Core
{
    public class ServiceWrapperBase
    {
        public IConfigurationWizardService ConfigurationWizardService { get; set; }

        public IDeviceFactoryService DeviceFactoryService { get; set; }

        public ISolutionGraph GlobalSolutionGraph { get; set; }

        public ILocaleAppComponent LocaleAppComponent { get; set; }

        public ILogger Logger { get; set; }

        public IPopupService PopupService { get; set; }

        public IProductService ProductService { get; set; }

        public ITextAppComponent TextAppComponent { get; set; }

        public string GetDeviceTypeText(string deviceType)
        {
            // The device type id is looked up as short product text in LocaleAppComponent's
            // current culture, so the same id can yield different text after the culture changes.
            return ProductService.GetTextShort(deviceType, LocaleAppComponent.CurrentCulture);
        }

        public string GetProgramText(string textId)
        {
            return TextAppComponent.GetText(textId);
        }
    }
}
