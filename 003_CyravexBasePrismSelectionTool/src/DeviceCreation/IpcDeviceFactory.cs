/*
 * Creates an IPC device in the project and, right after, a single module for it whose order number
 * is read from the product's BasicMlfb property; the device type string comes from the caller.
 * CreateDeviceInternal adds the device and then builds that module in OnDeviceCreated, keeping it
 * in _article, so AddArticle(string) works only after a device was created and just renames that
 * same module.
 */
using System;
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.Base.Prism.SelectionTool.DeviceCreation
{
    internal class IpcDeviceFactory : DeviceFactory
    {
        public IpcDeviceFactory(ILocaleAppComponent localeAppComponent, IAccessoryTypeService accessoryTypeService, IProductService productService,
            ISolutionGraph solutionGraph, string deviceType, IIpcService ipcService, bool modifyExistingDevice)
            : base(localeAppComponent, accessoryTypeService, productService, solutionGraph, modifyExistingDevice)
        {
            DeviceType = deviceType;
            _ipcService = ipcService;
        }

        protected override string DeviceType { get; }
        private readonly IIpcService _ipcService;
        /// <summary>
        /// Holds the one module built in OnDeviceCreated; it stays null until a device has been
        /// created by this factory.
        /// </summary>
        private Module _article;

        public override Article AddArticle(string mlfb)
        {
            if (null == _article)
            {
                throw new NotImplementedException();
            }

            _article.Mlfb = mlfb;
            return _article;
        }

        public override Article AddArticle(Rack rack, string slotName, string mlfb)
        {
            throw new NotImplementedException();
        }

        public override bool CanAddArticle(string articleMlfb)
        {
            // Accepts an article only while no Device is set on the factory, and then only if the
            // base check also allows it.
            return (null == Device) && base.CanAddArticle(articleMlfb);
        }

        public override Device CreateDeviceInternal(Project project, string name)
        {
            var device = SolutionFactory.CreateDevice(name, DeviceType);
            ProjectHelper.AddDevice(SolutionGraph, project, device);
            // IsOrder is set before OnDeviceCreated runs because the new module copies it from the
            // device.
            device.IsOrder = true;
            OnDeviceCreated(device, SolutionGraph);
            return device;
        }

        private string GetMlfb()
        {
            return ProductService.GetArticlePropertyValue(DeviceType, "BasicMlfb").AsString();
        }

        private void OnDeviceCreated(Device device, ISolutionGraph graph)
        {
            var mlfb = GetMlfb();
            _article = SolutionFactory.CreateModule(mlfb);
            _article.IsOrder = device.IsOrder;
            // Marks the order number as not changed, then attaches the module to the device before
            // the IPC service updates its network interfaces.
            _article.SetProperty("MlfbChanged", bool.FalseString);

            DeviceHelper.AddArticle(graph, device, _article);


            _ipcService.UpdateNetworkInterfaces(graph, _article);
        }
    }
}
