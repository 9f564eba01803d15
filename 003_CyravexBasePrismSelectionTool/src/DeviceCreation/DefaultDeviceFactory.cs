/*
 * Generic variant of the base device factory whose device-type identifier is supplied by the
 * caller at construction instead of being fixed by a subclass.
 */
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.Base.Prism.SelectionTool.DeviceCreation
{
    internal sealed class DefaultDeviceFactory : BasicDeviceFactory
    {
        public DefaultDeviceFactory(ILocaleAppComponent localeAppComponent, IAccessoryTypeService accessoryTypeService, IProductService productService, ISolutionGraph solutionGraph, string deviceTypeId, bool modifyExistingDevice) : base(localeAppComponent, accessoryTypeService, productService, solutionGraph, modifyExistingDevice)
        {
            // The identifier is assigned once and the property is get-only, so one instance serves
            // a single device type for its whole life.
            DeviceType = deviceTypeId;
        }

        protected override string DeviceType { get; }
    }
}
