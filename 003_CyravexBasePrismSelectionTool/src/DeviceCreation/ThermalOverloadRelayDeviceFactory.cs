/*
 * Factory for the "ThermalOverloadRelay" device type, with all behaviour inherited from
 * BasicDeviceFactory. New devices are marked for order, and articles are attached directly to the
 * device.
 */
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.Base.Prism.SelectionTool.DeviceCreation
{
    internal class ThermalOverloadRelayDeviceFactory : BasicDeviceFactory
    {
        public ThermalOverloadRelayDeviceFactory(ILocaleAppComponent localeAppComponent, IAccessoryTypeService accessoryTypeService, IProductService productService,
            Business.SelectionTool.Model.ISolutionGraph solutionGraph, bool modifyExistingDevice)
            : base(localeAppComponent, accessoryTypeService, productService, solutionGraph, modifyExistingDevice)
        {
        }

        protected override string DeviceType => "ThermalOverloadRelay";
    }
}
