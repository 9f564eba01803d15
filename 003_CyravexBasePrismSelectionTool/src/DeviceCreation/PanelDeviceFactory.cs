/*
 * Creates panel devices whose type id comes from the caller. Articles attach directly to the
 * device, and rack-slot placement throws NotSupportedException.
 */
using System;
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Helper = Cyravex.Business.SelectionTool.Model.ProjectHelper;

namespace Cyravex.Base.Prism.SelectionTool.DeviceCreation
{
    public class PanelDeviceFactory : DeviceFactory
    {
        public PanelDeviceFactory(ILocaleAppComponent localeAppComponent, IAccessoryTypeService accessoryTypeService, IProductService productService,
            ISolutionGraph solutionGraph, string deviceType, bool modifyExistingDevice)
            : base(localeAppComponent, accessoryTypeService, productService, solutionGraph, modifyExistingDevice)
        {
            DeviceType = deviceType;
        }

        protected override string DeviceType { get; }

        /// <summary>
        /// Throws when there is no device. The article inherits IsOrder from the device and
        /// receives its interfaces and ports once it is in the graph.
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
            throw new NotSupportedException();
        }

        /// <summary>
        /// True only for articles of type "M", and only while no device exists. Once CreateDevice
        /// has run, this returns false for every article.
        /// </summary>
        public override bool CanAddArticle(string articleMlfb)
        {
            return base.CanAddArticle(articleMlfb) && null == Device;
        }

        /// <summary>
        /// Returns the device without setting Device; CreateDevice does that.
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
