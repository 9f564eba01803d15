/*
 * Supplies the TelecontrolDevice device type to BasicDeviceFactory, which does the device and
 * article work; the constructor only passes its services and the modify-existing flag through to
 * the base.
 */
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.Base.Prism.SelectionTool.DeviceCreation
{
    internal class TelecontrolDeviceFactory : BasicDeviceFactory
    {
        public TelecontrolDeviceFactory(ILocaleAppComponent localeAppComponent, IAccessoryTypeService accessoryTypeService, IProductService productService,
            ISolutionGraph solutionGraph, bool modifyExistingDevice)
            : base(localeAppComponent, accessoryTypeService, productService, solutionGraph, modifyExistingDevice)
        {
        }

        protected override string DeviceType => "TelecontrolDevice";
    }
}
