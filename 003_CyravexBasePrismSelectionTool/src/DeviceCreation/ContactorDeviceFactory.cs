/*
 * Specializes the shared base device factory for contactors by fixing its device-type identifier.
 * Every constructor argument, including the modify-existing flag, is passed straight to the base
 * constructor.
 */
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.Base.Prism.SelectionTool.DeviceCreation
{
    internal class ContactorDeviceFactory : BasicDeviceFactory
    {
        public ContactorDeviceFactory(ILocaleAppComponent localeAppComponent, IAccessoryTypeService accessoryTypeService,
            IProductService productService, ISolutionGraph solutionGraph, bool modifyExistingDevice) :
            base(localeAppComponent, accessoryTypeService, productService, solutionGraph, modifyExistingDevice)
        {
        }

        /// <summary>
        /// This is a constant, so every instance reports the same device type whatever it was built
        /// with.
        /// </summary>
        protected override string DeviceType { get { return "Contactor"; } }
    }
}
