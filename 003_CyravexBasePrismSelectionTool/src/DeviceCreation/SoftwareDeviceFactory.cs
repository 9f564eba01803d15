/*
 * Factory for software device ids. It keeps the caller's id as DeviceType and otherwise behaves
 * like BasicDeviceFactory.
 */
using System.Diagnostics.CodeAnalysis;
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Helper = Cyravex.Business.SelectionTool.Specific.IndustrialCommunication.Helper;

namespace Cyravex.Base.Prism.SelectionTool.DeviceCreation
{
    internal class SoftwareDeviceFactory : BasicDeviceFactory
    {
        public SoftwareDeviceFactory(ILocaleAppComponent localeAppComponent, IAccessoryTypeService accessoryTypeService, IProductService productService,
            ISolutionGraph solutionGraph, string deviceTypeId, bool modifyExistingDevice)
            : base(localeAppComponent, accessoryTypeService, productService, solutionGraph, modifyExistingDevice)
        {
            DeviceType = deviceTypeId;
        }

        protected override string DeviceType { get; }

        /// <summary>
        /// Returns false for every mlfb. AddArticle does not consult this check, so it still
        /// attaches articles directly to the device.
        /// </summary>
        [SuppressMessage("ReSharper", "RedundantAssignment")]
        public override bool CanAddArticle([SuppressMessage("ReSharper", "RedundantAssignment")] string articleMlfb)
        {
            return false;
        }
    }
}
