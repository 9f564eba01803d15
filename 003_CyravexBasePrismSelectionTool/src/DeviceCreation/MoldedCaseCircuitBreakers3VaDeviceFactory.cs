/*
 * Factory for the "MoldedCaseCircuitBreakers3Va" device type with no behaviour of its own.
 * BasicDeviceFactory marks new devices for order, attaches articles directly to the device, and
 * refuses the rack-slot AddArticle overload.
 */
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.Base.Prism.SelectionTool.DeviceCreation
{
    internal class MoldedCaseCircuitBreakers3VaDeviceFactory : BasicDeviceFactory
    {
        public MoldedCaseCircuitBreakers3VaDeviceFactory(ILocaleAppComponent localeAppComponent, IAccessoryTypeService accessoryTypeService, IProductService productService,
            ISolutionGraph solutionGraph, bool modifyExistingDevice)
            : base(localeAppComponent, accessoryTypeService, productService, solutionGraph, modifyExistingDevice)
        {
        }

        protected override string DeviceType => "MoldedCaseCircuitBreakers3Va";
    }
}
