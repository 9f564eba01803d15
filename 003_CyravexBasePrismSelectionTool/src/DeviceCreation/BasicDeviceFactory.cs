/*
 * Shared base for device types that have no racks. A new device is marked for order and added to
 * the project, and each article is attached straight to that device. Placing an article in a rack
 * slot is refused, so callers must use the single-argument AddArticle.
 */
using System;
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.Base.Prism.SelectionTool.DeviceCreation
{
    internal abstract class BasicDeviceFactory : DeviceFactory
    {
        protected BasicDeviceFactory(ILocaleAppComponent localeAppComponent, IAccessoryTypeService accessoryTypeService,
            IProductService productService, ISolutionGraph solutionGraph, bool modifyExistingDevice)
            : base(localeAppComponent, accessoryTypeService, productService, solutionGraph, modifyExistingDevice)
        {
        }

        /// <summary>
        /// Throws when the factory has no device. The new article copies the device's IsOrder flag
        /// and is added to the graph under the device; only then are its network interfaces and
        /// ports set.
        /// </summary>
        public override Article AddArticle(string mlfb)
        {
            FactoryHasDevice();
            var article = SolutionProductHelper.CreateArticle(mlfb, ProductService, DeviceType);
            article.IsOrder = Device.IsOrder;
            DeviceHelper.AddArticle(SolutionGraph, Device, article);
            SolutionProductHelper.SetNetworkInterfacesAndPortsToArticle(article, SolutionGraph, ProductService);
            return article;
        }

        public override Article AddArticle(Rack rack, string slotName, string mlfb)
        {
            // Slot placement does not apply to these device types.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns the device without assigning Device; CreateDevice stores the returned value.
        /// </summary>
        public override Device CreateDeviceInternal(Project project, string name)
        {
            var device = SolutionFactory.CreateDevice(name, DeviceType);
            ProjectHelper.AddDevice(SolutionGraph, project, device);
            device.IsOrder = true;
            return device;
        }
    }
}
