/*
 * Builds "NetworkTransitions" devices, which receive a rack when they are created. Each added
 * article goes into the first free slot of a rack. When no slot is free, the article hangs
 * directly on the device instead, and its interfaces and ports are set after placement either way.
 */
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Helper = Cyravex.Business.SelectionTool.Model.ProjectHelper;

namespace Cyravex.Base.Prism.SelectionTool.DeviceCreation
{
    internal class NetworkTransitionsDeviceFactory : DeviceFactory
    {
        public NetworkTransitionsDeviceFactory(ILocaleAppComponent localeAppComponent, IAccessoryTypeService accessoryTypeService, IProductService productService,
            ISolutionGraph solutionGraph, bool modifyExistingDevice)
            : base(localeAppComponent, accessoryTypeService, productService,
                solutionGraph, modifyExistingDevice)
        {
        }

        protected override string DeviceType { get; }

        public override Article AddArticle(string mlfb)
        {
            FactoryHasDevice();
            // Takes the first rack returned for the device.
            var rack = DeviceHelper.GetRacks(SolutionGraph, Device, false).FirstOrDefault();
            var article = SolutionProductHelper.CreateArticle(mlfb, ProductService, "NetworkTransitions");
            Plug(rack, article);
            return article;
        }

        private void Plug(Rack rack, Article article)
        {
            // A slot counts as free when it holds no module. Slots are tried in the order the rack
            // returns them.
            var slot = RackHelper.GetSlots(SolutionGraph, rack).FirstOrDefault(s => !SlotHelper.HasModule(SolutionGraph, s));
            if (null != slot)
            {
                SlotHelper.AddArticle(SolutionGraph, slot, article);
            }
            else
            {
                DeviceHelper.AddArticle(SolutionGraph, Device, article);
            }
            SolutionProductHelper.SetNetworkInterfacesAndPortsToArticle(article, SolutionGraph, ProductService);
        }

        /// <summary>
        /// Unlike the other overload, this one does not check for a device. The article goes into
        /// the first free slot of the given rack.
        /// </summary>
        public override Article AddArticle(Rack rack, string slotName, string mlfb)
        {
            var article = SolutionProductHelper.CreateArticle(mlfb, ProductService, "NetworkTransitions");
            Plug(rack, article);
            return article;
        }

        public override void AddRackWithSlots()
        {
            Cyravex.Business.SelectionTool.Specific.IndustrialCommunication.Helper.CreateNewRack(SolutionGraph, Device, 1);
        }

        public override Device CreateDeviceInternal(Project project, string name)
        {
            // Device is assigned here, before AddRackWithSlots, because that method builds the
            // rack for Device. CreateDevice then stores the same device again.
            Device = SolutionFactory.CreateDevice(name, "NetworkTransitions");
            ProjectHelper.AddDevice(SolutionGraph, project, Device);
            AddRackWithSlots();
            Device.IsOrder = true;
            return Device;
        }
    }
}
