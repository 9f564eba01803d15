/*
 * Specializes the shared base device factory for SiriusAct configurator devices. It fixes the
 * device-type identifier and refuses every article through CanAddArticle, including when that
 * check is reached through DeviceModifier.
 */
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.Base.Prism.SelectionTool.DeviceCreation
{
    internal class SiriusActDeviceFactory : BasicDeviceFactory
    {
        public SiriusActDeviceFactory(ILocaleAppComponent localeAppComponent, IAccessoryTypeService accessoryTypeService,
            IProductService productService, ISolutionGraph solutionGraph, bool modifyExistingDevice)
            : base(localeAppComponent, accessoryTypeService, productService, solutionGraph, modifyExistingDevice)
        {
        }

        protected override string DeviceType { get { return "SiriusActConfigurator"; } }

        /// <summary>
        /// This returns false for every MLFB, including null.
        /// </summary>
        public override bool CanAddArticle(string articleMlfb)
        {
            return false;
        }
    }
}
