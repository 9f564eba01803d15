/*
 * Specializes the shared base device factory for motor starter protectors by fixing its
 * device-type identifier. Everything else comes from the base class.
 */
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.Base.Prism.SelectionTool.DeviceCreation
{
    internal class MotorStarterProtectorDeviceFactory : BasicDeviceFactory
    {
        public MotorStarterProtectorDeviceFactory(ILocaleAppComponent localeAppComponent,
            IAccessoryTypeService accessoryTypeService, IProductService productService, ISolutionGraph solutionGraph,
            bool modifyExistingDevice)
            : base(localeAppComponent, accessoryTypeService, productService, solutionGraph, modifyExistingDevice)
        {
        }

        protected override string DeviceType { get { return "MotorStarterProtector"; } }
    }
}
