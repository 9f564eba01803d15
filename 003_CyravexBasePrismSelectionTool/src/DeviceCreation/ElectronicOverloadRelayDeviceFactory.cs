/*
 * Specializes the shared base device factory for electronic overload relays by fixing its
 * device-type identifier. All dependencies and the modify-existing flag go unchanged to the base
 * constructor.
 */
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.Base.Prism.SelectionTool.DeviceCreation
{
    internal class ElectronicOverloadRelayDeviceFactory : BasicDeviceFactory
    {
        public ElectronicOverloadRelayDeviceFactory(ILocaleAppComponent localeAppComponent,
            IAccessoryTypeService accessoryTypeService, IProductService productService, ISolutionGraph solutionGraph,
            bool modifyExistingDevice) : base(localeAppComponent, accessoryTypeService, productService, solutionGraph,
            modifyExistingDevice)
        {
        }

        protected override string DeviceType => "ElectronicOverloadRelay";
    }
}
